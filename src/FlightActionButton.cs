/*
 * Sends press and release to the starship's flight action, or to the cannon during a flying
 * delivery unless the tutorial blocks deliveries.
 */
using UnityEngine;

public class FlightActionButton : Button
{
  public override void OnClick()
  {
  }

  private void OnPress(bool isDown)
  {
    if(GameManager.GameState != GameManager.GAMESTATES.flyingDelivery)
      GameManager.StarShip.FlightActionActivate(isDown);
    else if(!GameManager.TutorialManagerRef.PreventDeliveries)
      GameManager.Cannon.DeliveryActivate(isDown);
  }
}
