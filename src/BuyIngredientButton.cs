/*
 * Sells ingredients for a price that grows with each purchase and is kept in
 * GameManager.IngredientCost. OnEnable loads the price, fills the "$$" placeholder in the label,
 * then tints the label and switches the play tween by whether the user can pay. OnClick buys
 * through GameManager and MenuManager, raises the price and refreshes the ingredient selections.
 * Once GameManager.LockedIngredients holds no positive entry, CheckList switches this button and
 * its child rects off.
 */
using UnityEngine;

public class BuyIngredientButton : MonoBehaviour
{
    public int initialCost = 500;
    /// <summary>
    /// Each purchase multiplies the price by this and rounds, so 500 → 595 → 708, until it stops at
    /// maxCost.
    /// </summary>
    public float modCostRate = 1.189207f;
    public int maxCost = 2000;
    private int cost;
    private bool _canAfford = true;

    public UILabel label;
    public Color cannotAffordColor;
    public GameObject ingredientSelectionContainer;

    private UIRect[] _allRects;
    private UIPlayTween _playTween;
    private IngredientSelection[] _allSelections;
    private Color _defaultColor;

    private void Awake()
    {
        _allRects = GetComponentsInChildren<UIRect>();
        _playTween = GetComponent<UIPlayTween>();
        _allSelections = ingredientSelectionContainer.GetComponentsInChildren<IngredientSelection>();
        // The label's colour as it first stands is used to undo the cannot-afford tint.
        _defaultColor = label.color;
    }

    private void OnEnable()
    {
        CheckList();

        // Stored prices under initialCost are lifted to it and saved, so 0 becomes 500.
        cost = GameManager.IngredientCost;
        if (cost < initialCost)
        {
            cost = initialCost;
            GameManager.IngredientCost = initialCost;
        }
        label.text = label.text.Replace("$$", "$" + cost.ToString());

        CheckFunds();
    }

    /// <summary>
    /// Sets _canAfford, which OnClick checks, and disables the UIPlayTween when money is short so
    /// the click plays no tween.
    /// </summary>
    private void CheckFunds()
    {
        if (GameManager.UserMoney < cost)
        {
            label.color = cannotAffordColor;
            if (_playTween != null) _playTween.enabled = false;
            _canAfford = false;
        }
        else
        {
            label.color = _defaultColor;
            if (_playTween != null) _playTween.enabled = true;
            _canAfford = true;
        }
    }

    private void CheckList()
    {
        // Any positive entry means something is still locked, so the button stays usable.
        foreach (int i in GameManager.LockedIngredients)
        {
            if (i > 0)
            {
                return;
            }
        }

        if (_allRects != null && _allRects.Length > 0)
        {
            foreach (UIRect rect in _allRects)
            {
                rect.enabled = false;
            }
        }

        enabled = false;

        return;
    }

    private void OnClick()
    {
        if (_canAfford)
        {
            GameManager.PlaySound("SpendMoney", null, true, 1f);
            PizzaToppingAttributes.Topping newTopping = GameManager.PurchaseTopping(cost, false);
            MenuManager.SpendMoney(cost);

            // Turns "$500" back into the "$$" placeholder, so the next replace can write the new
            // price, e.g. "$595".
            label.text = label.text.Replace(cost.ToString(), "$");
            cost = Mathf.RoundToInt(cost * modCostRate);
            if (cost > maxCost) cost = maxCost;

            GameManager.IngredientCost = cost;
            label.text = label.text.Replace("$$", "$" + cost.ToString());

            if (newTopping != null)
            {
                if (_allSelections != null)
                {
                    foreach (IngredientSelection s in _allSelections)
                    {
                        s.Refresh(false, false);

                        // Centres the list on the newly bought topping.
                        if (s.id == newTopping.toppingID)
                        {
                            UICenterOnClick c = s.GetComponent<UICenterOnClick>();
                            if (c != null) c.ForceTrigger();
                        }
                    }
                }
            }
        }

        // Runs after every click, bought or not, so the last unlock hides the button and the new
        // price is checked against the remaining money.
        CheckList();
        CheckFunds();
    }
}
