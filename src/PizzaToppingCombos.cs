/*
 * Holds topping-combo records, each naming up to six toppings by id and name, plus wildcard crust,
 * sauce and cheese values and a bonus. ReplaceAllCommas restores commas in the text fields, and
 * AppendBonusAmounts fills "{0}" in bonusName.
 */
using UnityEngine;

public class PizzaToppingCombos : GameAttribute {
	public Combos[] combos;

	public override void ReplaceAllCommas ()
	{
		foreach(Combos combo in combos){
			combo.comboName = ReplaceCommas(combo.comboName);
			combo.description = ReplaceCommas(combo.description);
			combo.name1 = ReplaceCommas(combo.name1);
			combo.name2 = ReplaceCommas(combo.name2);
			combo.name3 = ReplaceCommas(combo.name3);
			combo.name4 = ReplaceCommas(combo.name4);
			combo.name5 = ReplaceCommas(combo.name5);
			combo.name6 = ReplaceCommas(combo.name6);
		}
	}

	public override void AppendBonusAmounts ()
	{
		foreach(Combos combo in combos){
			//Value Gem is not a % and handled differently.
			float value;
			// bonusType 505 shows its amount as is; other amounts are fractions scaled to percent,
			// so 0.15 becomes 15.
			if(combo.bonusType == 505)
				value = combo.bonusAmount;	
			else
				value = combo.bonusAmount * 100;

			// G7 keeps seven significant digits, so 0.15f times 100 prints as "15". After the
			// first run no "{0}" remains, so running it again changes nothing.
			combo.bonusName = combo.bonusName.Replace("{0}", value.ToString("G7"));
		}
	}

	[System.Serializable]
	public class Combos{
		public int comboId;
		public string comboName;
		public string description;
		public int id1;
		public string name1;
		public int id2;
		public string name2;
		public int id3;
		public string name3;
		public int id4;
		public string name4;
		public int id5;
		public string name5;
		public int id6;
		public string name6;
		public int wildcardCrust;
		public int wildcardSauce;
		public int wildcardCheese;
		public int bonusType;
		public float bonusAmount;
		public string bonusName;
	}
}
