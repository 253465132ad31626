/*
 * Replaces the base refresh with a choice that is always unlocked and clickable, and is equipped
 * exactly when GameManager.SectorSkipActive is 0.
 */
using UnityEngine;

public class UpgradeChoiceNoWarp : UpgradeChoice 
{
    public override void RefreshUnlockStatus()
    {
        _unlocked = true;
        _preReqUnlocked = true;
        _active = false;
        buttonUnselectedUnlocked.SetActive(false);
        buttonUnselectedLocked.SetActive(false);
        buttonUnselectedAvailable.SetActive(false);
        buttonUnselectedEquipped.SetActive(false);
        buttonSelectedUnlocked.SetActive(false);
        buttonSelectedLocked.SetActive(false);
        buttonSelectedAvailable.SetActive(false);
        buttonSelectedEquipped.SetActive(false);

        // If no sector skip is active, this choice is automatically active
        if (GameManager.SectorSkipActive == 0)
        {
            _active = true;
            // Unlike in the base class, the equipped state here starts in its unselected form.
            buttonUnselectedEquipped.SetActive(true);
        }
        else { buttonUnselectedUnlocked.SetActive(true); }
    }
}
