/*
 * Shows one of three fuel tank widgets by comparing the starship's starting fuel with the two
 * upgrade thresholds.
 */
using UnityEngine;
using System.Collections;

public class FuelBarHandler : InterfaceElement
{
  public UIWidget smallTankWidget;
  public UIWidget mediumTankWidget;
  public UIWidget largeTankWidget;

  public override void Start()
  {
    base.Start();
    StartCoroutine(DelayStart());
  }

  IEnumerator DelayStart()
  {
    yield return null;
    // The higher threshold is tested first, so fuel at or above secondFuelUpgrade shows only the
    // large tank; the check waits one frame after Start.
    if(GameManager.StarShip.startingFuel >= Singleton<GameManager>.Instance.secondFuelUpgrade)
    {
      smallTankWidget.gameObject.SetActive(false);
      mediumTankWidget.gameObject.SetActive(false);
      largeTankWidget.gameObject.SetActive(true);
    }
    else if(GameManager.StarShip.startingFuel >= Singleton<GameManager>.Instance.firstFuelUpgrade)
    {
      smallTankWidget.gameObject.SetActive(false);
      mediumTankWidget.gameObject.SetActive(true);
      largeTankWidget.gameObject.SetActive(false);
    }
    else
    {
      smallTankWidget.gameObject.SetActive(true);
      mediumTankWidget.gameObject.SetActive(false);
      largeTankWidget.gameObject.SetActive(false);
    }
  }

  void OnEnable()
  {
    // Re-running Start, base.Start included, picks the tank again each time the element is
    // enabled.
    Start();
  }
}
