/*
 * Turns every child tk2d sprite on or off together, using the list collected once in Awake.
 */
using UnityEngine;

public class Brakelight : MonoBehaviour {
	private tk2dBaseSprite[] _sprites;
	
	void Awake() {
		_sprites = GetComponentsInChildren<tk2dBaseSprite>();
	}

	public void Toggle(bool on) {
		for (int i = 0; i < _sprites.Length; ++i) {
			_sprites[i].enabled = on;
		}
	}
}
