using UnityEngine;

/// <summary>
/// Runs in the editor so Run can be used on scene objects without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class BatchHelper : MonoBehaviour 
{
	public void Run()
	{
		tk2dBaseSprite[] taggedObjects = GetComponentsInChildren<tk2dBaseSprite>();

		foreach (tk2dBaseSprite taggedObject in taggedObjects)
		{
			if (taggedObject.transform.parent != transform)
			{
				taggedObject.transform.parent = transform;
			}

			// The z is overwritten on each pass, so only the last sprite's order survives, scaled
			// by 0.01.
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, taggedObject.SortingOrder * 0.01f);

			// The order is cleared so depth comes from z alone.
			taggedObject.SortingOrder = 0;
		}
	}
}
