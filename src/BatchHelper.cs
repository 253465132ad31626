using UnityEngine;

/// <summary>
/// Runs in the editor so Run can be used on scene objects without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class BatchHelper : MonoBehaviour 
{
	[ContextMenu("Layer Sprites By Depth")]
	public void Run()
	{
		tk2dBaseSprite[] taggedObjects = GetComponentsInChildren<tk2dBaseSprite>();

		foreach (tk2dBaseSprite taggedObject in taggedObjects)
		{
			if (taggedObject.transform.parent != transform)
			{
				taggedObject.transform.parent = transform;
			}

			// Each sprite's order becomes its own z, scaled by 0.01.
			Transform spriteTransform = taggedObject.transform;
			spriteTransform.localPosition = new Vector3(spriteTransform.localPosition.x, spriteTransform.localPosition.y, taggedObject.SortingOrder * 0.01f);

			// The order is cleared so depth comes from z alone.
			taggedObject.SortingOrder = 0;
		}
	}
}
