/*
 * Hides its sprite after the first frame's updates, then disables itself so LateUpdate stops
 * running.
 */
using UnityEngine;

public class SpriteDisableStart : MonoBehaviour 
{
	private UISprite _sprite;
	private bool _disabled;

	private void Awake()
	{
		_sprite = GetComponent<UISprite>();
	}

	private void LateUpdate()
	{
		if (!_disabled) 
		{ 
			_sprite.enabled = false; 
			enabled = false; 
		}
	}
}
