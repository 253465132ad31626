/*
 * Rebuilds a debug label every frame, listing which hit and immunity flags are set on the starship
 * and in the game state.
 */
using UnityEngine;

public class ImmunityCheck : MonoBehaviour {
	public UILabel label;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		label.text = string.Empty;

		if(GameManager.StarShip.HitThisFrame)
			label.text += "HitThisFrame ";
		if(GameManager.StarShip.FrameImmune)
			label.text += "FrameImmune ";
		if(GameManager.StarShip.FlightActionActive && GameManager.StarShip.ActiveFlightAction.damageImmune)
			label.text += "FlightActionImmune ";
		if(GameManager.GameState == GameManager.GAMESTATES.flyingDelivery)
			label.text += "FlightDeliveryState ";
		if(GameManager.StarShip.ShieldImmune)
			label.text += "ShieldImmune ";
		if(GameManager.StarShip.ExecutingBarrelRoll)
			label.text += "BarrelRoll ";
		// This assigns rather than appends, so in the game over state only GameOverState is shown.
		if(GameManager.GameState == GameManager.GAMESTATES.gameOver)
			label.text = "GameOverState ";
	}
}
