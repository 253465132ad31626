/*
 * The click handler has an empty body, so clicking does nothing.
 */
using UnityEngine;

public class ToggleGameCenterButton : MonoBehaviour 
{
	void OnClick()
	{

	}
}
