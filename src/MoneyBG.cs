/*
 * Shows the user's money in a label and widens its background sprite by a fixed width per digit
 * beyond three. DelayedStart sets the text and width one frame after Start or after each enable,
 * by which time Start has cached the sprite and the label's tweens. MoneyActions refreshes both
 * and, when animate is set, tints the label with gainColor or lossColor, playing the scale pop
 * only on a gain.
 */
using UnityEngine;
using System.Collections;

public class MoneyBG : InterfaceElement
{
    private const float minWidth = 184f;
    private const float characterWidth = 23f;

    public UILabel moneyLabel;
    public Color gainColor;
    public Color lossColor;

    private UISprite thisSprite;
    private TweenColor moneyTweenColor;
    private TweenScale moneyTweenScale;

    /// <summary>
    /// Digit count behind the current width, never below 3; MoneyActions resizes only when it
    /// changes.
    /// </summary>
    private int _numChars = 3;

    public override void Start()
    {
        base.Start();
        thisSprite = GetComponent<UISprite>();
        moneyTweenColor = moneyLabel.GetComponent<TweenColor>();
        moneyTweenScale = moneyLabel.GetComponent<TweenScale>();

        StartCoroutine(DelayedStart());
        StartCoroutine(StaggeredUpdate(4));
    }

    private IEnumerator DelayedStart()
    {
        yield return null;

        string moneyS = GameManager.UserMoney.ToString();
        _numChars = moneyS.Length;
        if (_numChars < 3) _numChars = 3;

        moneyLabel.text = moneyS;
        int excessChars = 0;

        if (_numChars > 3) excessChars = _numChars - 3;

        // Width is 184 plus 23 per digit past three, e.g. 12345 has 5 digits and gives 184 + 2 ×
        // 23 = 230.
        thisSprite.width = Mathf.RoundToInt(minWidth + (excessChars * characterWidth));

        MoneyActions(false, false);
    }

    private IEnumerator StaggeredUpdate(int frameDelay)
    {
        while (gameObject.activeSelf)
        {
            int counter = 0;
            while (counter < frameDelay)
            {
                yield return null;
                counter++;
            }
        }

        yield break;
    }

    public void MoneyActions(bool plus, bool animate = true)
    {
        // The fixed-point "F" format gives two decimals, e.g. 1234 becomes "1234.00", and the next
        // line strips ".00" to leave "1234".
        string moneyS = GameManager.UserMoney.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
        moneyS = moneyS.Replace(".00", string.Empty);

        moneyLabel.text = moneyS;

        int newNumChars = moneyS.Length;
        if (newNumChars < 3) newNumChars = 3;

        if (newNumChars != _numChars)
        {
            _numChars = newNumChars;

            int excessChars = 0;

            if (_numChars > 3) excessChars = _numChars - 3;

            thisSprite.width = Mathf.RoundToInt(minWidth + (excessChars * characterWidth));
        }

        if (animate)
        {
            if (plus)
            {
                moneyTweenColor.to = gainColor;
                moneyTweenScale.ResetToBeginning();
                moneyTweenScale.PlayForward();
            }
            else
            {
                moneyTweenColor.to = lossColor;
                moneyTweenScale.ResetToBeginning();
            }
            moneyTweenColor.ResetToBeginning();
            moneyTweenColor.PlayForward();
        }
    }

    private void OnEnable()
    {
        StartCoroutine(DelayedStart());
    }

    private void OnDisable()
    {
        // OnEnable starts DelayedStart again on the next enable.
        StopAllCoroutines();
    }
}
