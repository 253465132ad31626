/*
 * Ping-pongs the color of every child tk2d sprite between colorA and colorB, with each leg taking
 * time seconds; if no sprites are found, the component disables itself.
 */
using UnityEngine;

public class ColorLerpSprites : MonoBehaviour {
	public float time = 1.0f;
	public Color colorA = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public Color colorB = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private float _elapsed = 0f;
	private bool _toB = true;
	
	private tk2dBaseSprite[] _sprites;
	private Color _color;
	
	void Start()
	{
		_sprites = GetComponentsInChildren<tk2dBaseSprite>();
		
		if (_sprites == null || _sprites.Length == 0) {
			enabled = false;
			return;
		}
	}
	
	void Update() {
		_elapsed += Time.deltaTime;	
		
		if (_toB) {
			_color = Color.Lerp(colorA, colorB, _elapsed / time);
		}
		else {
			_color = Color.Lerp (colorB, colorA, _elapsed / time);
		}
		
		for (int i = 0; i < _sprites.Length; ++i) {
			_sprites[i].color = _color;
		}
		
		// The direction flips on the frame where elapsed reaches time, and elapsed resets to zero,
		// so any overshoot is dropped; Lerp clamps t above 1.
		if (_elapsed >= time) {
			_toB = !_toB;
			_elapsed = 0f;
		}
	}
}
