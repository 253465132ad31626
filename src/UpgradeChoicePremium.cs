/*
 * Runs the base refresh, then, unless the choice is equipped, gates it on
 * GameManager.ActivePurchases instead. It becomes unlocked and clickable only if that value
 * appears in compatibleCodes; otherwise it shows the locked button and cannot be clicked.
 */
using UnityEngine;

public class UpgradeChoicePremium : UpgradeChoice 
{
    public int[] compatibleCodes;

    public override void RefreshUnlockStatus()
    {
        base.RefreshUnlockStatus();
        if (!buttonUnselectedEquipped.activeSelf && !buttonSelectedEquipped.activeSelf)
        {
            if (buttonUnselectedAvailable.activeSelf)
            {
                buttonUnselectedAvailable.SetActive(false);
            }
            if (!buttonUnselectedLocked.activeSelf)
            {
                buttonUnselectedLocked.SetActive(true);
            }
            // For example, compatibleCodes 2 and 3 with ActivePurchases 3 unlocks it, while
            // ActivePurchases 1 leaves it locked.
            foreach (int code in compatibleCodes)
            {
                if (code == GameManager.ActivePurchases)
                {
                    buttonUnselectedLocked.SetActive(false);
                    buttonUnselectedUnlocked.SetActive(true);
                    _preReqUnlocked = true;
                    _unlocked = true;
                    return;
                }
            }
            _preReqUnlocked = false;
            _unlocked = false;
        }
    }
}
