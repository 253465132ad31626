/*
 * Shop entry that fills its description and price labels and shows one of three state widgets:
 * available, already purchased or unavailable. Each state method turns one widget on and the other
 * two off. IAPButton reads iapHandlerRef to start a purchase.
 */
using UnityEngine;

public class IAPElement : InterfaceElement {
	
	
	
	public UIWidget availableToPurchaseElement;
	public UIWidget alreadyPuchasedElement;
	public UIWidget cannotPurchaseElement;
	
	
	public UILabel[] titles;
	public UILabel[] descriptions;
	public UILabel price;
	
	public IAPHandler iapHandlerRef;
	

	// Use this for initialization
	public override void Start () {
		base.Start();
		// do nothing
	}

	public void SetStrings(string title, string description, string localPrice)
	{
		foreach(UILabel t in descriptions)
		{
			t.text = description;
		}
		// The price label shows "PURCHASE " followed by the local price text as given.
		price.text = "PURCHASE " + localPrice;
	}
	
	public void EnableForPurchase()
	{
		availableToPurchaseElement.gameObject.SetActive(true);
		alreadyPuchasedElement.gameObject.SetActive(false);
		cannotPurchaseElement.gameObject.SetActive(false);

	}
	
	public void DisableForPurchase()
	{
		availableToPurchaseElement.gameObject.SetActive(false);
		alreadyPuchasedElement.gameObject.SetActive(true);
		cannotPurchaseElement.gameObject.SetActive(false);

	}
	
	public void CannotPurchase()
	{
		// Only this state method allows unassigned widgets; the other two need all three widgets
		// set.
		if(availableToPurchaseElement != null)
		{
			availableToPurchaseElement.gameObject.SetActive(false);
		}
		if(alreadyPuchasedElement != null)
		{
			alreadyPuchasedElement.gameObject.SetActive(false);
		}
		if(cannotPurchaseElement != null)
		{
			cannotPurchaseElement.gameObject.SetActive(true);
		}
	}
	

	
}
