/*
 * Runs the detail panel of one upgrade category. RefreshWithUpgrade looks up the shown choice's
 * text by id and sets a purchase state. Click buys and/or equips the choice. Equip writes it into
 * GameManager, updates the category tile's icon and refreshes the options. RefreshWithUpgrade must
 * run before Click, since Click acts on the _choice and state it leaves; a lookup miss leaves
 * _choice null, and Click then does nothing.
 */
using UnityEngine;

public class UpgradeUpper : MonoBehaviour 
{
    [System.Serializable]
    public class CategoryChoices
    {
        public string name;
        [Multiline]
        public string description;
        public int id;
        public int cost;
        public string newSpriteName = string.Empty;
    }

    public CategoryChoices[] categoryChoices;

    public UpgradeHandler handlerRef;

    public UILabel nameLabel;
    public UISprite lockSprite;
    public UILabel descriptionLabel;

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

    public Color canAffordColor = Color.white;
    public Color cannotAffordColor = Color.red;

    public TYPE type;

    public GameObject button;
    public GameObject cannotAffordButton;
    public GameObject equippedMarker;
    public GameObject sheenEffect;

    public UILabel equipLabel;

    public UISprite sprite;

    public GameObject iconAvailable;
    public GameObject iconUnlockEquipped;

    private CategoryChoices _choice;

    private enum STATE
    {
        available,
        unequipped,
        equipped
    }

    private STATE state = STATE.available;

    public UpgradeChoice[] upgradeOptions;
    public UpgradeChoice defaultOption;
    public UpgradeChoice backupDefault;

    public UpgradeSlot upgradeSlot;
    public UICenterOnChild centerOnChildRef;



	// Use this for initialization
	void Start () 
    {

	}


    public void RefreshWithUpgrade(int ID, string spriteName, bool isActive)
    {
        // The icons change before the lookup, so they update even when the id has no entry.
        sprite.spriteName = spriteName;
        lockSprite.spriteName = spriteName;

        iconAvailable.SetActive(false);
        iconUnlockEquipped.SetActive(false);
        cannotAffordButton.SetActive(false);
        sheenEffect.SetActive(false);

        _choice = null;        

        // There is no break, so if several entries share an id the last one wins.
        foreach (CategoryChoices c in categoryChoices)
        {            
            if (c.id == ID)
            {
                _choice = c;
            }
        }

        if (_choice == null)
            return;

        nameLabel.text = _choice.name.ToUpper();
        descriptionLabel.text = _choice.description.ToUpper();

        state = STATE.available;

        // Active means equipped. An id listed in AbilityUnlock means bought but not equipped.
        // Anything else is for sale.
        if (isActive)
        {
            state = STATE.equipped;
        }
        else
        {
            foreach (int i in GameManager.AbilityUnlock)
            {
                if (i == ID)
                {
                    state = STATE.unequipped;
                    break;
                }
            }
        }

        if (state == STATE.equipped)
        {
            equipLabel.color = canAffordColor;
            button.SetActive(false);
            equippedMarker.SetActive(true);
            iconUnlockEquipped.SetActive(true);
        }
        else if (state == STATE.unequipped)
        {
            equipLabel.color = canAffordColor;
            button.SetActive(true);
            equippedMarker.SetActive(false);
            equipLabel.text = "EQUIP";
            iconUnlockEquipped.SetActive(true);
        }
        else if (state == STATE.available)
        {
            // Example: cost 500 with 499 money shows the disabled button; 500 or more shows the
            // live button with the sheen.
            if (_choice.cost > GameManager.UserMoney)
            {
                button.SetActive(false);
                cannotAffordButton.SetActive(true);
            }
            else
            {
                button.SetActive(true);
                sheenEffect.SetActive(true);
            }
            equippedMarker.SetActive(false);    
            equipLabel.text = "PURCHASE";
            iconAvailable.SetActive(true);
        }        
    }

    public void Click()
    {
        if (_choice == null)
        {
            return;
        }
        if (state == STATE.equipped)
            return;

        if (state == STATE.unequipped)
        {
            Equip();
            GameManager.PlaySound("Equip", null, true, 1f);
        }
        else
        {
            // Money is checked again at click time; when it is short the click does nothing and
            // plays no sound.
            if (_choice.cost <= GameManager.UserMoney)
            {
                Unlock();
                Equip();
                GameManager.PlaySound("SpendMoney", null, true, 1f);
            }
        }  
    }

    private void Unlock()
    {
        // Records the purchase and lets GameManager refresh the shield and fuel state. It then
        // takes the cost through both GameManager.LoseMoney and MenuManager.SpendMoney.
        GameManager.AddToAbilityUnlocks(_choice.id);
        if (type == TYPE.shields || type == TYPE.fuel)
        {
            GameManager.RefreshShieldAndFuelUnlockStatus();
        }
        GameManager.LoseMoney(_choice.cost, false);
        MenuManager.SpendMoney(_choice.cost);
    }

    private void Equip()
    {
        UpgradeChoiceNoWarp noWarpChoice = null;
        switch (type)
        {
            case TYPE.active:
                GameManager.ActiveStarshipAbility = _choice.id;
                break;
            case TYPE.fuel:
                break;
            case TYPE.passiveA:
                GameManager.SetPassive(_choice.id, 0);
                break;
            case TYPE.passiveB:
                GameManager.SetPassive(_choice.id, 1);
                break;
            case TYPE.shields:
                break;
            case TYPE.skin:
                GameManager.SkinSlot = _choice.id;
                // An empty newSpriteName keeps the current starship sprite.
                if (_choice.newSpriteName != string.Empty)
                {
                    handlerRef.Refresh(_choice.newSpriteName);
                }
                break;
            case TYPE.warp:
                if (_choice.id < 9000)
                {
                    GameManager.SectorSkipActive = 0;
                    noWarpChoice = centerOnChildRef.GetComponentInChildren<UpgradeChoiceNoWarp>();
                }
                else
                    GameManager.SectorSkipActive = _choice.id - 9005;
                break;
        }

        button.SetActive(false);
        equippedMarker.SetActive(true);
        iconAvailable.SetActive(false);
        iconUnlockEquipped.SetActive(true);

        upgradeSlot.UpdateSpriteInUse(sprite.spriteName);

        // Every option is refreshed, except the next step returned by RefreshToNext once the
        // equipped sequential choice has advanced; skipping it keeps its forced available and
        // selected look. Only the first matching sequential choice advances.
        bool refreshed = false;
        Transform middle = null;
        foreach (UpgradeChoice uc in upgradeOptions)
        {
            if (uc.transform != middle) 
                uc.RefreshUnlockStatus();

            if (uc.upgradeID == _choice.id && !refreshed)
            {
                UpgradeChoiceSequential ucs = uc.transform.GetComponent<UpgradeChoiceSequential>();
                if (ucs != null)
                {
                    middle = ucs.RefreshToNext();
                    if (middle != null && upgradeSlot.DecideToCenter(middle))
                    {
                        centerOnChildRef.CenterOn(middle); 
                    }

                    refreshed = true;
                }
                
                
            }
        }

        // The no-warp choice is clicked only after all options have been refreshed.
        if (noWarpChoice != null)
            noWarpChoice.OnClick();
    }

    public void MakeOtherChoicesDeselected(UpgradeChoice toIgnore)
    {
        foreach (UpgradeChoice uc in upgradeOptions)
        {
            if (uc != toIgnore)
                uc.MakeSelected(false);
        }
    }
}
