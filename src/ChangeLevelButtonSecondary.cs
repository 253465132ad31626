using UnityEngine;

/// <summary>
/// Restores normal time before the level change, as a pause leaves it at 0; overriding OnClick is
/// the hook for changed click behaviour.
/// </summary>
public class ChangeLevelButtonSecondary : ChangeLevelButton {

    protected override void OnClick()
    {
        Time.timeScale = 1f;
        base.OnClick();
    }

}
