/*
 * Turns an upgrade choice into one step of a chain, where furtherUnlocks lists the ids that follow
 * it. RefreshUnlockStatus hides every button variant and then shows exactly one, chosen from the
 * inherited flags and the saved fuel or shield level. Clicks act only on an active final step.
 * RefreshToNext moves the upper panel's selection to the first id in furtherUnlocks and returns
 * that option for centering.
 */
using UnityEngine;

public class UpgradeChoiceSequential : UpgradeChoice 
{

    public int[] furtherUnlocks;
    public GameObject buttonUnselectedUpgraded;
    public bool lastOne = false;

    void Start()
    {
        // Only the final step selects itself at start, and only when the fuel level is 2 or the
        // shield level is 5.
        if (lastOne)
        {
            if (type == TYPE.fuel && GameManager.FuelUpgradeLevel == 2 )
            {
                LastRefresh();
            }
            else if (type == TYPE.shields && GameManager.ShieldLevel == 5)
            {
                LastRefresh();
            }
        }
    }

    private void LastRefresh()
    {
        this.MakeSelected(true);
        upgradeUpper.MakeOtherChoicesDeselected(this);
        upgradeUpper.RefreshWithUpgrade(upgradeID, unlockedIcon.GetComponent<UISprite>().spriteName, _active);       
    }

    public override void RefreshUnlockStatus()
    {
        base.RefreshUnlockStatus();

        buttonUnselectedUnlocked.SetActive(false);
        buttonUnselectedLocked.SetActive(false);
        buttonUnselectedAvailable.SetActive(false);
        buttonUnselectedEquipped.SetActive(false);

        buttonSelectedUnlocked.SetActive(false);
        buttonSelectedLocked.SetActive(false);
        buttonSelectedAvailable.SetActive(false);
        buttonSelectedEquipped.SetActive(false);

        if (buttonUnselectedUpgraded != null)
            buttonUnselectedUpgraded.SetActive(false);

        // An active step is demoted once the saved level has passed it. For shields the four cases
        // equal upgradeID <= ShieldLevel + 9008, so ShieldLevel 3 clears ids up to 9011. The
        // change is written to the _active field, so later clicks see it too.
        if (_active)
        {
            if (type == TYPE.fuel)
            {
                if (GameManager.FuelUpgradeLevel == 2 && upgradeID == 9015)
                {
                    _active = false;
                }
            }
            else if (type == TYPE.shields)
            {
                if (
                    (GameManager.ShieldLevel == 2 && upgradeID <= 9010) ||
                    (GameManager.ShieldLevel == 3 && upgradeID <= 9011) ||
                    (GameManager.ShieldLevel == 4 && upgradeID <= 9012) ||
                    (GameManager.ShieldLevel == 5 && upgradeID <= 9013) 
                    )
                {
                    _active = false;
                }
            }
        }

        bool upgraded = false;
        if (!_active)
        {
            if (furtherUnlocks != null && furtherUnlocks.Length > 0)
            {
                if (type == TYPE.fuel)
                {
                    foreach (int id in furtherUnlocks)
                    {
                        if (GameManager.FuelUpgradeLevel == 2 && id == 9016)
                        {
                            upgraded = true;
                        }
                    }
                }
                else if (type == TYPE.shields)
                {
                    foreach (int id in furtherUnlocks)
                    {
                        // A step counts as upgraded when one of its following ids equals
                        // ShieldLevel + 9009, e.g. ShieldLevel 3 with 9012 in furtherUnlocks.
                        if (GameManager.ShieldLevel == (id - 9009))
                        {
                            upgraded = true;
                        }
                    }
                }
            }
        }

        // Exactly one variant is shown, by priority: active, upgraded, unlocked, prerequisite met,
        // locked. An active step with a positive next id gets the unselected equipped look; one
        // with no next id gets the selected equipped look.
        if (_active)
        {
            if (furtherUnlocks != null && furtherUnlocks.Length > 0)
            {
                if (furtherUnlocks[0] > 0)
                {
                    buttonUnselectedEquipped.SetActive(true);
                }
                else
                {
                    buttonSelectedEquipped.SetActive(true);
                }
            }
            else
            {
                buttonSelectedEquipped.SetActive(true);
            }
        }
        else if (upgraded)
        {
            if (buttonUnselectedUpgraded != null)
                buttonUnselectedUpgraded.SetActive(true);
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

    public override void OnClick()
    {
        // Only an active step with no following ids reacts; other clicks are ignored and base
        // OnClick is not called.
        if (_active)
        {
            if (furtherUnlocks != null && furtherUnlocks.Length > 0)
            {
                return;
            }

            MakeSelected(true);
            upgradeUpper.MakeOtherChoicesDeselected(this);
            upgradeUpper.RefreshWithUpgrade(upgradeID, unlockedIcon.GetComponent<UISprite>().spriteName, _active);            
        }
    }

    public Transform RefreshToNext()
    {
        // Forces the next step to look available and selected without running its own refresh.
        // Returns null when there is no next id or when no option has that id.
        if (furtherUnlocks != null && furtherUnlocks.Length > 0)
        {
            int nextId = furtherUnlocks[0];
            foreach (UpgradeChoice uc in upgradeUpper.upgradeOptions)
            {
                if (uc.upgradeID == nextId)
                {
                    upgradeUpper.MakeOtherChoicesDeselected(uc);
                    upgradeUpper.RefreshWithUpgrade(uc.upgradeID, uc.unlockedIcon.GetComponent<UISprite>().spriteName, false);
                    uc.buttonUnselectedAvailable.SetActive(true);
                    uc.buttonUnselectedLocked.SetActive(false);
                    uc.MakeSelected(true);
                    return uc.transform;
                }
            }
        }

        return null;
    }

    

    public override void OverrideClick()
    {
        base.OverrideClick();


    }
}
