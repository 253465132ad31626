using UnityEngine;

/// <summary>
/// Title over the launch pad on the first load (the GameStartPanel). The title comes in, the
/// liftoff button appears when the title is tapped away, and the panel fades out when the run
/// starts. Later loads hide this panel and use QuickLevelStartHandler instead.
/// </summary>
public class GameStartHandler : MonoBehaviour
{
    public GameObject[] titleObjects;
    public GameObject liftoffButton;
    public TweenAlpha[] alphaTweens;

    /// <summary>
    /// Called by LevelPreLoadHandler once the scene has settled. With the title disabled the
    /// panel is hidden, and the launch pad is left as it is, liftoff button included.
    /// </summary>
    public void InitialStart()
    {
        if (!gameObject.activeInHierarchy)
            return;

        foreach (GameObject go in titleObjects)
        {
            go.SetActive(true);
        }
        liftoffButton.SetActive(false);
    }

    /// <summary>
    /// Tap on the title: the title goes away and the liftoff button is shown.
    /// </summary>
    public void Skip()
    {
        foreach (GameObject go in titleObjects)
        {
            go.SetActive(false);
        }
        liftoffButton.SetActive(true);
    }

    /// <summary>
    /// Only the panel's UI: the ship's liftoff is started by LiftoffButton right after this.
    /// </summary>
    public void StartRun()
    {
        foreach (TweenAlpha t in alphaTweens)
        {
            t.PlayForward();
        }
    }
}
