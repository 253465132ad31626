/*
 * Sends a click to the element's purchase handler, passing iapNum.
 */
using UnityEngine;

public class IAPButton : Button {

	public IAPElement iapElement;
	public int iapNum;
	
	public override void OnClick()
	{
		iapElement.iapHandlerRef.Purchase(iapNum);
	}
}
