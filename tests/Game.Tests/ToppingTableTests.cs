/*
 * Checks the topping table's two text passes on a single GameObject: "|" turns back into a comma,
 * and each bonus amount fills the "{x}" in its bonus name.
 */
using UnityEngine;
using Xunit;

/// <summary>The topping table's text rules that the menu's labels rest on.</summary>
public class ToppingTableTests : GameTest
{
    /// <summary>
    /// Both rows share their text and differ only in bonus ID, amount and name, so any difference
    /// in the result comes from those three.
    /// </summary>
    static PizzaToppingAttributes.Topping Row(int bonusId, float amount, string bonusName) => new PizzaToppingAttributes.Topping
    {
        toppingID = 3001, toppingName = "Ham| Pineapple", toppingTypeName = "Meat", description = "Sweet| salty",
        bonusID = bonusId, bonusAmount = amount, bonusName = bonusName
    };

    [Fact]
    public void CommasComeBackAndBonusAmountsFillTheirPlaceholder()
    {
        var table = new GameObject("GameManager").AddComponent<PizzaToppingAttributes>();
        table.toppings = new[] { Row(502, 0.15f, "+{x}% EXTRA FUEL"), Row(505, 1.5f, "+{x}s. PROTECTION") };

        table.ReplaceAllCommas();
        table.AppendBonusAmounts();

        Assert.Equal("Ham, Pineapple", table.toppings[0].toppingName);
        Assert.Equal("Sweet, salty", table.toppings[0].description);
        // 0.15 under bonus 502 becomes "15", while 1.5 under bonus 505 stays "1.5", so how the
        // amount is printed depends on the bonus.
        Assert.Equal("+15% EXTRA FUEL", table.toppings[0].bonusName);
        Assert.Equal("+1.5s. PROTECTION", table.toppings[1].bonusName);
    }
}
