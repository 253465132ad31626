/*
 * Loops a pulse animation on a tk2d sprite. On spawn it shows the outline sprite at scale 1.5,
 * then a coroutine steps through ten states every 0.1s, so one loop takes one second. Each state
 * sets scale and alpha, and the sprite swaps to a half-transparent solid version and back to the
 * outline. Despawning stops the coroutine.
 */
using UnityEngine;
using System.Collections;

public class DeliveryBubble : MonoBehaviour {

	private const float _rate = 0.1f;
	private tk2dBaseSprite _sprite;
	
	void Awake () {
		_sprite = GetComponent<tk2dBaseSprite>();
	}
	
	void Start () {
		// When Time.time is still zero, Start runs the spawn setup itself. Otherwise the setup
		// waits for an OnSpawned message.
		if (Time.time == 0) {
			OnSpawned();
		}
	}
	
	void OnSpawned () {
		_sprite.spriteId = _sprite.GetSpriteIdByName("DeliveryBubble_Outline");
		_sprite.color = Color.white;
		_sprite.scale = new Vector3(1.5f, 1.5f, 1);
		
		StartCoroutine(SteppedUpdate());
	}
	
	void OnDespawned () {
		StopAllCoroutines();
	}

	IEnumerator SteppedUpdate () {
		Vector3 _scale = new Vector3(1.5f, 1.5f, 1);
		int frameNum = 0;
		while (true) {
			yield return new WaitForSeconds( _rate );
			
			// The counter is incremented before the switch, so the first step after spawn is state
			// 1, and state 0 appears only after wrapping from 9.
			frameNum ++;
			if (frameNum > 9)
				frameNum = 0;
			
			switch (frameNum) {
				case 0:
					_scale.x = _scale.y = 1.5f;
					break;
					
				case 1:
					_scale.x = _scale.y = 1.3f;
					break;
					
				case 2:
					_scale.x = _scale.y = 1.1f;
					break;
					
				case 3:
					_sprite.spriteId = _sprite.GetSpriteIdByName("DeliveryBubble_Solid");
					_sprite.color = Color.white.WithAlpha(0.5f);
					_scale.x = _scale.y = 1.5f;
					break;
					
				case 4:
					_sprite.color = Color.white.WithAlpha(0.75f);
					_scale.x = _scale.y = 1.35f;
					break;
					
				case 5:
					_sprite.color = Color.white;
					_scale.x = _scale.y = 1.3f;
					break;
					
				case 6:
					_sprite.color = Color.white.WithAlpha(0.75f);
					_scale.x = _scale.y = 1.35f;
					break;
					
				case 7:
					_sprite.color = Color.white.WithAlpha(0.5f);
					_scale.x = _scale.y = 1.4f;
					break;
					
				case 8:
					_sprite.spriteId = _sprite.GetSpriteIdByName("DeliveryBubble_Outline");
					// Vector3.one also sets z, which the other states leave at 1.
					_scale = Vector3.one;
					_sprite.color = Color.white;
					break;
					
				case 9:
					_scale.x = _scale.y = 1.25f;
					break;
			}
			
			_sprite.scale = _scale;
		}
	}
}
