/*
 * Calls Refresh on the assigned unlock list whenever OnClick arrives.
 */
using UnityEngine;

public class RefreshUnlockList : MonoBehaviour 
{
	public ListOfUnlocks listOfUnlocks;

	void OnClick () 
	{
		listOfUnlocks.Refresh ();
	}
}
