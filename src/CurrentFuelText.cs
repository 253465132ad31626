/*
 * Keeps a label showing the ship's current fuel as a whole number, checking it every frame. A rise
 * plays a flash animation and a color tween. A drop only rewrites the text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CurrentFuelText : InterfaceElement
{
	private UILabel thisLabel;
	public float delay;
	private bool started;
	private float savedFuel;
	private bool increaseAction = false;
	private Animation _anim;
	private TweenColor _colorTween;

	public override void Start()
	{
		thisLabel = GetComponent<UILabel>();
		_anim = GetComponent<Animation>();
		_colorTween = GetComponent<TweenColor>();
		if(gameObject.activeSelf)
		{
			Startup();
		}
		base.Start();
	}

	private void Update()
	{
		// OnDisable clears started, so the first frame after each enable rewrites the text and
		// takes a new baseline without flashing.
		if(!started)
		{
			started = true;
			UpdateText();
			savedFuel = GameManager.StarShip.CurrentFuel;
		}
		else
		{
			if(GameManager.StarShip.CurrentFuel < savedFuel)
			{
				UpdateText();
			}
			else if(GameManager.StarShip.CurrentFuel > savedFuel)
			{
				UpdateText(true);
			}
			savedFuel = GameManager.StarShip.CurrentFuel;
		}
		// When the flash animation has stopped, the color tween is rewound to its start.
		if(increaseAction && !_anim.isPlaying)
		{
			increaseAction = false;
			_colorTween.ResetToBeginning();
		}
	}

	private void OnEnable()
	{
		Startup();
	}

	private void OnDisable()
	{
		started = false;
	}

	private void Startup()
	{
	}

	private IEnumerator StaggeredUpdate()
	{
		while(gameObject.activeSelf)
		{
			yield return new WaitForSeconds(delay);
			if(!increaseAction)
			{
				UpdateText();
			}
		}
	}

	private void UpdateText(bool increase = false)
	{
		// Rounds to the nearest whole number, so 12.6 fuel shows as 13.
		int fuelInt = Mathf.RoundToInt(GameManager.StarShip.CurrentFuel);
		thisLabel.text = fuelInt.ToString();
		if(increase)
		{
			increaseAction = true;
			_anim.Rewind();
			_anim.Play("FLASHINCREASE");
			_colorTween.enabled = true;
			_colorTween.ResetToBeginning();
			_colorTween.PlayForward();
		}
	 }
}
