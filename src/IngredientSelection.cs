/*
 * Drives one ingredient button in the pizza-building menu. It shows the ingredient as locked,
 * unlocked or active, and a click adds it to or removes it from the recipe held by GameManager.
 * Start reads this id's bonus from the topping table to pick colors, registers the button with
 * MenuManager and calls Refresh. Refresh rebuilds the look from GameManager's active slots and
 * unlock data. OnClick writes each change to GameManager before calling Refresh, so the display
 * follows the stored recipe rather than the local state. Update runs a color cycle on a separate
 * sprite, independent of the button's state.
 */
using UnityEngine;

public class IngredientSelection : MonoBehaviour
{
    public GameObject lockWidget;
    public GameObject activeWidget;
    public GameObject newIngredientWidget;
    /// <summary>
    /// With the default of -1, Start finds a topping only if the table holds one with toppingID -1.
    /// Otherwise the bonus colors stay unset.
    /// </summary>
    public int id = -1;
    /// <summary>
    /// Decides which GameManager slots are read and written: crust, sauce, cheese and extra use one
    /// slot, while meat, veggie and questionable use arrays of slots.
    /// </summary>
    public TYPE type = TYPE.veggie;
    public UIWidget borderWidget;
    public UISprite starSprite;
    public UISprite farBGSprite;
    public UISprite fullFGSprite;
    public UISprite whiteBGSprite;
    public UISprite activeImage;
    public UISprite colorCycleSprite;
    /// <summary>
    /// Seconds spent on each of the six steps in Update's cycle; at 0.1 the loop returns to its
    /// start color after 0.6 s.
    /// </summary>
    public float colorCycleTime = 0.1f;
    public float colorCycleAlpha = 0.35f;
    public GameObject middleNormalView;
    public GameObject initialNormalView;
    public Color colorNoBonus = Color.white;
    /// <summary>
    /// Start reads index 2 of each alpha array for the white background. Only the no-bonus array
    /// also uses index 0 (full foreground) and index 1 (far background). Each array needs at least
    /// three entries.
    /// </summary>
    public float[] colorNoBonusAlpha = new float[3];
    public Color colorCash = Color.white;
    public float[] colorCashAlpha = new float[3];
    public Color colorFuel = Color.white;
    public float[] colorFuelAlpha = new float[3];
    public Color colorProt = Color.white;
    public float[] colorProtAlpha = new float[3];
    public Color colorSpeed = Color.white;
    public float[] colorSpeedAlpha = new float[3];
    public Color colorTip = Color.white;
    public float[] colorTipAlpha = new float[3];
    private STATE state;
    /// <summary>
    /// Border color for the unlocked and active looks. It keeps its default value if no topping
    /// matches id or if the topping's bonusID is not one that Start handles.
    /// </summary>
    private Color _edgeColor;
    private Color _defaultCycleColor;
    /// <summary>
    /// Set to 0–5 by Start's bonus switch. A value of 0 draws black borders, and the value is
    /// passed to the new-ingredient animation.
    /// </summary>
    private int bonusType;
    private UISprite[] _borderSprites;
    private Color _defaultBorderColor;
    /// <summary>
    /// Current step, 0–5, of Update's cycle; _elapsed is the time spent in that step.
    /// </summary>
    private int _colorCycleStep;
    private float _elapsed;
    /// <summary>
    /// Changes Refresh's unlock rule: premium buttons ignore IngredientUnlock and depend on
    /// GameManager.ActivePurchases instead.
    /// </summary>
    public bool isPremium;

    public IngredientSelection()
    {
    }

    private void Start()
    {
        // borderWidget needs at least one UISprite child, because the first one's color is kept as
        // the default border that SetAsLocked restores.
        _borderSprites = borderWidget.GetComponentsInChildren<UISprite>();
        _defaultBorderColor = _borderSprites[0].color;
        // Setting this alpha before the search means the background has it even when no topping
        // matches or the bonus is unhandled.
        whiteBGSprite.color = whiteBGSprite.color.WithAlpha(colorNoBonusAlpha[2]);
        // Takes the first topping whose toppingID equals id and maps its bonusID to bonusType:
        // 501→0, 502→1, 504→2, 505→3, 506→4, 507→5. For example, bonusID 505 gives bonusType 3 and
        // an edge color of colorProt at alpha colorProtAlpha[2].
        foreach (PizzaToppingAttributes.Topping topping in GameManager.PizzaToppings.toppings)
        {
            if (this.id == topping.toppingID)
            {
                switch (topping.bonusID)
                {
                    case 501:
                        bonusType = 0;
                        // Only the no-bonus case tints the full foreground and far background
                        // sprites. Its edge color keeps colorNoBonus's own alpha, but borders are
                        // drawn black for bonusType 0 in any case.
                        _edgeColor = colorNoBonus;
                        fullFGSprite.color = _edgeColor.WithAlpha(colorNoBonusAlpha[0]);
                        farBGSprite.color = _edgeColor.WithAlpha(colorNoBonusAlpha[1]);
                        whiteBGSprite.color = whiteBGSprite.color.WithAlpha(colorNoBonusAlpha[2]);
                        break;
                    case 502:
                        bonusType = 1;
                        _edgeColor = colorFuel.WithAlpha(colorFuelAlpha[2]);
                        whiteBGSprite.color = whiteBGSprite.color.WithAlpha(colorFuelAlpha[2]);
                        break;
                    case 504:
                        bonusType = 2;
                        _edgeColor = colorSpeed.WithAlpha(colorSpeedAlpha[2]);
                        whiteBGSprite.color = whiteBGSprite.color.WithAlpha(colorSpeedAlpha[2]);
                        break;
                    case 505:
                        bonusType = 3;
                        _edgeColor = colorProt.WithAlpha(colorProtAlpha[2]);
                        whiteBGSprite.color = whiteBGSprite.color.WithAlpha(colorProtAlpha[2]);
                        break;
                    case 506:
                        bonusType = 4;
                        _edgeColor = colorCash.WithAlpha(colorCashAlpha[2]);
                        whiteBGSprite.color = whiteBGSprite.color.WithAlpha(colorCashAlpha[2]);
                        break;
                    case 507:
                        bonusType = 5;
                        _edgeColor = colorTip.WithAlpha(colorTipAlpha[2]);
                        whiteBGSprite.color = whiteBGSprite.color.WithAlpha(colorTipAlpha[2]);
                        break;
                }
                break;
            }
        }
        // Captured after the setup above; it serves as the first and last color of Update's cycle.
        _defaultCycleColor = colorCycleSprite.color;
        MenuManager.AddListSelection(this);
        // Passing true here means the viewer's RefreshUnlockStatus receives false as its first
        // argument during this initial setup.
        Refresh(true);
    }

    private void OnClick()
    {
        bool isNew = false;
        // The first click on a button that is not locked swaps the initial view for the middle
        // view. Once the initial view is inactive, this step does nothing.
        if (initialNormalView.activeSelf && this.state != STATE.locked)
        {
            middleNormalView.SetActive(true);
            initialNormalView.SetActive(false);
        }
        // The id is removed from the new-unlock list before SetAsUnlocked runs, so the button
        // draws the normal unlocked look instead of the new-ingredient widget. isNew keeps this
        // fact for Refresh and for the animation below.
        if (CheckNewUnlockList())
        {
            GameManager.RemoveFromNewUnlockList(id);
            SetAsUnlocked(false, true);
            isNew = true;
        }
        switch (state)
        {
            // Removal works differently by type. Multi-slot types clear only the first slot
            // holding id, by writing 0, which marks a slot empty. Sauce, cheese and extra clear
            // slot 0. Crust has no case here, so an active crust stays in the recipe.
            case STATE.active:
                PassToLargeView(false);
                switch (type)
                {
                    case TYPE.veggie:
                        for (int i = 0; i < GameManager.ActiveVeggies.Length; i++)
                        {
                            if (GameManager.ActiveVeggies[i] != id)
                            {
                                continue;
                            }
                            GameManager.SetActiveIngredient(0, TYPE.veggie, i);
                            MenuManager.RefreshIngredientCounters();
                            // This local state is overwritten by Refresh, which recomputes it from
                            // GameManager. The button ends up unlocked only if the unlock data
                            // still matches.
                            state = STATE.unlocked;
                            GameManager.PlaySound("RemoveIngredient");
                            Refresh();
                            break;
                        }
                        break;
                    case TYPE.questionable:
                        for (int i = 0; i < GameManager.ActiveQuestionables.Length; i++)
                        {
                            if (GameManager.ActiveQuestionables[i] != id)
                            {
                                continue;
                            }
                            GameManager.SetActiveIngredient(0, TYPE.questionable, i);
                            MenuManager.RefreshIngredientCounters();
                            state = STATE.unlocked;
                            GameManager.PlaySound("RemoveIngredient");
                            Refresh();
                            break;
                        }
                        break;
                    case TYPE.meat:
                        for (int i = 0; i < GameManager.ActiveMeats.Length; i++)
                        {
                            if (GameManager.ActiveMeats[i] != id)
                            {
                                continue;
                            }
                            GameManager.SetActiveIngredient(0, TYPE.meat, i);
                            MenuManager.RefreshIngredientCounters();
                            state = STATE.unlocked;
                            GameManager.PlaySound("RemoveIngredient");
                            Refresh();
                            break;
                        }
                        break;
                    case TYPE.sauce:
                    case TYPE.cheese:
                    case TYPE.extra:
                        GameManager.SetActiveIngredient(0, type, 0);
                        MenuManager.RefreshIngredientCounters();
                        state = STATE.unlocked;
                        GameManager.PlaySound("MenuClick");
                        Refresh();
                        break;
                }
                // Crust changes skip the combo check and the bonus ticker update.
                if (type != TYPE.crust)
                {
                    GameManager.CheckForPizzaComboBonus();
                    MenuManager.RefreshBonusTicker();
                }
                break;
            case STATE.unlocked:
                PassToLargeView(false);
                // Multi-slot types take the first slot holding 0. If none is free,
                // IngredientsFullWarning is called and nothing is stored. For example, veggie
                // slots {7, 0, 0} receive this id at index 1.
                bool addedToRecipe = false;
                switch (type)
                {
                    case TYPE.veggie:
                        for (int i = 0; i < GameManager.ActiveVeggies.Length; i++)
                        {
                            if (GameManager.ActiveVeggies[i] != 0)
                            {
                                continue;
                            }
                            addedToRecipe = true;
                            GameManager.SetActiveIngredient(id, TYPE.veggie, i);
                            state = STATE.active;
                            MenuManager.RefreshIngredientCounters();
                            GameManager.PlaySound("AddIngredient");
                            Refresh(false, isNew);
                            break;
                        }
                        if (!addedToRecipe)
                        {
                            IngredientsFullWarning(TYPE.veggie);
                        }
                        break;
                    case TYPE.questionable:
                        for (int i = 0; i < GameManager.ActiveQuestionables.Length; i++)
                        {
                            if (GameManager.ActiveQuestionables[i] != 0)
                            {
                                continue;
                            }
                            addedToRecipe = true;
                            GameManager.SetActiveIngredient(id, TYPE.questionable, i);
                            state = STATE.active;
                            MenuManager.RefreshIngredientCounters();
                            GameManager.PlaySound("AddIngredient");
                            Refresh(false, isNew);
                            break;
                        }
                        if (!addedToRecipe)
                        {
                            IngredientsFullWarning(TYPE.questionable);
                        }
                        break;
                    case TYPE.meat:
                        for (int i = 0; i < GameManager.ActiveMeats.Length; i++)
                        {
                            if (GameManager.ActiveMeats[i] != 0)
                            {
                                continue;
                            }
                            addedToRecipe = true;
                            GameManager.SetActiveIngredient(id, TYPE.meat, i);
                            state = STATE.active;
                            MenuManager.RefreshIngredientCounters();
                            GameManager.PlaySound("AddIngredient");
                            Refresh(false, isNew);
                            break;
                        }
                        if (!addedToRecipe)
                        {
                            IngredientsFullWarning(TYPE.meat);
                        }
                        break;
                    // Crust, sauce, cheese and extra use the two-argument SetActiveIngredient.
                    // Other buttons of the same type are then redrawn as unlocked, so only this
                    // one shows as active.
                    default:
                        GameManager.SetActiveIngredient(id, type);
                        state = STATE.active;
                        MenuManager.RefreshIngredientCounters();
                        CheckDisableSameTypeButtons(type, isNew);
                        GameManager.PlaySound("AddIngredient");
                        Refresh(false, isNew);
                        break;
                }
                GameManager.CheckForPizzaComboBonus();
                MenuManager.RefreshBonusTicker();
                break;
            case STATE.locked:
                GameManager.PlaySound("MenuClick");
                break;
        }
        if (isNew)
        {
            // Looks up the display name by id for the animation; the fallback string is used if no
            // topping has this id.
            PassToLargeView(false);
            string ingredName = "ERROR NOT FOUND";
            foreach (PizzaToppingAttributes.Topping topping in GameManager.PizzaToppings.toppings)
            {
                if (topping.toppingID == id)
                {
                    ingredName = topping.toppingName;
                    break;
                }
            }
            MenuManager.NewIngredient.TriggerAnim(activeImage.spriteName, ingredName, bonusType);
        }
    }

    /// <summary>
    /// Walks every registered selection. Each other button of the same type with a different id is
    /// passed to SetAsUnlocked if GameManager.IsIngredientMatch reports a match for any index of
    /// IngredientUnlock. Buttons with no match are left as they are.
    /// </summary>
    private void CheckDisableSameTypeButtons(TYPE thisType, bool newOne = false)
    {
        for (int i = 0; i < MenuManager.IngredientSelectionListNew.Length; i++)
        {
            if (MenuManager.IngredientSelectionListNew[i].type != thisType || MenuManager.IngredientSelectionListNew[i] == this || MenuManager.IngredientSelectionListNew[i].id == id)
            {
                continue;
            }
            for (int j = 0; j < GameManager.IngredientUnlock.Length; j++)
            {
                if (GameManager.IsIngredientMatch(j, MenuManager.IngredientSelectionListNew[i].id))
                {
                    MenuManager.IngredientSelectionListNew[i].SetAsUnlocked(false, newOne);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sends this id and sprite name to the shared ingredient viewer; every call in this class
    /// passes locked as false.
    /// </summary>
    private void PassToLargeView(bool locked = false)
    {
        MenuManager.pizzaIngredientViewer.ShowIngredientInfo(id, activeImage.spriteName, locked);
    }

    private void IngredientsFullWarning(TYPE warnType)
    {
    }

    /// <summary>
    /// Blends colorCycleSprite from the default color through colorCash, colorFuel, colorProt,
    /// colorSpeed and colorTip and back, one step per colorCycleTime, each at colorCycleAlpha.
    /// Color.Lerp clamps its factor, so a frame that overshoots draws the step's end color.
    /// _elapsed then resets to 0, and the overshoot is dropped rather than carried into the next
    /// step.
    /// </summary>
    private void Update()
    {
        _elapsed += Time.deltaTime;
        switch (_colorCycleStep)
        {
            case 0:
                // With colorCycleTime 0.1 and _elapsed 0.05, the factor is 0.5: halfway between
                // the default color and cash.
                colorCycleSprite.color = Color.Lerp(_defaultCycleColor, colorCash.WithAlpha(colorCycleAlpha), _elapsed / colorCycleTime);
                if (_elapsed >= colorCycleTime)
                {
                    _elapsed = 0f;
                    ++_colorCycleStep;
                }
                break;
            case 1:
                colorCycleSprite.color = Color.Lerp(colorCash.WithAlpha(colorCycleAlpha), colorFuel.WithAlpha(colorCycleAlpha), _elapsed / colorCycleTime);
                if (_elapsed >= colorCycleTime)
                {
                    _elapsed = 0f;
                    ++_colorCycleStep;
                }
                break;
            case 2:
                colorCycleSprite.color = Color.Lerp(colorFuel.WithAlpha(colorCycleAlpha), colorProt.WithAlpha(colorCycleAlpha), _elapsed / colorCycleTime);
                if (_elapsed >= colorCycleTime)
                {
                    _elapsed = 0f;
                    ++_colorCycleStep;
                }
                break;
            case 3:
                colorCycleSprite.color = Color.Lerp(colorProt.WithAlpha(colorCycleAlpha), colorSpeed.WithAlpha(colorCycleAlpha), _elapsed / colorCycleTime);
                if (_elapsed >= colorCycleTime)
                {
                    _elapsed = 0f;
                    ++_colorCycleStep;
                }
                break;
            case 4:
                colorCycleSprite.color = Color.Lerp(colorSpeed.WithAlpha(colorCycleAlpha), colorTip.WithAlpha(colorCycleAlpha), _elapsed / colorCycleTime);
                if (_elapsed >= colorCycleTime)
                {
                    _elapsed = 0f;
                    ++_colorCycleStep;
                }
                break;
            case 5:
                colorCycleSprite.color = Color.Lerp(colorTip.WithAlpha(colorCycleAlpha), _defaultCycleColor, _elapsed / colorCycleTime);
                if (_elapsed >= colorCycleTime)
                {
                    _elapsed = 0f;
                    // The last step wraps back to 0 instead of incrementing, which closes the
                    // loop.
                    _colorCycleStep = 0;
                    break;
                }
                break;
        }
    }

    /// <summary>
    /// Resets the button to locked, then marks it active if id is in this type's active slot or
    /// slots, and otherwise tries unlocked. Because it starts from locked each time, repeated calls
    /// on unchanged GameManager data give the same result.
    /// </summary>
    public void Refresh(bool forceNoChange = false, bool isNew = false)
    {
        SetAsLocked();
        switch (type)
        {
            case TYPE.crust:
                if (id == GameManager.ActiveCrust)
                {
                    SetAsActive(forceNoChange, isNew);
                }
                break;
            case TYPE.cheese:
                if (id == GameManager.ActiveCheese)
                {
                    SetAsActive(forceNoChange, isNew);
                }
                break;
            case TYPE.sauce:
                if (id == GameManager.ActiveSauce)
                {
                    SetAsActive(forceNoChange, isNew);
                }
                break;
            case TYPE.extra:
                if (id == GameManager.ActiveExtra)
                {
                    SetAsActive(forceNoChange, isNew);
                }
                break;
            case TYPE.meat:
                for (int i = 0; i < GameManager.ActiveMeats.Length; i++)
                {
                    if (id == GameManager.ActiveMeats[i])
                    {
                        SetAsActive(forceNoChange, isNew);
                        break;
                    }
                }
                break;
            case TYPE.veggie:
                for (int i = 0; i < GameManager.ActiveVeggies.Length; i++)
                {
                    if (id == GameManager.ActiveVeggies[i])
                    {
                        SetAsActive(forceNoChange, isNew);
                        break;
                    }
                }
                break;
            case TYPE.questionable:
                for (int i = 0; i < GameManager.ActiveQuestionables.Length; i++)
                {
                    if (id == GameManager.ActiveQuestionables[i])
                    {
                        SetAsActive(forceNoChange, isNew);
                        break;
                    }
                }
                break;
        }
        // Non-premium buttons unlock when IsIngredientMatch reports a match for any index of
        // IngredientUnlock. Premium buttons unlock only when ActivePurchases equals one of the
        // four listed values; otherwise they stay locked.
        if (state != STATE.active)
        {
            if (!isPremium)
            {
                for (int i = 0; i < GameManager.IngredientUnlock.Length; i++)
                {
                    if (GameManager.IsIngredientMatch(i, id))
                    {
                        SetAsUnlocked(forceNoChange, isNew);
                        break;
                    }
                }
            }
            else if (GameManager.ActivePurchases == 4079 || GameManager.ActivePurchases == 4151 || GameManager.ActivePurchases == 4780 || GameManager.ActivePurchases == 4120)
            {
                SetAsUnlocked(forceNoChange, isNew);
            }
        }
    }

    /// <summary>
    /// True if id appears anywhere in GameManager.NewUnlockIngredients; duplicates make no
    /// difference.
    /// </summary>
    private bool CheckNewUnlockList()
    {
        foreach (int ingredient in GameManager.NewUnlockIngredients)
        {
            if (ingredient == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the active widget and star and colors the border with _edgeColor, or black for
    /// bonusType 0. It passes id to the viewer's RefreshUnlockStatus, whereas SetAsUnlocked passes
    /// -1.
    /// </summary>
    private void SetAsActive(bool forceNoChange = false, bool newTime = false)
    {
        state = STATE.active;
        lockWidget.SetActive(false);
        newIngredientWidget.SetActive(false);
        activeWidget.SetActive(true);
        activeImage.enabled = true;
        MenuManager.Instance.toppingScreenViewer.RefreshUnlockStatus(!forceNoChange, newTime, id);
        foreach (UISprite uiSprite in _borderSprites)
        {
            uiSprite.color = _edgeColor;
            if (bonusType == 0)
            {
                uiSprite.color = Color.black;
            }
        }
        starSprite.enabled = true;
    }

    /// <summary>
    /// While id is still in the new-unlock list, the button shows the new-ingredient widget with
    /// the image hidden and the default border. Otherwise it shows the image with the bonus border.
    /// In both cases the lock and star are hidden.
    /// </summary>
    public void SetAsUnlocked(bool forceNoChange = false, bool newTime = false)
    {
        state = STATE.unlocked;
        if (CheckNewUnlockList())
        {
            newIngredientWidget.SetActive(true);
            activeImage.enabled = false;
            foreach (UISprite uiSprite in _borderSprites)
            {
                uiSprite.color = _defaultBorderColor;
            }
        }
        else
        {
            activeWidget.SetActive(true);
            newIngredientWidget.SetActive(false);
            activeImage.enabled = true;
            foreach (UISprite uiSprite in _borderSprites)
            {
                uiSprite.color = _edgeColor;
                if (bonusType == 0)
                {
                    uiSprite.color = Color.black;
                }
            }
        }
        MenuManager.Instance.toppingScreenViewer.RefreshUnlockStatus(!forceNoChange, newTime, -1);
        lockWidget.SetActive(false);
        starSprite.enabled = false;
    }

    /// <summary>
    /// Resets every widget to the locked look. Refresh calls this first, so nothing from the
    /// previous look is left over.
    /// </summary>
    private void SetAsLocked()
    {
        state = STATE.locked;
        foreach (UISprite uiSprite in _borderSprites)
        {
            uiSprite.color = _defaultBorderColor;
        }
        starSprite.enabled = false;
        lockWidget.SetActive(true);
        newIngredientWidget.SetActive(false);
        activeWidget.SetActive(false);
        activeImage.enabled = false;
    }

    /// <summary>
    /// OnClick moves a button between unlocked and active; only Refresh, through SetAsLocked,
    /// returns it to locked.
    /// </summary>
    private enum STATE
    {
        locked,
        unlocked,
        active,
    }

    /// <summary>
    /// Crust, sauce, cheese and extra occupy one GameManager slot each. Meat, veggie and
    /// questionable occupy arrays in which 0 marks an empty slot.
    /// </summary>
    public enum TYPE
    {
        crust,
        sauce,
        cheese,
        meat,
        veggie,
        questionable,
        extra,
    }
}
