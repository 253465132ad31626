using UnityEngine;

public class PizzaToppingAttributes : GameAttribute {
	public Topping[] toppings;
	public int[] defaultUnlocks;

	public override void ReplaceAllCommas ()
	{
		foreach(Topping top in toppings){
			top.toppingName = ReplaceCommas(top.toppingName);
			top.toppingTypeName = ReplaceCommas(top.toppingTypeName);
			top.description = ReplaceCommas(top.description);
			top.bonusName = ReplaceCommas(top.bonusName);
		}
	}

	/// <summary>
	/// Percent bonuses are stored as fractions, so 0.15 shows as 15 in the label; bonus 505 shows
	/// its raw amount.
	/// </summary>
	public override void AppendBonusAmounts ()
	{
		foreach(Topping top in toppings){
			//Value Gem is not a % and handled differently.
			float value;
			if(top.bonusID == 505) {
				value = top.bonusAmount;	
			} else {
				value = top.bonusAmount * 100;
			}

			// Fills the "{x}" placeholder; running this twice does nothing more once it is
			// replaced.
			// Seven significant digits, as Unity's runtime prints a float: 0.15 * 100 shows as 15.
			top.bonusName = top.bonusName.Replace("{x}", value.ToString("G7"));
		}
	}

	[System.Serializable]
	public class Topping {
		public int toppingID;
		public string toppingName;
		public int toppingType;
		public string toppingTypeName;
		public string description;
		public int bonusID;
		public float bonusAmount;
		public string bonusName;
	}
}
