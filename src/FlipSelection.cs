using UnityEngine;

// This is a helper class to flip 2D flat selection quads for UI objects.
// Mostly useful in characer select screens.
[ExecuteInEditMode]
public class FlipSelection : MonoBehaviour {
	/// <summary>
	/// Mirrors this object across the screen's horizontal centre and toggles FlipX on every child
	/// sprite, so calling it twice restores the original.
	/// </summary>
	[ContextMenu("Flip")]
	public void Flip() {
		// Needs an object named "tk2dCamera" in the scene.
		float screenWidth = GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>().ScreenExtents.width;
		transform.position = new Vector3(screenWidth-transform.position.x, transform.position.y, transform.position.z);
		
		tk2dBaseSprite [] sprites = GetComponentsInChildren<tk2dBaseSprite>();
		if(sprites != null) {
			foreach(tk2dBaseSprite s in sprites) {
			
				// Flip
				if(s.FlipX)
					s.FlipX = false;
				else
					s.FlipX = true;

				// fix texture rotation
				if(s.transform.eulerAngles.z == 90 || s.transform.eulerAngles.z == 270)
				{
					if(s.FlipY)
						s.FlipY = false;
					else
						s.FlipY = true;
				}
				
			}
		}
	}
}
