/*
 * Drives a pooled ambient vehicle straight across the screen and despawns it once it is well past
 * the bounds. OnSpawned picks the direction from the half of the screen it appears in, flips the
 * sprites to face that way and starts SideCheck. Update moves it at speed each frame. Awake
 * records the root and child sprites and their sorting orders, so OnDespawned can undo changes
 * made while the vehicle was spawned.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class GroundVehicle : MonoBehaviour 
{
	public float speed = 50F;
	public bool defaultIsRight = true;
	public float spriteWidth = -1F;
	public bool ignoreFlipping = false;
	
	private bool movingRight = false;
	private bool facingRight = false;
	
	private tk2dBaseSprite _sprite;
	private int _spriteLayer;
	
	private tk2dBaseSprite[] _childSprites;
	private int[] _childSpriteLayers;
	
	private void Awake()
	{
		_sprite = GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite[] allSprites = GetComponentsInChildren<tk2dBaseSprite>();
		if(allSprites != null)
		{
			if(_sprite != null)
			{
				_spriteLayer = _sprite.SortingOrder;
				// The array is one shorter because GetComponentsInChildren also returns the root's
				// own sprite.
				_childSprites = new tk2dBaseSprite[allSprites.Length -1];
				int count = 0;
				foreach(tk2dBaseSprite sprite in allSprites)
				{
					if(sprite != _sprite)
					{
						_childSprites[count] = sprite;
						count ++;
					}
				}
				
				if(spriteWidth <= 0F)
				{
					// A non-positive spriteWidth is replaced by the root sprite's bounds width.
					// SideCheck uses twice this width as the off-screen margin.
					spriteWidth = _sprite.GetBounds().size.x;
				}
			}
			else
			{
				// Without a root sprite, every sprite found is treated as a child.
				_childSprites = allSprites;
			}
			
			_childSpriteLayers = new int[_childSprites.Length];
			for(int i = 0; i < _childSprites.Length; i++)
			{
				_childSpriteLayers[i] = _childSprites[i].SortingOrder;
			}
		}
		
		if(defaultIsRight)
		{
			facingRight = true;
		}
		else
		{
			facingRight = false;
		}
	}
	
	private void OnSpawned()
	{
		// A vehicle spawned left of the midpoint drives right, across the screen.
		if(transform.position.x < GameManager.ExactMidPoint)
		{
			movingRight = true;
			if(!facingRight)
			{
				FlipReal();
			}
		}
		else
		{
			movingRight = false;
			if(facingRight)
			{
				FlipReal();
			}
		}
		
		StartCoroutine(SideCheck(movingRight));
	}
	
	private void Update ()
	{
		Vector3 dir = Vector3.zero;
		
		if(movingRight)
		{
			dir = Vector3.right;
		}
		else
		{
			dir = Vector3.left;
		}
		
		transform.Translate(dir * speed * Time.deltaTime);
	}
	
	IEnumerator SideCheck(bool right)
	{
		while(true)
		{
			// Bounds are checked about once every six frames: five yields, the check, then one
			// more yield.
			for(int i = 0; i < 5; i++)
			{
				yield return null;
			}
			
			// Example: moving right with RealBoundsTopRight.x 500 and spriteWidth 40, the vehicle
			// is despawned once its x passes 580.
			if((right && transform.position.x > GameManager.RealBoundsTopRight.x + (spriteWidth * 2F))
				|| (!right && transform.position.x < GameManager.RealBoundsOrigin.x - (spriteWidth * 2F)))
			{
				PoolManager.Pools["Ambient"].Despawn(transform);
			}
			
			yield return null;
		}
	}
	
	private void OnDespawned()
	{
		//reset the sorting orders
		if(_sprite != null)
		{
			_sprite.SortingOrder = _spriteLayer;
		}
		
		if(_childSprites != null)
		{
			for(int i = 0; i < _childSprites.Length; i++)
			{
				_childSprites[i].SortingOrder = _childSpriteLayers[i];
			}
		}
		
		StopAllCoroutines();
	}
	
	private void FlipReal()
	{
		// With ignoreFlipping, facingRight is never toggled, so OnSpawned asks for a flip on every
		// spawn in that direction and nothing happens.
		if(ignoreFlipping)
		{
			return;
		}
		
		if(_sprite != null)
		{
			if(!_sprite.FlipX)
			{
				_sprite.FlipX = true;
			}
			else
			{
				_sprite.FlipX = false;
			}
		}
		
		if(_childSprites != null)
		{
			foreach(tk2dBaseSprite child in _childSprites)
			{
				if(!child.FlipX)
				{
					child.FlipX = true;
				}
				else
				{
					child.FlipX = false;
				}
				
				// Children turned a quarter turn also toggle FlipY. For a sprite rotated 90 or 270
				// degrees, a horizontal mirror is a flip along its own y axis.
				if(child.transform.rotation.eulerAngles.z == 90F || child.transform.rotation.eulerAngles.z == 270F)
				{
					if(!child.FlipY)
					{
						child.FlipY = true;
					}
					else
					{
						child.FlipY = false;
					}
				}
					
				// Mirroring each child's local x around the root keeps the assembled vehicle in
				// shape after the flip.
				child.transform.localPosition = new Vector3(child.transform.localPosition.x * -1F, child.transform.localPosition.y, child.transform.localPosition.z);
			}
		}
		if(facingRight)
		{
			facingRight = false;
		}
		else
		{
			facingRight = true;
		}
	}
}
