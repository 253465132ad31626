/*
 * Moves this object onto an edge or corner of baseSprite's rectangle, taking that rectangle as its
 * dimensions centred on the base position, and keeps this object's own z. Align runs only when
 * other code calls it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteAligner : MonoBehaviour {

	public tk2dTiledSprite baseSprite;
	
	public enum ALIGNTYPE {upperLeft, upperMid, upperRight, middleLeft, middleRight, lowerLeft, lowerMid, lowerRight};
	public ALIGNTYPE alignType;
	
	public float sideOffset = 1f;
	public float cornerXOffset = 0.5f;
	public float cornerYOffset = 0.5f;
	
	public void Align()
	{
		Vector3 basePos = baseSprite.transform.position;
		Vector3 alignPos = Vector3.zero;
		
		float zPos = this.transform.position.z;
		
		// May be null, in which case only the position changes.
		tk2dTiledSprite tiler = this.GetComponent<tk2dTiledSprite>();
		
		switch(alignType)
		{
			case ALIGNTYPE.upperLeft:
			// Example: a base at (0, 0) with dimensions (10, 6) and corner offsets of 0.5 gives
			// (-4.5, 2.5).
			alignPos = new Vector3(basePos.x - (baseSprite.dimensions.x / 2f) + cornerXOffset, basePos.y + (baseSprite.dimensions.y / 2f) - cornerYOffset, zPos);
			break;
			case ALIGNTYPE.upperMid:
			// Edge alignments stretch this object's tiled sprite to the base's full length along
			// that edge; corners leave its size alone.
			if(tiler != null)
			{
				tiler.dimensions = new Vector2(baseSprite.dimensions.x, tiler.dimensions.y);
			}
			// sideOffset pulls the point inward from the edge: with a height of 6 and an offset of
			// 1, y ends at base y + 2.
			alignPos = new Vector3(basePos.x, basePos.y + (baseSprite.dimensions.y / 2f) - sideOffset, zPos);
			break;
			case ALIGNTYPE.upperRight:
			alignPos = new Vector3(basePos.x + (baseSprite.dimensions.x / 2f) - cornerXOffset, basePos.y + (baseSprite.dimensions.y / 2f) - cornerYOffset, zPos);
			break;
			case ALIGNTYPE.middleLeft:
			if(tiler != null)
			{
				tiler.dimensions = new Vector2(tiler.dimensions.x, baseSprite.dimensions.y);
			}
			alignPos = new Vector3(basePos.x - (baseSprite.dimensions.x / 2f) + sideOffset, basePos.y, zPos);
			break;
			case ALIGNTYPE.middleRight:
			if(tiler != null)
			{
				tiler.dimensions = new Vector2(tiler.dimensions.x, baseSprite.dimensions.y);
			}
			alignPos = new Vector3(basePos.x + (baseSprite.dimensions.x / 2f) - sideOffset, basePos.y, zPos);
			break;
			case ALIGNTYPE.lowerLeft:
			alignPos = new Vector3(basePos.x - (baseSprite.dimensions.x / 2f) + cornerXOffset, basePos.y - (baseSprite.dimensions.y / 2f) + cornerYOffset, zPos);
			break;
			case ALIGNTYPE.lowerMid:
			if(tiler != null)
			{
				tiler.dimensions = new Vector2(baseSprite.dimensions.x, tiler.dimensions.y);
			}
			alignPos = new Vector3(basePos.x, basePos.y - (baseSprite.dimensions.y / 2f) + sideOffset, zPos);
			break;
			case ALIGNTYPE.lowerRight:
			alignPos = new Vector3(basePos.x + (baseSprite.dimensions.x / 2f) - cornerXOffset, basePos.y - (baseSprite.dimensions.y / 2f) + cornerYOffset, zPos);
			break;
		}
		
		this.transform.position = alignPos;
	}
}
