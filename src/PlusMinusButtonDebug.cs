/*
 * Debug button that lowers or raises the starship's shield amount by one and saves the new value
 * under the shieldSlot key.
 */
using UnityEngine;

public class PlusMinusButtonDebug : MonoBehaviour {

    public bool minus = true;

    private UISprite _sprite;
    private bool _canClick = true;
	// Use this for initialization
	void Start () {
	    _sprite = GetComponentInChildren<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
        // Minus is disabled below 1 and plus at 6 or more, so clicks keep a value that starts
        // inside 0 to 6 inside that range. This check runs every frame.
        if ((GameManager.StarShip.shieldAmount < 1 && minus) || (GameManager.StarShip.shieldAmount >= 6 && !minus))
	    {
            _sprite.spriteName = "DisabledButtonTemplate";
            _canClick = false;
	    }
        else
	    {
            _sprite.spriteName = "ButtonTemplate";
            _canClick = true;
	    }
	}

    public void ClickEvent()
    {
        // The flag set in the last Update decides whether the click counts, so a greyed-out button
        // does nothing.
        if (_canClick)
        {
            if(minus)
                GameManager.StarShip.shieldAmount -= 1;
            else
                GameManager.StarShip.shieldAmount += 1;

            // Save the value.
            ES2.Save<int>(GameManager.StarShip.shieldAmount, "shieldSlot".ToFile(GameManager.Gravy));  
        }
    }
}
