/*
 * Editor helper that, from the context menu, sets every child sprite to newColor and then nudges
 * the object 0.001 units to the right. Each run moves it another 0.001, and with no sprites
 * nothing changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class QuickRecolor : MonoBehaviour {
	public Color newColor = new Color(1,1,1,1);
	
	[ContextMenu("Recolor Sprites")]
	public void Activate() {
		tk2dBaseSprite [] sprites = GetComponentsInChildren<tk2dBaseSprite>();
		if(sprites != null && sprites.Length > 0) {
			foreach(tk2dBaseSprite s in sprites) 
				s.color = newColor;
			
			transform.position = new Vector3(transform.position.x+0.001f, transform.position.y, transform.position.z);
		}
	}
}
