using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Writes the pizza builder's bonus ticker: one entry for each active topping with a bonus and one
/// for the active combo, each bonus coloured by its type. Also holds the bonus colours the
/// ingredient viewer and the new-ingredient reveal use.
/// </summary>
public class NewPizzaBonusWriter : MonoBehaviour
{
	public Color colorFuel = Color.white;
	public Color colorSpeed = Color.white;
	public Color colorProt = Color.white;
	public Color colorCash = Color.white;
	public Color colorTip = Color.white;
	public string noBonusText = "NO PIZZA BONUSES";
	public string separator = "   ";

	/// <summary>
	/// Called through MenuManager.RefreshBonusTicker after the recipe changes, once GameManager
	/// has recomputed the pizza boosts. Slots are read crust, sauce, cheese, meats, veggies,
	/// questionables, extra; an id in two slots is listed twice, as its bonus counts twice.
	/// </summary>
	public void Refresh()
	{
		List<string> entries = new List<string>();

		AddTopping(entries, GameManager.ActiveCrust);
		AddTopping(entries, GameManager.ActiveSauce);
		AddTopping(entries, GameManager.ActiveCheese);
		foreach (int id in GameManager.ActiveMeats)
			AddTopping(entries, id);
		foreach (int id in GameManager.ActiveVeggies)
			AddTopping(entries, id);
		foreach (int id in GameManager.ActiveQuestionables)
			AddTopping(entries, id);
		AddTopping(entries, GameManager.ActiveExtra);

		// 0 means no combo; only the first combo with the id counts, as in GameManager.
		if (GameManager.ActiveComboBonus != 0)
		{
			foreach (PizzaToppingCombos.Combos c in GameManager.PizzCombos.combos)
			{
				if (c.comboId == GameManager.ActiveComboBonus)
				{
					AddEntry(entries, c.comboName, c.bonusType, c.bonusName);
					break;
				}
			}
		}

		UpdateTotals();

		string text = entries.Count > 0 ? string.Join(separator, entries.ToArray()) : noBonusText;

		// The ticker's current segment registers itself in MenuManager; there is none before
		// its Start or after the menu's references are cleared.
		if (MenuManager.PizzaCreatorAutoScrollRef != null)
		{
			MenuManager.PizzaCreatorAutoScrollRef.ResetAutoScroll(text);
		}
	}

	/// <summary>
	/// 0 is an empty slot. The standard list is searched first, then the premium list.
	/// </summary>
	void AddTopping(List<string> entries, int id)
	{
		if (id == 0)
			return;

		foreach (PizzaToppingAttributes.Topping t in GameManager.PizzaToppings.toppings)
		{
			if (t.toppingID == id)
			{
				AddEntry(entries, t.toppingName, t.bonusID, t.bonusName);
				return;
			}
		}
		foreach (PizzaToppingAttributes.Topping t in GameManager.PremiumToppings.toppings)
		{
			if (t.toppingID == id)
			{
				AddEntry(entries, t.toppingName, t.bonusID, t.bonusName);
				return;
			}
		}
	}

	/// <summary>
	/// 501 (no bonus), unknown ids and empty bonus names add nothing. Example entry:
	/// "PEPPERONI [FF8000]+10% EXTRA FUEL[-]", the bonus in NGUI colour tags.
	/// </summary>
	void AddEntry(List<string> entries, string name, int bonusID, string bonusName)
	{
		if (bonusID < 502 || bonusID > 507 || string.IsNullOrEmpty(bonusName))
			return;

		string entry = "[" + ColorCode(BonusColor(bonusID)) + "]" + bonusName.ToUpper() + "[-]";
		if (!string.IsNullOrEmpty(name))
			entry = name.ToUpper() + " " + entry;
		entries.Add(entry);
	}

	/// <summary>
	/// Same colours as the ingredient viewer: delivery power shares the fuel colour.
	/// </summary>
	Color BonusColor(int bonusID)
	{
		switch (bonusID)
		{
			case 502:
			case 503:
				return colorFuel;
			case 504:
				return colorSpeed;
			case 505:
				return colorProt;
			case 506:
				return colorCash;
			case 507:
				return colorTip;
		}
		return Color.white;
	}

	/// <summary>
	/// Hex digits of an NGUI colour tag, e.g. (1, 0.5, 0) gives "FF8000"; alpha is left out.
	/// </summary>
	static string ColorCode(Color c)
	{
		return Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f).ToString("X2")
			+ Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f).ToString("X2")
			+ Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f).ToString("X2");
	}

	/// <summary>
	/// Keeps PizzaBonuses' totals in step with the boosts GameManager computed for this pizza
	/// (fractions, seconds for 505, a stack count for 507).
	/// </summary>
	void UpdateTotals()
	{
		PizzaBonuses bonuses = GameManager.PizzaBonusesRef;
		if (bonuses == null)
			return;

		bonuses.UpdateTotals(502, GameManager.PizzaBoost_FuelBoost);
		bonuses.UpdateTotals(503, GameManager.PizzaBoost_DeliveryPower);
		bonuses.UpdateTotals(504, GameManager.PizzaBoost_StartingSpeed);
		bonuses.UpdateTotals(505, GameManager.PizzaBoost_DamageProtection);
		bonuses.UpdateTotals(506, GameManager.PizzaBoost_DeliveryCash);
		bonuses.UpdateTotals(507, GameManager.PizzaBoost_MassiveTipStack);
	}
}
