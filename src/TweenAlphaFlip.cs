/*
 * Ping-pongs a tk2d sprite's alpha between alphaTweenValues.x and .y, each leg taking
 * alphaTweenTime, e.g. values 0.2 and 1 over 0.2s give 0.6 after 0.1s of the rising leg. Frames
 * with trigger events flip the sprite horizontally.
 */
using UnityEngine;

public class TweenAlphaFlip : MonoBehaviour
{
	public float alphaTweenTime = 0.2f;
	public bool tweenAlpha = true;
	
	public Vector2 alphaTweenValues;
	
	private tk2dSpriteAnimator _animator;
	private tk2dBaseSprite _sprite;
	
	private float _elapsed;
	
	private bool _up = true;
	
	private Vector3 _scale = Vector3.one;
	
	void Awake ()
	{
		_animator = GetComponent<tk2dSpriteAnimator>();
		_sprite = GetComponent<tk2dBaseSprite>();
		
		if(_sprite == null) 
		{
			// Without a sprite, Update never runs, since it would have nothing to colour.
			enabled = false;
			return;
		}
		
		_scale = _sprite.scale;
		
		if(_animator != null)
		{
			_animator.AnimationEventTriggered = EventDelegate;
		}
	}
	
	void Update ()
	{
		if(tweenAlpha)
		{
			_elapsed += Time.deltaTime;
			
			if(_up)
			{
				_sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(alphaTweenValues.x, alphaTweenValues.y, (_elapsed / alphaTweenTime)));
				
				if(_elapsed >= alphaTweenTime)
				{
					// Snaps to the end value and resets the timer, so overshoot is dropped before
					// the direction flips.
					_sprite.color = _sprite.color.WithAlpha(alphaTweenValues.y);
					
					_elapsed = 0f;
					
					_up = false;
				}
				
			}
			else
			{
				_sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(alphaTweenValues.y, alphaTweenValues.x, (_elapsed / alphaTweenTime)));
				
				if(_elapsed >= alphaTweenTime)
				{
					_sprite.color = _sprite.color.WithAlpha(alphaTweenValues.x);
					
					_elapsed = 0f;
					
					_up = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Event delgate for animator.
	/// </summary>
	/// <param name="sprite"></param>
	/// <param name="clip"></param>
	/// <param name="currentFrame"></param>
	private void EventDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int currentFrame)
	{
		tk2dSpriteAnimationFrame frame = clip.GetFrame(currentFrame);
		
		if(frame.triggerEvent)
		{
			// Negating the stored x scale each time toggles the facing, so two triggered frames
			// restore it.
			_scale.x *= -1f;
			_sprite.scale = _scale;
		}
	}
}
