/*
 * Each time it is enabled, it starts store setup if setup has not succeeded, no retry is running
 * and setup has not already run; after a successful setup it resets the handler's active purchase
 * instead.
 */
using UnityEngine;

public class IAPRetrier : MonoBehaviour {

	public IAPHandler iapHandlerRef;

	// Use this for initialization
	void OnEnable () {
		if(!iapHandlerRef.InitSucceeded && !iapHandlerRef.MidRetrying && !GameManager.HasInitializedSoomla)
		{
			GameManager.InitializeStore();
		}
		else if(iapHandlerRef.InitSucceeded)
		{
			iapHandlerRef.ActivePurchaseReset(false);
		}
		
	}
	

}
