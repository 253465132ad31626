/*
 * Makes a UILabel, or failing that a UISprite, on the same object pulse back and forth, either
 * fading its alpha between its starting value and minAlpha or blending its colour toward newColor.
 * Update advances a timer and flips direction each time the timer reaches flashSpeed; Reset puts
 * the timer and the original look back.
 */
using UnityEngine;

public class FlashElement : MonoBehaviour
{
  public FLASHTYPE      flashType;
  public float    flashSpeed;
  public float    minAlpha;
  public Color    newColor;

  private UILabel       _label;
  private UISprite      _sprite;
  private bool          _isLabel;
  private Color         _defaultColor;
  private float         _defaultAlpha;
  
  /// <summary>
  /// Seconds into the current half-cycle; divided by flashSpeed it gives the 0-to-1 blend factor.
  /// </summary>
  private float         timer;
  private bool          fadeIn = false;

	private void Start ()
	{
	  _label = GetComponent<UILabel>();
	  _sprite = GetComponent<UISprite>();
	  if(_label != null)
    {
	    _isLabel = true;
	    _defaultAlpha = _label.alpha;
	    _defaultColor = _label.color;
	  }
    else
    {
      _defaultAlpha = _sprite.alpha;
      _defaultColor = _sprite.color;
    }
	}

	private void Update ()
	{
	  if(_isLabel)
    {
      if(flashType == FLASHTYPE.alpha)
      {
        if(fadeIn)
          _label.alpha = Mathf.SmoothStep(minAlpha, _defaultAlpha, timer / flashSpeed);
        else
          _label.alpha = Mathf.SmoothStep(_defaultAlpha, minAlpha, timer / flashSpeed);
      }
      else
      {
        if(fadeIn)
          _label.color = Color.Lerp(newColor, _defaultColor, timer / flashSpeed);
        else
          _label.color = Color.Lerp(_defaultColor, newColor, timer / flashSpeed);
      }
	  }
    else
    {
      if(flashType == FLASHTYPE.alpha)
      {
        if(fadeIn)
          _sprite.alpha = Mathf.SmoothStep(minAlpha, _defaultAlpha, timer / flashSpeed);
        else
          _sprite.alpha = Mathf.SmoothStep(_defaultAlpha, minAlpha, timer / flashSpeed);
      }
      else
      {
        if(fadeIn)
          _sprite.color = Color.Lerp(newColor, _defaultColor, timer / flashSpeed);
        else
          _sprite.color = Color.Lerp(_defaultColor, newColor, timer / flashSpeed);
      }
    }
    timer += Time.deltaTime;

    // Each half-cycle lasts flashSpeed seconds, so with 0.5 a fade out and back takes one second.
    if(timer >= flashSpeed)
    {
      if(fadeIn)
        fadeIn = false;
      else
        fadeIn = true;
      timer = 0.0f;
    }
	}

  public void Reset()
  {
    // Only the timer and the look are restored; fadeIn keeps its current direction.
    timer = 0.0f;
    if(_isLabel)
    {
      _label.alpha = _defaultAlpha;
      _label.color = _defaultColor;
    }
    else
    {
      _sprite.color = _defaultColor;
      _sprite.alpha = _defaultAlpha;
    }
  }

  public enum FLASHTYPE:int
  {
    alpha,
    toColor
  }
}
