/*
 * Draws one upgrade slot as one of eight button objects: four states (equipped, unlocked,
 * available, locked), each in an unselected and a selected form. RefreshUnlockStatus reads the
 * unlock list, the prerequisite, sector progress and the equipped settings from GameManager, sets
 * the flags and shows exactly one button. MakeSelected swaps that button for its twin. OnClick and
 * OverrideClick select this choice, have upgradeUpper deselect the others, and pass it this
 * upgrade's ID, icon sprite name and equipped flag.
 */
using UnityEngine;

/// <summary>
/// Upgrade choice for the specific upgrade.
/// Checks whether player has proper funds to buy upgrade.
/// </summary>
public class UpgradeChoice : MonoBehaviour 
{
    public enum TYPE { shields, passive, active, fuel, warp, skin }
    public enum ACTIVETYPE { A, B }

    /// <summary>
    /// Matched against GameManager.AbilityUnlock and against the equipped setting for this type.
    /// </summary>
    public int upgradeID;
    public TYPE type;
    /// <summary>
    /// Zero or below means no prerequisite, since only values above 0 are looked up.
    /// </summary>
    public int preReqUnlock = -1;
    public UpgradeUpper upgradeUpper;
    public GameObject buttonUnselectedUnlocked;
    public GameObject buttonUnselectedLocked;
    public GameObject buttonUnselectedAvailable;
    public GameObject buttonUnselectedEquipped;

    public GameObject buttonSelectedUnlocked;
    public GameObject buttonSelectedLocked;
    public GameObject buttonSelectedAvailable;
    public GameObject buttonSelectedEquipped;

    public UISprite otherSlotIndicator;
    public UILabel otherSlotLabel;
    public GameObject unlockedIcon;
    public ACTIVETYPE activeType;

    protected bool _unlocked;
    protected bool _preReqUnlocked;
    protected bool _active;
    /// <summary>
    /// Set when a passive choice is equipped in the slot that is not its activeType; OnClick then
    /// refuses it.
    /// </summary>
    bool _activeInOtherSlot;

    public bool IsActive
    {
        get { return _active; }
    }

    public bool IsActiveInOtherSlot
    {
        get { return _activeInOtherSlot; }
    }

    public virtual void RefreshUnlockStatus()
    {
        // Every flag is cleared and every button hidden first, so exactly one button is showing at
        // the end.
        _unlocked = false;
        _preReqUnlocked = false;
        _active = false;
        _activeInOtherSlot = false;
        if (otherSlotIndicator != null)
        {
            otherSlotIndicator.enabled = false;
        }
        if (otherSlotLabel != null)
        {
            otherSlotLabel.enabled = false;
        }
        buttonUnselectedUnlocked.SetActive(false);
        buttonUnselectedLocked.SetActive(false);
        buttonUnselectedAvailable.SetActive(false);
        buttonUnselectedEquipped.SetActive(false);
        buttonSelectedUnlocked.SetActive(false);
        buttonSelectedLocked.SetActive(false);
        buttonSelectedAvailable.SetActive(false);
        buttonSelectedEquipped.SetActive(false);

        // An unlocked upgrade also counts as having its prerequisite.
        foreach (int i in GameManager.AbilityUnlock)
        {
            if (i == upgradeID)
            {
                _unlocked = true;
                _preReqUnlocked = true;
                break;
            }
        }
        if (!_unlocked)
        {
            if (preReqUnlock > 0)
            {
                foreach (int i in GameManager.AbilityUnlock)
                {
                    if (i == preReqUnlock)
                    {
                        _preReqUnlocked = true;
                    }
                }
            }
            else // No prereq
            {
                _preReqUnlocked = true;
            }
        }

        // Sector gating applies even to unlocked warps: 9006 needs SectorReached of 1 and 9007
        // needs 2, so an unlocked one below that still shows the unlocked button but OnClick
        // refuses it.
        if (type == TYPE.warp)
        {
            if (upgradeID == 9006 && GameManager.SectorReached < 1)
            {
                _preReqUnlocked = false;
            }
            else if (upgradeID == 9007 && GameManager.SectorReached < 2)
            {
                _preReqUnlocked = false;
            }
        }

        // Each type compares a different GameManager setting; for example, ShieldLevel 3 makes
        // only 9012 active, and FuelUpgradeLevel 1 makes only 9015 active.
        switch (type)
        {
            case TYPE.active:
                if (GameManager.ActiveStarshipAbility == upgradeID) { _active = true; }
                break;
            case TYPE.fuel:
                if ((GameManager.FuelUpgradeLevel == 2 && upgradeID == 9016) || (GameManager.FuelUpgradeLevel == 1 && upgradeID == 9015))
                {
                    _active = true;
                }
                break;
            case TYPE.passive:
                // Passive upgrades have two slots, so equipping it in either one counts.
                if (GameManager.PassiveAbilities[0] == upgradeID || GameManager.PassiveAbilities[1] == upgradeID)
                {
                    _active = true;
                }
                break;
            case TYPE.shields:
                if ((GameManager.ShieldLevel == 1 && upgradeID == 9010) ||
                    (GameManager.ShieldLevel == 2 && upgradeID == 9011) ||
                    (GameManager.ShieldLevel == 3 && upgradeID == 9012) ||
                    (GameManager.ShieldLevel == 4 && upgradeID == 9013) ||
                    (GameManager.ShieldLevel == 5 && upgradeID == 9014))
                {
                    _active = true;
                }
                break;
            case TYPE.skin:
                if (GameManager.SkinSlot == upgradeID) { _active = true; }
                break;
            case TYPE.warp:
                if((GameManager.SectorSkipActive == 1 && upgradeID == 9006) || 
                    (GameManager.SectorSkipActive == 2 && upgradeID == 9007) || 
                    (GameManager.SectorSkipActive == 3 && upgradeID == 9008))
                {
                    _active = true;
                }
                break;
        }

        // The order is equipped, then unlocked, then available, then locked; an equipped choice
        // starts in its selected form.
        if (_active)
        {
            buttonSelectedEquipped.SetActive(true);
            // Check if passive active item is active in other slot:
            if (type == TYPE.passive && activeType == ACTIVETYPE.A && GameManager.PassiveAbilities[1] == upgradeID)
            {
                _activeInOtherSlot = true;
                buttonSelectedEquipped.SetActive(false);
                buttonUnselectedEquipped.SetActive(true);
                if (otherSlotIndicator != null)
                {
                    otherSlotIndicator.enabled = true;
                }
                if (otherSlotLabel != null)
                {
                    otherSlotLabel.enabled = true;
                    otherSlotLabel.text = "B";
                }
            }
            else if (type == TYPE.passive && activeType == ACTIVETYPE.B && GameManager.PassiveAbilities[0] == upgradeID)
            {
                _activeInOtherSlot = true;
                buttonSelectedEquipped.SetActive(false);
                buttonUnselectedEquipped.SetActive(true);
                if (otherSlotIndicator != null)
                {
                    otherSlotIndicator.enabled = true;
                }
                if (otherSlotLabel != null)
                {
                    otherSlotLabel.enabled = true;
                    otherSlotLabel.text = "A";
                }
            }
        }
        else if (_unlocked)
        {
            buttonUnselectedUnlocked.SetActive(true);
        }
        else if (_preReqUnlocked)
        {
            buttonUnselectedAvailable.SetActive(true);
        }
        else
        {
            buttonUnselectedLocked.SetActive(true);
        }
    }

    public void MakeSelected(bool selected)
    {
        // Assumes one button is showing, and the first matching branch swaps it; an equipped
        // choice in the other slot matches no branch and stays unselected.
        if (selected)
        {
            if (buttonUnselectedEquipped.activeSelf && !_activeInOtherSlot)
            {
                buttonUnselectedEquipped.SetActive(false);
                buttonSelectedEquipped.SetActive(true);
            }
            else if (buttonUnselectedUnlocked.activeSelf)
            {
                buttonUnselectedUnlocked.SetActive(false);
                buttonSelectedUnlocked.SetActive(true);
            }
            else if (buttonUnselectedAvailable.activeSelf)
            {
                buttonUnselectedAvailable.SetActive(false);
                buttonSelectedAvailable.SetActive(true);
            }
            else if (buttonUnselectedLocked.activeSelf)
            {
                buttonUnselectedLocked.SetActive(false);
                buttonSelectedLocked.SetActive(true);
            }
        }
        else
        {
            // Swaps whichever selected button is showing back to its unselected twin; if none is
            // showing, nothing changes.
            if (buttonSelectedEquipped.activeSelf)
            {
                buttonUnselectedEquipped.SetActive(true);
                buttonSelectedEquipped.SetActive(false);
            }
            else if (buttonSelectedUnlocked.activeSelf)
            {
                buttonUnselectedUnlocked.SetActive(true);
                buttonSelectedUnlocked.SetActive(false);
            }
            else if (buttonSelectedAvailable.activeSelf)
            {
                buttonUnselectedAvailable.SetActive(true);
                buttonSelectedAvailable.SetActive(false);
            }
            else if (buttonSelectedLocked.activeSelf)
            {
                buttonUnselectedLocked.SetActive(true);
                buttonSelectedLocked.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Always runs the OnClick functionality, regardless if prereqs are unlocked or not.
    /// Used for cross-upgrade switching like shield level switching.
    /// </summary>
    public virtual void OverrideClick()
    {
        // Refreshes first, then selects without the prerequisite or other-slot checks and without
        // a sound.
        RefreshUnlockStatus();
        MakeSelected(true);
        upgradeUpper.MakeOtherChoicesDeselected(this);
        // Requires unlockedIcon to carry a UISprite, whose spriteName is passed on.
        upgradeUpper.RefreshWithUpgrade(upgradeID, unlockedIcon.GetComponent<UISprite>().spriteName, _active);
    }

    public virtual void OnClick()
    {
        // Don't allow clicking if prereqs are locked or equipped in the other slot
        if (_preReqUnlocked && !_activeInOtherSlot)
        {
            // Uses the flags from the most recent RefreshUnlockStatus call.
            MakeSelected(true);
            upgradeUpper.MakeOtherChoicesDeselected(this);
            GameManager.PlaySound("MenuClick");
            upgradeUpper.RefreshWithUpgrade(upgradeID, unlockedIcon.GetComponent<UISprite>().spriteName, _active);
        }
        else
        {
            GameManager.PlaySound("CannotClick");
        }
    }
}
