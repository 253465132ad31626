/*
 * Reveals main-menu elements according to how many times this object has been enabled: the first
 * enable changes nothing, the second switches the container on, and each later one shows the back
 * button and fades the buttons in.
 */
using UnityEngine;

public class MainMenuVisibilityHack : MonoBehaviour
{
    public GameObject mainContainer;
    public GameObject backButtonObject;
    public TweenAlpha backButtonAlpha;
    public TweenAlpha[] mainButtonsAlpha;

    public bool mainScene;

    bool _firstDone;
    bool _secondDone;

    void OnEnable()
    {
        if (!_firstDone)
        {
            _firstDone = true;
        }
        else if (!_secondDone)
        {
            // The buttons fade in on this second enable only when mainScene is set; every enable
            // after this one fades them in regardless.
            mainContainer.SetActive(true);
            _secondDone = true;

            if (mainScene)
            {
                backButtonObject.SetActive(true);
                backButtonAlpha.PlayForward();

                foreach (TweenAlpha ta in mainButtonsAlpha)
                {
                    ta.PlayForward();
                }
            }
        }
        else
        {
            backButtonObject.SetActive(true);
            backButtonAlpha.PlayForward();

            foreach (TweenAlpha ta in mainButtonsAlpha)
            {
                ta.PlayForward();
            }
        }
    }
}
