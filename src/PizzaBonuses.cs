/*
 * Holds bonus records; UpdateTotals sets currentTotal on the first bonus with the given id and
 * ignores unknown ids.
 */
using UnityEngine;

public class PizzaBonuses : GameAttribute {
	public Bonus[] bonuses;
	public int tipProcSeed = 5;

	public void UpdateTotals(int bonusID, float newTotal)
	{
		foreach (Bonus bonus in bonuses) {
			if(bonus.id == bonusID){
				bonus.currentTotal = newTotal;
				return;
			}
		}
		return;
	}

	[System.Serializable]
	public class Bonus{
		public int id;
		public string name;
		public float currentTotal;
	}
}
