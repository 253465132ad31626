/*
 * Shifts the draw order of every tk2d sprite, UIWidget and SpriteRenderer on this object and its
 * children by layersToAdd. Each run adds again, and a negative value lowers them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayerModifier : MonoBehaviour 
{
	public int layersToAdd;
	
	private tk2dBaseSprite[] _sprites;
	private UIWidget[] _widgets;
	private SpriteRenderer[] _unitySprites;
	
	[ContextMenu("Add Layers")]
	public void Adjust()
	{
		_sprites = GetComponentsInChildren<tk2dBaseSprite>();
		
		// GetComponentsInChildren returns an empty array when none are found, so the loop simply
		// does nothing.
		if(_sprites != null)
		{
			foreach(tk2dBaseSprite spr in _sprites)
			{
				spr.SortingOrder += layersToAdd;
			}
		}
		
		_widgets = GetComponentsInChildren<UIWidget>();
		
		if(_widgets != null)
		{
			foreach(UIWidget wid in _widgets)
			{
				wid.depth += layersToAdd;
			}
		}
		
		_unitySprites = GetComponentsInChildren<SpriteRenderer>();
		
		if(_unitySprites != null)
		{
			foreach(SpriteRenderer ren in _unitySprites)
			{
				ren.sortingOrder += layersToAdd;
			}			
		}
	}
}
