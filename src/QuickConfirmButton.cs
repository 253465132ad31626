/*
 * On an NGUI click, deactivates the GameObject of the assigned widget.
 */
using UnityEngine;

public class QuickConfirmButton : MonoBehaviour {

public UIWidget widget;

	void OnClick() {
		widget.gameObject.SetActive(false);
	}
}
