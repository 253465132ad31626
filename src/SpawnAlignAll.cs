/*
 * Editor menu actions that align every SpriteAligner under the object, or set every sprite under
 * it, itself included, to its own colour. Each action then shifts the object by 0.001 in x in
 * opposite directions, so running one and then the other leaves it where it was.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpawnAlignAll : MonoBehaviour {
	
	[ContextMenu("Align All")]
	public void AlignAll()
	{
		SpriteAligner[] alignChildren = GetComponentsInChildren<SpriteAligner>();
		
		if (alignChildren != null)
		{
			foreach (SpriteAligner child in alignChildren)
			{
				child.Align();
			}
			
			transform.position = new Vector3(transform.position.x + (float)0.001, transform.position.y, transform.position.z);
		}
	}
	
	[ContextMenu("Recolor All")]
	public void RecolorAll()
	{
		tk2dBaseSprite[] children = GetComponentsInChildren<tk2dBaseSprite>();
		tk2dBaseSprite parent = GetComponent<tk2dBaseSprite>();
		
		if (children != null && parent != null)
		{
			Color compareColor = parent.color;
			
			foreach (tk2dBaseSprite child in children)
			{
				child.color = compareColor;
			}
			
			transform.position = new Vector3(transform.position.x - (float)0.001, transform.position.y, transform.position.z);
		}
	}
}
