/*
 * When the screen is not at the target aspect ratio, sets x to a fraction of the visible width and
 * keeps y and z.
 */
using UnityEngine;

public class XPositioner : MonoBehaviour 
{
	public float xPercentage;

	private void Start()
	{
		if (!GameManager.TargetAspectRatio) { transform.position = Reposition(transform.position); }
	}

	public Vector3 Reposition(Vector3 startPosition)
	{
		float newX;
		// Example: fraction 0.25, 10 units on screen and origin x -2 give 2.5 - 1.5 = 1 on the
		// left side.
		if (startPosition.x < GameManager.ExactMidPoint) { newX = (this.xPercentage * GameManager.UnitsOnScreen) + GameManager.RealBoundsOrigin.x * (1f - this.xPercentage); }
		else if (startPosition.x > GameManager.ExactMidPoint) { newX = (this.xPercentage * GameManager.UnitsOnScreen) - GameManager.RealBoundsOrigin.x * this.xPercentage; }
		else { newX = GameManager.ExactMidPoint; }
		return new Vector3(newX, transform.position.y, transform.position.z);
	}
}
