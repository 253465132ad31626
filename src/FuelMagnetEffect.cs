/*
 * Pulses this sprite's alpha back and forth between fadeValues.x and fadeValues.y while three side
 * animators loop, and tints the starship sprite on magnetAnim animation events. Every tint change
 * keeps the ship's current alpha, and disabling resets the tint to white.
 */
using UnityEngine;

public class FuelMagnetEffect : MonoBehaviour {
	public tk2dSpriteAnimator magnetAnim;
	public tk2dSpriteAnimator leftAnim;
	public tk2dSpriteAnimator rightAnim;
	public tk2dSpriteAnimator topAnim;
	public Color flashColor = Color.white;
	public int leftFrame;
	public int rightFrame;
	public int topFrame;
	public Vector2 fadeValues;
	public float fadeTime = 0.8f;
	bool up = true;
	tk2dBaseSprite _sprite;
	float elapsed;

	void Awake(){
		_sprite = GetComponent<tk2dBaseSprite>();
	}

	// Use this for initialization
	void Start () {
		// Frames of magnetAnim that raise events drive the ship tint through EventDelegate.
		magnetAnim.AnimationEventTriggered = EventDelegate;
		leftAnim.PlayFromFrame(leftFrame);
		rightAnim.PlayFromFrame(rightFrame);
		topAnim.PlayFromFrame(topFrame);
	}

	/// <summary>
	/// Clears any flash tint left on the ship when the effect turns off.
	/// </summary>
	void OnDisable(){
		GameManager.StarShip.ShipSprite.color = Color.white.WithAlpha (
			GameManager.StarShip.ShipSprite.color.a);
	}
	
	// Update is called once per frame
	void Update () {
		elapsed += Time.deltaTime;
		// Lerp clamps its t, so going past fadeTime holds the end value, and the snap also resets
		// RGB to white. With fadeValues (0.2, 1) and fadeTime 0.8, alpha is 0.6 at 0.4 s.
		if(up){
			_sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(fadeValues.x, fadeValues.y, 
				elapsed/fadeTime));
			if(elapsed >= fadeTime){
				_sprite.color = Color.white.WithAlpha (fadeValues.y);
				up = false;
				elapsed = 0.0f;
			}
		}else{
			_sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(fadeValues.y, fadeValues.x, 
				elapsed/fadeTime));
			if(elapsed >= fadeTime){
				_sprite.color = Color.white.WithAlpha (fadeValues.x);
				up = true;
				elapsed = 0.0f;
			}
		}


	}

	void EventDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int currentFrame) {
		tk2dSpriteAnimationFrame thisFrame = clip.GetFrame(currentFrame);
		
		if (thisFrame.triggerEvent)
		{
			// eventInt 0 restores white; any other value applies flashColor.
			if(thisFrame.eventInt == 0){
				GameManager.StarShip.ShipSprite.color = Color.white.WithAlpha(
					GameManager.StarShip.ShipSprite.color.a);
			}else{
				GameManager.StarShip.ShipSprite.color = flashColor.WithAlpha(GameManager.StarShip.ShipSprite.color.a);
			}
		}
	}
}
