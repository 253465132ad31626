/// <summary>
/// On click, enables every panel in panelsToEnable and disables every panel in panelsToDisable;
/// both arrays must be non-null. It then starts the run through GameManager.QuickStartRef if that
/// object is active, otherwise through gameStartHandlerRef if that one is. Finally it calls
/// StarShip.Liftoff and the base Button click.
/// </summary>
public class LiftoffButton : Button
{
    public UIPanel[] panelsToEnable;
    public UIPanel[] panelsToDisable;
    public GameStartHandler gameStartHandlerRef;

    public LiftoffButton()
    {
    }

    public override void OnClick()
    {
        if (panelsToEnable.Length > 0)
        {
            foreach (UIPanel panel in panelsToEnable)
            {
                panel.gameObject.SetActive(true);
            }
        }
        if (panelsToDisable.Length > 0)
        {
            foreach (UIPanel panel in panelsToDisable)
            {
                panel.gameObject.SetActive(false);
            }
        }
        if (GameManager.QuickStartRef.gameObject.activeSelf)
        {
            GameManager.QuickStartRef.StartRun();
        }
        else
        {
            if (gameStartHandlerRef.gameObject.activeSelf)
            {
                gameStartHandlerRef.StartRun();
            }
        }
        GameManager.StarShip.Liftoff();
        base.OnClick();
    }
}
