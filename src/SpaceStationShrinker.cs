/*
 * Editor menu action that darkens every child sprite, pushes it back in sorting order and scales
 * the object down; runs compound, so two runs at 0.8 leave the colour at 0.64 and the scale at
 * 0.7225.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpaceStationShrinker : MonoBehaviour {

	public float fadeAmount = .8f;
	public int reverseOrder = 5;
	public float newScale = .85f;
	
	[ContextMenu("Shrink And Darken")]
	public void Run()
	{
		tk2dBaseSprite[] children = GetComponentsInChildren<tk2dBaseSprite>();
		
		if (children != null)
		{
			foreach (tk2dBaseSprite child in children)
			{
				child.color = new Color(child.color.r * fadeAmount, child.color.g * fadeAmount, child.color.b * fadeAmount, child.color.a);
				child.SortingOrder -= reverseOrder;
			}
		}
		
		transform.localScale = new Vector3(transform.localScale.x * newScale, transform.localScale.y * newScale, 1.0f);
	}
}
