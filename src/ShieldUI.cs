/*
 * Displays a row of shield icons that switch off one by one. Enable picks the three-slot or
 * six-slot group by count and lights that many sprites. LoseShield switches the highest lit icon
 * to the off sprite, and the attached animation plays once none remain. Reset restores scales,
 * position and sprite names so the display can be used again.
 */
using UnityEngine;

public class ShieldUI : InterfaceElement 
{
	public Transform upToThree;
	public Transform fourToSix;

	public UISprite[] threeSprites;
	public UISprite[] sixSprites;

	public UISprite bgSprite;

	private bool _threeOrFewer;

	private Animation _anim;

	private int _maxEnabled = -1;

	public override void Start()
	{
		_anim = GetComponent<Animation>();

		foreach (UISprite sprite in threeSprites) { sprite.enabled = false; }
		foreach (UISprite sprite in sixSprites) { sprite.enabled = false; }

		base.Start();
	}

	public void Reset()
	{
		_anim.Stop();
		upToThree.localScale = Vector3.one;
		fourToSix.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;

		foreach (UISprite sprite in threeSprites) { sprite.spriteName = "shield_on"; sprite.enabled = false; }
		foreach (UISprite sprite in sixSprites) { sprite.spriteName = "shield_on"; sprite.enabled = false; }

		_maxEnabled = -1;
	}

	public void Enable(int numShields)
	{
		// Index of the highest lit icon: Enable(2) sets 1, so two LoseShield calls switch off
		// index 1, then 0, and leave -1.
		_maxEnabled = numShields - 1;

		if (numShields > 3)
		{
			_threeOrFewer = false;
			fourToSix.gameObject.SetActive(true);
			upToThree.gameObject.SetActive(false);
			for (int i = 0; i < numShields; i++) { sixSprites[i].enabled = true; }
		}
		else
		{
			_threeOrFewer = true;
			fourToSix.gameObject.SetActive(false);
			upToThree.gameObject.SetActive(true);
			for (int i = 0; i < numShields; i++) { threeSprites[i].enabled = true; }
		}

	}

	public void LoseShield()
	{
		if (_threeOrFewer) { threeSprites[_maxEnabled].spriteName = "shield_off"; }
		else { sixSprites[_maxEnabled].spriteName = "shield_off"; }
		_maxEnabled--;

		if(_maxEnabled < 0) { _anim.Play(); }
	}
}
