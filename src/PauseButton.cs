/*
 * Pauses flight from a button click and resumes it when the component is enabled again. OnClick
 * remembers whether flight was in the normal or the delivery state, switches to the pause state,
 * frees unused assets, mutes three audio buses, stops time and camera shake, and keeps the screen
 * awake. OnEnable undoes these only while the state is still the pause state.
 */
using UnityEngine;

public class PauseButton : Button 
{
    bool isNormal = false;

   
    public override void OnClick()
    {        
        // Any other state leaves isNormal as it was (false at first), so resuming then goes to
        // flyingDelivery.
        if (GameManager.GameState == GameManager.GAMESTATES.flyingNormal)
        {
            isNormal = true;
        }
        else if (GameManager.GameState == GameManager.GAMESTATES.flyingDelivery)
        {
            isNormal = false;
        }
        GameManager.GameState = GameManager.GAMESTATES.flyingPause;
        Resources.UnloadUnusedAssets();
        GameManager.PlaySound("Pause", null, true, 1f);

        MasterAudio.SetBusVolumeByName("sfx", 0f);
        MasterAudio.SetBusVolumeByName("proj", 0f);
        MasterAudio.SetBusVolumeByName("destroy", 0f);

        Time.timeScale = 0f;
        GameManager.FollowCam.CancelShake();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

            base.OnClick();

    }

    void OnEnable()
    {
        if (GameManager.GameState == GameManager.GAMESTATES.flyingPause)
        {
            if (isNormal)
                GameManager.GameState = GameManager.GAMESTATES.flyingNormal;
            else
                GameManager.GameState = GameManager.GAMESTATES.flyingDelivery;

            if (Time.timeScale < 1f)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                Time.timeScale = 1f;
                GameManager.PlaySound("Unpause", null, true, 1f);

                MasterAudio.SetBusVolumeByName("sfx", 1f);
                MasterAudio.SetBusVolumeByName("proj", 1f);
                MasterAudio.SetBusVolumeByName("destroy", 1f);
            }
        }
        
    }
	
}
