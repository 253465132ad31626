using UnityEngine;

/// <summary>
/// Title over the launch pad on the first load (the GameStartPanel). The title comes in, the
/// liftoff button appears when the title is tapped away, and the panel fades out when the run
/// starts. Later loads hide this panel and use QuickLevelStartHandler instead.
/// </summary>
public class GameStartHandler : MonoBehaviour
{
    public GameObject[] titleObjects;
    public UITweener[] titleTweens;
    public GameObject liftoffButton;
    public TweenAlpha[] alphaTweens;

    private bool _skipped;

    /// <summary>
    /// Called by LevelPreLoadHandler once the scene has settled. With the title disabled the
    /// panel is hidden, and the launch pad is left as it is, liftoff button included; a title
    /// already skipped in the frames before is not brought back.
    /// </summary>
    public void InitialStart()
    {
        if (!gameObject.activeInHierarchy || _skipped)
            return;

        foreach (GameObject go in titleObjects)
        {
            go.SetActive(true);
        }
        foreach (UITweener t in titleTweens)
        {
            t.ResetToBeginning();
            t.PlayForward();
        }
        liftoffButton.SetActive(false);
    }

    /// <summary>
    /// Tap on the title: the title goes away and the liftoff button is shown.
    /// </summary>
    public void Skip()
    {
        _skipped = true;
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
