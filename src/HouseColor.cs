/*
 * Editor helper that tints a house's child sprites by their object names and picks the wall
 * texture by house type. Execute colors walls, roof, door, foundation and stairs, then nudges the
 * object 0.001 units, alternating direction on each call. With directEditMode set, Update runs
 * Execute every frame, in the editor as well; Start clears the flag. FixRoof, run from the context
 * menu, snaps roof tiles near the left and right edges to fixed local x positions.
 */
using UnityEngine;

// This is a helper class to change the color of the homes in Game1 easily.
[ExecuteInEditMode]
public class HouseColor : MonoBehaviour {
	public Color houseColor = new Color(1,1,1,1);
	public Color roofColor = new Color(1,1,1,1);
	public Color doorColor = new Color(1,1,1,1);
	public bool doorSameRoof = true;
	public bool recolorFoundation = false;
	public Color foundationColor = new Color(1,1,1,1);
	public bool stairsToFoundation = false;
	
	public enum HouseType {
		brick,
		siding
	}
	public HouseType houseType;
	public bool directEditMode = false;
	
	/// <summary>
	/// Direction of the next nudge in Execute; it flips on each call, so the object moves back and
	/// forth and does not drift.
	/// </summary>
	bool wasPlus = false;
	
	// Use this for initialization
	void Start () {
		// Clears direct edit mode whenever Start runs, so Execute stops repeating every frame.
		if(directEditMode)
			directEditMode = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(directEditMode) {
			Execute();
		}
	}
	
	public void Execute() {
		tk2dBaseSprite [] sprites = GetComponentsInChildren<tk2dBaseSprite>();
		foreach(tk2dBaseSprite s in sprites) {
			// Main and side wall tiles get houseColor; only the main tile has its sprite swapped
			// by house type.
			if(s.gameObject.name == "HouseTileMain" || s.gameObject.name == "HouseTileSide") {
				s.color = houseColor;
				if(s.gameObject.name == "HouseTileMain") {
					if(houseType == HouseType.brick)
						s.SetSprite("House_SidingBrick_Greyscale");
					else if(houseType == HouseType.siding)
						s.SetSprite("House_SidingHorz_Greyscale");
				}
			}
			else if(s.gameObject.name == "RoofBack" || s.gameObject.name == "RoofTile" || s.gameObject.name == "RoofFront") {
				s.color = roofColor;
			}
			else if(s.gameObject.name == "Door") {
				// The door follows roofColor when doorSameRoof is set, and doorColor otherwise.
				if(doorSameRoof)
					s.color = roofColor;
				else
					s.color = doorColor;
			}
			else if(s.gameObject.name == "Foundation") {
				if(recolorFoundation)
					s.color = foundationColor;
			}
			else if(s.gameObject.name == "StairsMain" || s.gameObject.name == "StairsSide") {
				// Stairs take the foundation color only when both recolorFoundation and
				// stairsToFoundation are set; otherwise they keep their color.
				if(recolorFoundation && stairsToFoundation)
					s.color = foundationColor;
			}
		}
		
		// Shifts x by +0.001 or -0.001 in turn, so two calls bring the object back to where it
		// started.
		if(wasPlus)
		{
			transform.position = new Vector3(transform.position.x+0.001f, transform.position.y, transform.position.z);
			wasPlus = false;
		}
		else
		{
			transform.position = new Vector3(transform.position.x-0.001f, transform.position.y, transform.position.z);
			wasPlus = true;
		}
	}
	
	[ContextMenu("Fix Roof Tiles")]
	public void FixRoof() {
		// Find all of the roof's tiles, then make sure the right edges are 2 pixels over the boundry instead of 1.
		tk2dBaseSprite [] sprites = GetComponentsInChildren<tk2dBaseSprite>();
		// Tiles at local x between -23.1 and -22.9 move to -22.7, and those between 155.1 and
		// 155.2 move to 154.7; every other tile stays put.
		foreach(tk2dBaseSprite s in sprites) {
			if(s.gameObject.name == "RoofTile") {

				// Fix left edge.
				if(s.transform.localPosition.x < -22.9f && s.transform.localPosition.x > -23.1f)
					s.transform.localPosition = new Vector3(-22.7f, s.transform.localPosition.y, s.transform.localPosition.z);

				// Fix right edge
				if(s.transform.localPosition.x > 155.1f && s.transform.localPosition.x < 155.2f)
					s.transform.localPosition = new Vector3(154.7f, s.transform.localPosition.y, s.transform.localPosition.z);
            }
		}
	}
}
