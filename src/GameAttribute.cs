/*
 * Base for data components: ReplaceCommas turns each "|" into ","; the two virtual hooks do
 * nothing unless overridden.
 */
using UnityEngine;

public class GameAttribute : MonoBehaviour {
	public TextAsset textFile;

	[SerializeField]
	string lastSavedDate = string.Empty;
	public string LastSavedDate {
		get {
			return lastSavedDate;
		}
		set {
			lastSavedDate = value;
		}
	}

	public string ReplaceCommas (string original) {
		return original.Replace("|", ",");
	}

	public virtual void ReplaceAllCommas () {}
	public virtual void AppendBonusAmounts () {}
}
