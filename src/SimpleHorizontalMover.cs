/*
 * Slides an object sideways at a steady speed, optionally holding still until OnTriggered is
 * called or until a renderer is seen. Start sets a fixed direction and finds a renderer; OnSpawned
 * resets state per spawn and resolves auto direction; Update moves the object once its wait
 * conditions are met.
 */
using UnityEngine;

// NOTE: this script does not detect when it is off screen
public class SimpleHorizontalMover : MonoBehaviour 
{
	public float speed = 150f;
	public DIR direction;
	public bool waitForTrigger;
	public bool resetPosition;
	public bool waitUntilVisible;
	public Renderer waitRenderer;
	
	private Vector3 startPos = Vector3.zero;
	private Vector3 dir = Vector3.right;
	private bool triggered;
	private bool isVis;
	
	void Start()
	{
		if (direction == DIR.left)
			dir = Vector3.left;
		
		if (waitUntilVisible && waitRenderer == null)
		{
			if (renderer == null)
			{
				enabled = false;
				return;
			}
			else
				waitRenderer = renderer;
		}
	}
	
	void OnSpawned()
	{
		// A zero position counts as unset, so the first spawn records the start and later spawns
		// reuse it.
		if (startPos == Vector3.zero)
			startPos = transform.localPosition;
		
		triggered = false;
		isVis = false;
		if (resetPosition)
			transform.localPosition = startPos;
		
		if(direction == DIR.auto)
		{
			// Objects on or left of the midpoint head right and the rest head left, so each
			// travels toward the middle.
			if(transform.position.x <= GameManager.ExactMidPoint)
				dir = Vector3.right;
			else
				dir = Vector3.left;
		}
	}
	
	public void OnTriggered()
	{
		if (!waitForTrigger)
			return;
		
		triggered = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (waitUntilVisible && !isVis && waitRenderer.isVisible)
			isVis = true;
		
		// && binds before ||, so it moves when neither wait is set, after a trigger, or once seen;
		// both flags stay latched until the next spawn.
		if(!waitForTrigger && !waitUntilVisible || triggered || (waitUntilVisible && isVis))
			transform.Translate(speed * dir * Time.deltaTime);
	}

	public enum DIR
	{
		auto,
		right,
		left
	}
}
