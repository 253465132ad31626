/*
 * Holds category records of id, name and limit, adding no behaviour.
 */
using UnityEngine;

public class PizzaToppingCategories : GameAttribute {
	public Categories[] categories;

	[System.Serializable]
	public class Categories {
		public int id;
		public string name;
		public int limit;
	}
}
