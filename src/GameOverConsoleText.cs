/*
 * Types console text into a UILabel a few characters per frame. Trigger builds the text from a
 * random intro line plus any extra lines, and WriteString reveals it, plays a typing sound, tints
 * parts of it on the tutorial level and switches the label to grow upward if it overflows.
 * SkipToEnd shows all text at once, FullReset puts the label back to its captured position, size
 * and layout, and Complete turns true once the text is fully shown.
 */
using UnityEngine;
using System.Collections;

public class GameOverConsoleText : MonoBehaviour
{
  [Multiline]
  public string[]            initialStrings;
  private string             _initString;
  private bool               _complete;

  private UILabel            _label;

  public float               characterDelay = 0.02f;
  private Vector3            _originalPos;
  private int                _originalWidth;
  private int                _originalHeight;
  public TextCountdown       finalCountdownRef;
  public GameOverButton      gameOverButton;
  public int                 lettersPerSecond = 10;

  private void Awake()
  {
    _label = GetComponent<UILabel>();
  }
  
  private void Start()
  {
    _originalPos = transform.position;
    _originalWidth = _label.width;
    _originalHeight = _label.height;
  }
  
  public void Trigger(string[] stringsToAdd = null)
  {
    int randomIndex = Random.Range(0, initialStrings.Length);
    
    _initString = initialStrings[randomIndex];
    string s = _initString;
    if(stringsToAdd != null)
    {
      foreach(string x in stringsToAdd)
      {
        _initString += "\n" + x;
      }
    }
    else
    {
      // A null list prints a fixed no-data line; an empty array adds nothing.
      _initString += "\nNO DATA. READY.";
    }
    StartCoroutine(WriteString(_initString, s));
  }

  IEnumerator WriteString(string fullString, string starter)
  {
    int          index = 0;
    bool         modified = false;
    // Loops until every character is written; tutorial colour tags keep the label from matching.
    while(index < fullString.Length)
    {
      // Rounds up, so at least one character per frame: at 60 fps, 10 letters per second gives
      // 0.17, which becomes 1.
      int numChars = Mathf.CeilToInt(lettersPerSecond * Time.deltaTime);

      index += numChars;
      // The sound only plays when the running count lands on a multiple of three, so steps of 2 or
      // more can skip beats.
      if(index % 3 == 0)
        GameManager.PlaySound("LetterType", null, true, 1.0f);
      if(index > fullString.Length)
        index = fullString.Length;
      // The text is cut afresh from fullString each frame, so colour tags added below are never
      // carried forward.
      _label.text = fullString.Substring(0, index);
      if(GameManager.LevelManagerRef.tutorialLevel)
      {
        if(_label.text.Length >= 42 && _label.text.Length <= 55)
        {
          _label.text = _label.text.Replace(" T", " [ffcb05]T");
          _label.text += "[-]";
        }
        else if(_label.text.Length > 55)
        {
          _label.text = _label.text.Replace("TAP THE BUTTON", "[ffcb05]TAP THE BUTTON[-]");
        }
        if(_label.text.Length >= 86)
        {
          _label.text = _label.text.Replace("AND A", "AND [ffcb05]A");
          _label.text += "[-]";
        }
        _label.text = "[52FEFF]" + _label.text;
      }

      // The layout switch happens at most once per run; FullReset undoes it.
      if(!_label.CanFit && !modified)
      {
        _label.pivot = UIWidget.Pivot.BottomLeft;
        _label.overflowMethod = UILabel.Overflow.ResizeHeight;
        modified = true;
      }
      yield return null;
    }
    _complete = true;
    if(GameManager.LevelManagerRef.tutorialLevel)
    {
      _label.text = "[52FEFF]" + _label.text;
    }
    // The game over button moves on only when the final countdown has also completed.
    if(finalCountdownRef.Complete)
    {
      gameOverButton.MoveToOk();
    }
  }

  public void FullReset()
  {
    StopAllCoroutines();
    _complete = false;
    _label.text = string.Empty;
    _label.pivot = UIWidget.Pivot.TopLeft;
    _label.overflowMethod = UILabel.Overflow.ClampContent;
    transform.position = _originalPos;
    _label.SetDimensions(_originalWidth, _originalHeight);
  }

  public void SkipToEnd()
  {
    StopAllCoroutines();
    _complete = true;
    // The skipped-to text carries no tutorial colour tags.
    _label.text = _initString;
    if(!_label.CanFit)
    {
      _label.pivot = UIWidget.Pivot.BottomLeft;
      _label.overflowMethod = UILabel.Overflow.ResizeHeight;
    }
  }

  public bool Complete
  {
    get
    {
      return _complete;
    }
  }
}
