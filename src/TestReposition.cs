/*
 * On Start, remaps this object's x into screen space: subtract 6.854187, divide by 625.4997, scale
 * by UnitsOnScreen and add RealBoundsOrigin.x.
 */
using UnityEngine;

public class TestReposition : MonoBehaviour 
{
	public TestReposition()
	{
	}

	private void Start () 
	{
		AdjustPosition ();
	}

	private void Update ()
	{
	}

	private void AdjustPosition()
	{
		float actual = transform.position.x;
		
		// E.g. x = 6.854187 lands on RealBoundsOrigin.x, and x = 632.3539 lands one screen width
		// further.
		float guideScreenAdjusted = (actual - 6.854187f)/(625.4997f);
		
		float newPos = guideScreenAdjusted*GameManager.UnitsOnScreen + GameManager.RealBoundsOrigin.x;
		
		gameObject.transform.position = new Vector3(newPos, transform.position.y, transform.position.z);
	}
}
