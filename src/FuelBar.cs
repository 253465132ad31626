/*
 * Fills a bar with the starship's remaining fuel as a fraction of its starting fuel while the
 * flight action runs, and refills it on the ground.
 */
using UnityEngine;

public class FuelBar : InterfaceElement
{
  public UISprite   bar;

  public override void Start()
  {
    bar.fillAmount = 1.0f;
  }
  
  void Update()
  {
    if(GameManager.GameState == GameManager.GAMESTATES.onGround)
    {
      if(bar.fillAmount < 1.0f)
      {
        bar.fillAmount = 1.0f;
      }
    }
    if(GameManager.StarShip.FlightActionActive)
    {
      bar.fillAmount = GameManager.StarShip.CurrentFuel / GameManager.StarShip.startingFuel;
    }
  }
}
