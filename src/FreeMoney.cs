/*
 * Debug button that shows its hover sprite while pressed, and on click grants 1000 money and plays
 * a sound.
 */
using UnityEngine;

public class FreeMoney : MonoBehaviour {
	public UISprite sprite;
	public UISprite hoverSprite;


	void OnPress(bool isDown)
	{
		sprite.enabled = !isDown;
		hoverSprite.enabled = isDown;
	}
	
	void OnClick()
	{
		GameManager.GainMoney(1000, false);
		GameManager.PlaySound("SpendMoney", null, true, 1.0f);
	}
}
