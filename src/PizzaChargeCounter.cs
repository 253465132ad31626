/*
 * Drives one pizza-charge marker. The sprite on this object is shown only when the multi-delivery
 * charger is on, and each frame the active sprite turns on once the cannon holds at least
 * chargeNum pizzas.
 */
using UnityEngine;

public class PizzaChargeCounter : MonoBehaviour {

    public int chargeNum = 0;
    public UISprite activeSprite;
    private UISprite inactiveSprite;

	// Use this for initialization
	void Awake () 
    {        
        inactiveSprite = gameObject.GetComponent<UISprite>();
	}

    void Start()
    {
        if (!GameManager.MultiDeliveryCharger)
        {
            inactiveSprite.enabled = false;
        }
        else
        {
            inactiveSprite.enabled = true;
        }
        activeSprite.enabled = false;       
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (GameManager.MultiDeliveryCharger)
        {
            // Example: with chargeNum 3 and 2 pizzas the marker stays off, and with 3 pizzas it
            // lights.
            if (GameManager.Cannon.NumPizzas >= chargeNum)
                activeSprite.enabled = true;
            else
                activeSprite.enabled = false;

        }
	}
}
