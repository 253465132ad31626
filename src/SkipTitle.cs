/*
 * Forwards a click on this object to the start handler's skip.
 */
using UnityEngine;

public class SkipTitle : MonoBehaviour 
{
	public GameStartHandler startHandler;

	private void OnClick()
	{
		startHandler.Skip();
	}
}
