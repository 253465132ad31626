/*
 * Lets the player rename the shop and reroll its motto in a popup, keeping GameManager.ShopName
 * and ShopTagline in step with the labels and with any active PizzaAd objects. Enabling the
 * component, or calling ClickAction, enters edit mode: it hides specialToDisable, dims the
 * overlay, selects the input and scales the panel in. Commit writes the label back to the shop
 * name and leaves edit mode a frame later. FinalConfirm commits, scales the panel out and
 * deactivates fullObject once that tween has finished. Update and LateUpdate read _selectedState
 * every frame to show the character count and to pick between the edited text and the stored name.
 */
using UnityEngine;
using System.Collections;

public class EditPizzeriaNameNew : MonoBehaviour
{
  public string[]        mottoStrings;
  public int             maxStringLength = 25;

  public TweenScale      scaleTween;
  
  public GameObject      fullObject;
  public UILabel         mainLabel;
  public UILabel         mottoLabel;
  public UIInput         editInput;
  public UILabel         charsRemainingLabel;
  public UIWidget        clickPrevention;
  public Color           outofCharsColor;

  public UISprite        overlaySprite;
  public float           newOverlayAlpha = 0.1f;
  /// <summary>
  /// A negative value means the overlay's own alpha has not been captured yet; Start and OnEnable
  /// store it once so DelayDestroy can restore it.
  /// </summary>
  private float          _savedOverlayAlpha = -1;

  public bool            isTutorial;
  public GameObject[]    specialToDisable;

  public PizzaAd[]       ads;

  private bool           _selectedState;
  private Color          _charRemainingDefault;
  private BoxCollider    _collider;

  private void Awake()
  {
    _charRemainingDefault = charsRemainingLabel.color;
    _collider = GetComponent<BoxCollider>();
  }

  private void Start()
  {
    if (overlaySprite != null && _savedOverlayAlpha < 0)
      _savedOverlayAlpha = overlaySprite.alpha;

    mainLabel.text = GameManager.ShopName.ToUpper();
    mottoLabel.text = "\"" + GameManager.ShopTagline.ToUpper() + "\"";
    // The check is made on the quoted, upper-cased text, so a stored tagline of "generic tagline"
    // in any letter case is swapped for a random motto.
    if(mottoLabel.text == "\"GENERIC TAGLINE\"")
      NewMotto(true);
    else
      mottoLabel.text = "\"" + GameManager.ShopTagline.ToUpper() + "\"";

    editInput.defaultText = GameManager.ShopName.ToUpper();
    editInput.caretColor = Color.clear;
  }

	private void Update ()
	{
	  if(_selectedState)
    {
      // Shows the current length against the limit, e.g. "12 / 25"; the colour switches to
      // outofCharsColor once the length reaches maxStringLength.
      charsRemainingLabel.text = string.Empty + mainLabel.text.Length.ToString() + " / " + (maxStringLength).ToString();
      if(mainLabel.text.Length >= maxStringLength)
        charsRemainingLabel.color = outofCharsColor;
      else
        charsRemainingLabel.color = _charRemainingDefault;
    }
	}

  private void LateUpdate()
  {
    // While editing, typed text is forced to upper case after input has been processed; outside
    // editing the label mirrors the stored name every frame.
    if(_selectedState)
      mainLabel.text = mainLabel.text.ToUpper();
    else
      mainLabel.text = GameManager.ShopName.ToUpper();
  }

  private void OnEnable()
  {
    if(specialToDisable != null)
    {
      foreach(GameObject g in specialToDisable)
      {
        g.SetActive(false);
      }
    }
    
    if(_savedOverlayAlpha < 0)
      _savedOverlayAlpha = overlaySprite.alpha;
    
    overlaySprite.alpha = newOverlayAlpha;
	  if(_selectedState != true)
	  {
	    editInput.enabled = true;
	    editInput.isSelected = true;
	    // The collider is off during editing so ClickAction cannot re-enter, and comes back when
	    // DelaySelectedState or MakeReselectable runs.
	    _collider.enabled = false;
	    clickPrevention.enabled = true;
      scaleTween.PlayForward();
      _selectedState = true;
    }
  }

  private void MakeSelection()
  {
  }

  public void ClickAction()
  {
    if(!_selectedState)
      OnEnable();
  }

  public void Commit()
  {
    if(_selectedState)
    {
      // An empty entry is rejected and the label falls back to the stored name.
      if(mainLabel.text != string.Empty)
        GameManager.ShopName = mainLabel.text.ToUpper();
      else
        mainLabel.text = GameManager.ShopName.ToUpper();
      if(ads != null)
      {
        foreach(PizzaAd ad in ads)
        {
          if(ad.gameObject.activeSelf)
            ad.UpdateName();
        }
      }
      editInput.isSelected = false;
      editInput.enabled = false;
      // _selectedState and the collider are restored one frame later rather than here.
      StartCoroutine(DelaySelectedState());
    }
  }

  public void NewMotto()
  {
    NewMotto(false);
  }

  public void MakeReselectable()
  {
    Commit();
    // The flag and collider are reset at once here; the coroutine Commit started sets the same
    // values a frame later.
    _selectedState = false;
    _collider.enabled = true;
  }

  public void NewMotto(bool initial)
  {
    GameManager.PlaySound("ButtonForGameOver", null, true, 1.0f);
    string[] alternateSet;
    // Outside the initial call the current tagline is expected in mottoStrings once, so one slot
    // fewer is needed: with 4 mottos and the second current, the set is the first, third and
    // fourth.
    if(initial)
      alternateSet = new string[mottoStrings.Length];
    else
      alternateSet = new string[mottoStrings.Length - 1];
    int j = 0;
    for(int i = 0; i < mottoStrings.Length && j < alternateSet.Length; i++)
    {
      if(mottoStrings[i].ToUpper() != GameManager.ShopTagline.ToUpper())
      {
        alternateSet[j] = mottoStrings[i];
        j++;
      }
    }
    string motto = alternateSet[Random.Range(0, alternateSet.Length)];
    mottoLabel.text = "\"" + motto.ToUpper() + "\"";
    GameManager.ShopTagline = motto;
    if(ads != null && ads.Length > 0)
    {
      foreach(PizzaAd ad in ads)
      {
        if(ad.gameObject.activeSelf)
          ad.RefreshTagline();
      }
    }
  }

  public void FinalConfirm()
  {
    Commit();
    GameManager.PlaySound("ButtonForGameOver", null, true, 1.0f);
    // Stopping coroutines cancels a pending DelaySelectedState, so the collider stays off while
    // the panel scales out.
    StopAllCoroutines();
    _collider.enabled = false;
    scaleTween.PlayReverse();
    if(isTutorial)
      GameManager.TutorialManagerRef.RunEvent(2002);
    StartCoroutine(DelayDestroy());
  }

  IEnumerator DelayDestroy()
  {
    // Waits for the reverse scale tween before restoring the overlay and hiding the popup;
    // tutorial runs keep the dimmed overlay.
    yield return new WaitForSeconds(scaleTween.duration);
    if(!isTutorial)
      overlaySprite.alpha = _savedOverlayAlpha;
    if(specialToDisable != null)
    {
      foreach(GameObject g in specialToDisable)
      {
        g.SetActive(true);
      }
    }
    _selectedState = false;
    fullObject.SetActive(false);
  }

  IEnumerator DelaySelectedState()
  {
    yield return null;
    _selectedState = false;
    _collider.enabled = true;
  }

  private void OnDeselectEvent()
  {
    Commit();
  }
}
