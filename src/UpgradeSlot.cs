/*
 * Drives one upgrade category tile and the detail panel (UpgradeUpper) it opens. Start turns the
 * saved GameManager value for its category into an upgrade id, shows that choice's icon and keeps
 * the id in savedId. A click first plays the intro tweens once. It then highlights this tile, dims
 * the sibling tiles, hides other categories' panels and opens its own. Last, it refreshes every
 * choice and selects one: the saved id on the first opening, later the first active choice,
 * otherwise the default. DecideToCenter tells callers whether a choice lies horizontally outside
 * its clipped panel.
 */
using UnityEngine;
using System.Collections;

public class UpgradeSlot : MonoBehaviour 
{

    public enum TYPE
    {
        shields,
        passiveA,
        passiveB,
        active,
        fuel,
        warp,
        skin
    }

    public TYPE type;
    public UISprite scanlines;
    public UISprite[] centerSprites;
    public GameObject genericContainer;

    public UISprite slotInUse;
    public UISprite bgSprite;

    public UIWidget emptyWidget;
    public UIWidget filledWidget;
    public UIWidget selectedWidget;

    public UpgradeUpper upperDeck;

    public UITweener[] tweensToRun;
    public UIWidget overlayWidget;
    private GameObject _mainContainer;
    private UpgradeSlot[] _allUpgradeSlots;

    public Color mainColor = Color.white;
    public float scanlinesAlpha = 0.2f;
    public float alphaUnselected = 0.75f;
    public float alphaSelected = 1.0f;
    public float tweenTime = 0.75f;

    /// <summary>
    /// Stays false until the first full opening, which is the only opening where savedId drives the
    /// selection.
    /// </summary>
    private bool _firstRefresh = false;
    /// <summary>
    /// Decides whether deselection shows the filled or the empty look; set once a choice icon is
    /// shown.
    /// </summary>
    private bool _hasSelection = false;
    private int savedId = 0;

	// Use this for initialization
	void Start () 
    {
        // Without a detail panel the component is disabled and none of the setup below runs.
        if (upperDeck == null)
        {
            this.enabled = false;
            return;
        }

        // Holds every active UpgradeSlot under the same parent, this one included; OnClick skips
        // itself when dimming the others.
        _allUpgradeSlots = transform.parent.GetComponentsInChildren<UpgradeSlot>();
        _mainContainer = upperDeck.transform.parent.gameObject;

        slotInUse.enabled = false;

        int id = 0;
        switch (type)
        {
            case TYPE.active:
                id = GameManager.ActiveStarshipAbility;
                break;
            case TYPE.fuel:
                // Levels map to ids by an offset: fuel level 1 gives 9015, shield level 2 gives
                // 9011 and warp 2 gives 9007. A level of 0 or less becomes id 0, which is treated
                // as no saved id.
                id = GameManager.FuelUpgradeLevel + 9014;
                if (id <= 9014)
                    id = 0;
                break;
            case TYPE.passiveA:
                id = GameManager.PassiveAbilities[0];
                break;
            case TYPE.passiveB:
                id = GameManager.PassiveAbilities[1];
                break;
            case TYPE.shields:
                id = GameManager.ShieldLevel + 9009;
                if (id <= 9009)
                    id = 0;
                break;
            case TYPE.skin:
                id = GameManager.SkinSlot;
                break;
            case TYPE.warp:
                id = GameManager.SectorSkipActive + 9005;
                if (id <= 9005)
                    id = 0;
                break;
        }

        // Warp is searched even with id 0, so a warp choice whose upgradeID is 0 is shown as in
        // use.
        if (id > 0 || type == TYPE.warp)
        {
            foreach (UpgradeChoice uc in upperDeck.upgradeOptions)
            {
                if (uc.upgradeID == id)
                {
                    slotInUse.enabled = true;
                    slotInUse.spriteName = uc.unlockedIcon.GetComponent<UISprite>().spriteName;
                    _hasSelection = true;
                    SetAsDeselected();                    
                    break;
                }
            }
        }

        savedId = id;
	}

    public void UpdateSpriteInUse(string label)
    {
        // Clearing hides the icon but keeps _hasSelection, so the tile still deselects to the
        // filled look.
        if (label == string.Empty)
        {
            slotInUse.enabled = false;
        }
        else
        {
            slotInUse.enabled = true;
            slotInUse.spriteName = label;
            _hasSelection = true;
        }
    }

    public void SetAsDeselected()
    {
        if (_hasSelection)
        {
            emptyWidget.gameObject.SetActive(false);
            filledWidget.gameObject.SetActive(true);
            selectedWidget.gameObject.SetActive(false);
            bgSprite.color = bgSprite.color.WithAlpha(alphaUnselected);
        }
        else
        {
            emptyWidget.gameObject.SetActive(true);
            filledWidget.gameObject.SetActive(false);
            selectedWidget.gameObject.SetActive(false);
            bgSprite.color = bgSprite.color.WithAlpha(alphaUnselected);
        }
    }

    private void SetAsSelected()
    {
        filledWidget.gameObject.SetActive(true);
        selectedWidget.gameObject.SetActive(true);
        bgSprite.color = bgSprite.color.WithAlpha(alphaSelected);

        scanlines.color = mainColor.WithAlpha(scanlinesAlpha);
        foreach (UISprite sp in centerSprites)
        {
            sp.color = mainColor;
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so this waits tweenTime seconds of game time. Hiding
    /// genericContainer before calling OnClick again makes that call take the normal path instead
    /// of restarting the animation.
    /// </summary>
    IEnumerator RunAnimDelay()
    {
        overlayWidget.gameObject.SetActive(true);
        foreach (UITweener t in tweensToRun)
        {
            t.PlayForward();
        }

        yield return new WaitForSeconds(tweenTime);

        genericContainer.SetActive(false);
        overlayWidget.gameObject.SetActive(false);
        OnClick();
    }

    void OnClick()
    {
        if (genericContainer.activeSelf)
        {
            StartCoroutine(RunAnimDelay());
            return;
        }

        SetAsSelected();

        foreach (UpgradeSlot slot in _allUpgradeSlots)
        {
            if (slot != this)
            {
                slot.SetAsDeselected();
            }
        }

        // Finds every UpgradeUpper two levels above the panel container and hides the containers
        // of all other categories. If this slot's container is already open, the click stops here,
        // so clicking an open tile again changes nothing.
        UpgradeUpper[] uus = _mainContainer.transform.parent.parent.GetComponentsInChildren<UpgradeUpper>();
        foreach (UpgradeUpper uu in uus)
        {
            if (uu.transform.parent.gameObject != _mainContainer)
            {
                uu.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                if (uu.transform.parent.gameObject.activeSelf)
                {
                    return;
                }
            }
        }

        // Refresh the center:
        _mainContainer.SetActive(true);
        UIScrollView sv = _mainContainer.transform.parent.GetComponentInChildren<UIScrollView>();
        if (sv != null)
        {
            sv.ResetPosition();
        }
        foreach (UpgradeChoice uc in upperDeck.upgradeOptions)
        {
            uc.RefreshUnlockStatus();
        }

        // Later openings, or a slot with no saved id, select the first choice that is active here
        // and not in another slot; options before it are refreshed again. A sequential choice
        // advances to its next step and centers on that step, or on itself when there is none.
        if (_firstRefresh || savedId <= 0)
        {
            _firstRefresh = true;

            foreach (UpgradeChoice uc in upperDeck.upgradeOptions)
            {
                if (uc.IsActive && !uc.IsActiveInOtherSlot)
                {
                    UpgradeChoiceSequential ucs = uc.transform.GetComponent<UpgradeChoiceSequential>();
                    if (ucs != null)
                    {
                        ucs.RefreshUnlockStatus();
                        Transform t = ucs.RefreshToNext();
                        if (t != null)
                        {
                            if (DecideToCenter(t))
                            {
                                upperDeck.centerOnChildRef.CenterOn(t);
                            }
                        }
                        else if (DecideToCenter(uc.transform))
                        {
                            upperDeck.centerOnChildRef.CenterOn(uc.transform);
                        }
                    }
                    else
                    {
                        uc.OnClick();
                        if (DecideToCenter(uc.transform))
                        {
                            upperDeck.centerOnChildRef.CenterOn(uc.transform);
                        }
                    }
                    return;
                }
                else
                {
                    uc.RefreshUnlockStatus();
                }
            }
        }
        else
        {
            // First opening with a saved id selects that choice: a sequential one is advanced as
            // above, and any other gets OverrideClick.
            _firstRefresh = true;
            foreach (UpgradeChoice uc in upperDeck.upgradeOptions)
            {
                if (uc.upgradeID == savedId)
                {
                    UpgradeChoiceSequential ucs = uc.transform.GetComponent<UpgradeChoiceSequential>();
                    if (ucs != null)
                    {
                        ucs.RefreshUnlockStatus();
                        ucs.MakeSelected(true);
                        Transform t = ucs.RefreshToNext();
                        if (t != null)
                        {
                            if (DecideToCenter(t))
                            {
                                upperDeck.centerOnChildRef.CenterOn(t);
                            }
                        }
                        else if (DecideToCenter(uc.transform))
                        {
                            upperDeck.centerOnChildRef.CenterOn(uc.transform);
                        }
                    }
                    else
                    {
                        uc.OverrideClick();
                        if (DecideToCenter(uc.transform))
                        {
                            upperDeck.centerOnChildRef.CenterOn(uc.transform);
                        }
                    }
                    return;
                }
                else
                {
                    uc.RefreshUnlockStatus();
                }
            }
            _firstRefresh = true;
        }

        // Reached only when no choice was picked above. The backup default takes over when the
        // default is already used by another slot.
        if (upperDeck.defaultOption.IsActiveInOtherSlot && upperDeck.backupDefault != null)
        {
            upperDeck.backupDefault.OverrideClick();
            if (DecideToCenter(upperDeck.backupDefault.transform))
            {
                upperDeck.centerOnChildRef.CenterOn(upperDeck.backupDefault.transform);
            }
        }
        else
        {
            upperDeck.defaultOption.OverrideClick();
            if (DecideToCenter(upperDeck.defaultOption.transform))
            {
                upperDeck.centerOnChildRef.CenterOn(upperDeck.defaultOption.transform);
            }
        }
	}

    public bool DecideToCenter(Transform t)
    {        
        UIPanel panel = t.parent.transform.GetComponent<UIPanel>();
        if (panel == null)
            return false;

        UIWidget widget = t.GetComponent<UIWidget>();
        if (widget == null)
            return false;

        Vector4 clip = panel.finalClipRegion;
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(panel.transform, t);
        // finalClipRegion holds the centre and the size, so hx is half the clip width. With centre
        // 0 and width 400 the edges are at -200 and 200, and a child reaching 250 returns true. A
        // size of 0 falls back to the full screen width or height.
        float hx = (clip.z == 0f) ? Screen.width : clip.z * 0.5f;
        float hy = (clip.w == 0f) ? Screen.height : clip.w * 0.5f;               

        if (bounds.min.x < (clip.x - hx))
            return true;
        if (bounds.max.x > (clip.x + hx))
            return true;

        // When the child fits horizontally, the scroll view is reset before false is returned.
        UIScrollView sv = panel.GetComponent<UIScrollView>();
        if (sv != null)
        {
            sv.ResetPosition();            
        }

        return false;
    }
}
