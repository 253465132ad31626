/*
 * Editor menu action that moves every tk2d sprite under this object directly beneath it, turns
 * each sprite's sorting order into its local z, then clears the order.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BatchHelper : MonoBehaviour 
{
	[ContextMenu("Layer Sprites By Depth")]
	public void Run()
	{
		tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();

		foreach (tk2dBaseSprite sprite in sprites)
		{
			// Reparenting comes first so the z set below is relative to this transform.
			if (sprite.transform.parent != transform)
			{
				sprite.transform.parent = transform;
			}

			// Each sprite's order becomes its own z, scaled by 0.01.
			Transform spriteTransform = sprite.transform;
			spriteTransform.localPosition = new Vector3(spriteTransform.localPosition.x, spriteTransform.localPosition.y, sprite.SortingOrder * 0.01f);

			// Clearing the order means a second run sets every sprite's z to 0.
			sprite.SortingOrder = 0;
		}
	}
}
