/*
 * Component that holds an IAPHandler reference for a restore control.
 */
using UnityEngine;

public class IAPRestoreButton : MonoBehaviour {
	
	public IAPHandler iapHandlerRef;
	
	void OnClick()
	{
	}
	
}
