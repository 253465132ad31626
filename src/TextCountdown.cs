/*
 * Animates a money label for the game-over screen: SetValue prepares the start value and the count
 * duration from the tracked earnings, and StartCount then runs the count. The overall type counts
 * up from UserMoney minus the earnings to UserMoney. The thisRun type counts the earnings down to
 * zero, then cross-fades to finalLabel while the ResizeToText background tweens over to it. When
 * that fade ends, Complete turns true, and gameOverButton moves to its OK step if consoleTextRef
 * is already complete.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Counts up or down to display final count of earnings for sector.
/// </summary>
public class TextCountdown : MonoBehaviour
{
    public enum TYPE { overall, thisRun }

    public TYPE type;
    public float minTime;
    public float maxTime;
    public UILabel finalLabel;
    public ResizeToText myResizeToText;
    public float timePerHundred = 0.2f;
    public float fadeTime = 1.0f;
    /// <summary>
    /// Prints out a range of values by setting this to true, and setting timePerHundred to 0 or minimum.
    /// </summary>
    public bool debug;
    /// <summary>
    /// Use this to override how much money was made during play time.
    /// </summary>
    public int debugEarnings = 500;
    int _cashValue;
    int _cashPerSecond;
    float _time;
    UILabel _label;
    bool _complete;

    /// <summary>
    /// Gets value indicating whether this <see cref="TextCountdown"/> is complete.
    /// </summary>
    /// <value><c>true</c> if complete; otherwise, <c>false</c>.</value>
    public bool Complete
    {
        get { return _complete; }
    }
    public GameOverButton gameOverButton;
    public GameOverConsoleText consoleTextRef;

    void Awake()
    {
        _label = GetComponent<UILabel>();
        // Fixed at Awake: a timePerHundred of 0.2 gives 500 per second.
        _cashPerSecond = Mathf.RoundToInt(((1f / timePerHundred) * 100));
    }

    public void SetValue()
    {
        int amount = GameManager.TrackedMoney;
        if (debug)
        {
            amount = debugEarnings;
        }

        if (type == TYPE.overall)
        {
            _cashValue = GameManager.UserMoney - amount;
        }
        else
        {
            _cashValue = amount;
        }

        // Integer division, then clamped: 1250 earned at 500 per second gives 2, not 2.5, before
        // minTime and maxTime apply.
        _time = amount / _cashPerSecond;
        if (_time > maxTime)
        {
            _time = maxTime;
        }
        else if (_time < minTime)
        {
            _time = minTime;
        }

        _label.text = "$" + _cashValue.ToString();
    }

    public void StartCount()
    {
        StartCoroutine(Counter());
    }

    IEnumerator Counter()
    {
        float elapsed = 0.0f;
        int _savedValue = GameManager.TrackedMoney;
        if (debug)
        {
            _savedValue = debugEarnings;
        }
        // Must follow SetValue, which sets _time; UserMoney is read again every frame.
        while(elapsed < _time)
        {
            elapsed += Time.deltaTime;
            if (type == TYPE.overall)
            {
                _cashValue = Mathf.RoundToInt(Mathf.Lerp((float)(GameManager.UserMoney - _savedValue), (float)GameManager.UserMoney, elapsed / _time));
            }
            else
            {
                _cashValue = Mathf.RoundToInt(Mathf.Lerp((float)_savedValue, 0.0f, elapsed / _time));
            }
            _label.text = "$" + _cashValue.ToString();
            yield return null;
        }
        if (type == TYPE.overall)
        {
            _label.text = "$" + GameManager.UserMoney.ToString();
        }
        else
        {
            StartCoroutine(Fade());
        }
    }

    IEnumerator Fade()
    {
        // Each leg takes half the fade: with fadeTime 1, _label fades out over 0 to 0.5 s,
        // finalLabel fades in over 0.5 to 1 s, and the background resize runs for the first 0.5 s.
        float time = fadeTime * 0.5f;
        myResizeToText.ResizeTween(time, finalLabel);
        float elapsed = 0.0f;

        // For this sector only, fade out number and resize the other label.
        finalLabel.enabled = true;
        finalLabel.alpha = 0.0f;
        while (elapsed < fadeTime)
        {
            elapsed += Time.deltaTime;
            if (elapsed < time)
            {
                _label.alpha = Mathf.Lerp(1.0f, 0.0f, elapsed / time);
            }
            else
            {
                finalLabel.alpha = Mathf.Lerp(0.0f, 1.0f, (elapsed - time) / time);
            }
            yield return null;
        }
        finalLabel.alpha = 1.0f;
        _complete = true;
        // Only advances the button once the console text has also finished.
        if (consoleTextRef.Complete)
        {
            gameOverButton.MoveToOk();
        }
    }

    public void SkipToEnd()
    {
        StopAllCoroutines();
        // Marks the count complete without moving gameOverButton, unlike the end of Fade.
        _complete = true;
        if (type == TYPE.overall)
        {
            _label.text = "$" + GameManager.UserMoney.ToString();
        }
        else
        {
            _label.alpha = 0.0f;
            finalLabel.enabled = true;
            finalLabel.alpha = 1.0f;
            // Points the background at finalLabel directly instead of tweening.
            myResizeToText.label = finalLabel;
            myResizeToText.Resize();
        }
    }

    public void FullReset()
    {
        StopAllCoroutines();
        _label.alpha = 1.0f;
        if (finalLabel != null)
        {
            finalLabel.alpha = 0.0f;
            finalLabel.enabled = false;
        }
        _complete = false;
    }
}
