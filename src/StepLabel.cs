/*
 * Steps a label through the sequence strings every rate seconds. With pauseAtEnd, it holds the
 * last string for endPause seconds before starting over.
 */
using UnityEngine;

/// <summary>
/// Cycles (simulates flipbook) through steps in a label with strings set in a array.
/// </summary>
public class StepLabel : MonoBehaviour 
{
    public string[] sequence;
    public float rate = 0.5f;
    public bool pauseAtEnd = true;
    public float endPause = 1.0f;
    float _elapsed;
    int _num;
    UILabel _label;

    void Start()
    {
        _label = GetComponent<UILabel>();
        if (_label == null)
        {
            enabled = false;
            return;
        }
        // Needs at least one entry in sequence.
        _label.text = sequence[_num];
    }

    void Update()
    {
        _elapsed += Time.deltaTime;
        if (_elapsed > rate)
        {
            // The end is found by comparing text with the last entry, so an earlier entry with the
            // same text also counts as the end. With a, b, c, rate 0.5 and endPause 1, b shows at
            // 0.5 s, c at 1.0 s, and a about 1.0 s after c.
            if (!pauseAtEnd || pauseAtEnd && _label.text != sequence[sequence.Length - 1])
            {
                if (_label.text != sequence[sequence.Length - 1])
                {
                    _num++;
                }
                else
                {
                    _num = 0;
                }
                _label.text = sequence[_num];
                _elapsed = 0.0f;
                return;
            }
        }
        if (_elapsed > endPause && pauseAtEnd && _label.text == sequence[sequence.Length - 1])
        {
            _num = 0;
            _label.text = sequence[_num];
            _elapsed = 0.0f;
        }
    }
}
