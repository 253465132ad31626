using UnityEngine;

/// <summary>
/// Adds nothing yet; overriding OnClick is the hook for changed click behaviour.
/// </summary>
public class ChangeLevelButtonSecondary : ChangeLevelButton {

    protected override void OnClick()
    {
        base.OnClick();
    }

}
