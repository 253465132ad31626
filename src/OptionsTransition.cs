/*
 * Plays a frame-by-frame sprite transition when its button is released, switching between a normal
 * screen and an options screen. On release, OnPress hides objectsToDisable, shows the background
 * when going forward and starts RunTransition. RunTransition steps through transitionSprites and
 * the matching transitionOptionsWidgets one at a time, then shows objectsToEnable. The static
 * running flag is shared by every instance, so input on all of them is blocked until the
 * transition ends.
 */
using UnityEngine;
using System.Collections;

public class OptionsTransition : MonoBehaviour {

    private static bool running = false;

    public GameObject[] objectsToDisable;
    public GameObject[] objectsToEnable;

    public GameObject transitionBG;
    
    public UISprite nut;
    public Color nutOverColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);    // what color the man will be when moused over
    public UISprite[] transitionSprites;
    /// <summary>
    /// Paired by index with transitionSprites, so it needs at least as many entries.
    /// </summary>
    public GameObject[] transitionOptionsWidgets;

    /// <summary>
    /// Seconds each transition frame stays on screen.
    /// </summary>
    public float speed = 0.03f;
    /// <summary>
    /// Forward plays the frames from last to first with the Pause sound. Backward plays them from
    /// first to last with the Unpause sound and hides the background at the end.
    /// </summary>
    public bool forward = true;

    void OnPress(bool isDown) {   // mouse over/mouse out functionality. changes the color of the sprite (man)
        if (running) {  // don't do anything if we're mid-transition
            return;
        }
        // A press only tints the nut, and only when going forward. The transition starts on
        // release.
        if (isDown && forward) {
            nut.color = nutOverColor;
        }
        else if (!isDown) {
            nut.color = Color.white;
            StartCoroutine(RunTransition());
            foreach (GameObject go in objectsToDisable) {
                go.SetActive(false);
            }

            if (forward) {
                transitionBG.SetActive(true);
            }
        }
    }

    IEnumerator RunTransition() {
        if (forward) {
            GameManager.PlaySound("Pause", null, true, 1f);
        } else {
            GameManager.PlaySound("Unpause", null, true, 1f);
        }
        running = true;
        // Each step shows frame i and hides frame i-1. With three sprites the frames shown are 0,
        // 1, 2, and then none once the last is hidden.
        if (!forward) {
            for (int i = 0; i < transitionSprites.Length; i++) {
                transitionSprites[i].enabled = true;
                transitionOptionsWidgets[i].SetActive(true);
                if (i > 0) {
                    transitionSprites[i - 1].enabled = false;
                    transitionOptionsWidgets[i - 1].SetActive(false);
                }
                yield return new WaitForSeconds(speed * 1.0f);
            }
            transitionSprites[transitionSprites.Length - 1].enabled = false;
            transitionOptionsWidgets[transitionSprites.Length - 1].SetActive(false);
            transitionBG.SetActive(false);
        }
        else {
            // With three sprites the frames shown are 2, 1, 0, and then frame 0 is hidden.
            for (int i = transitionSprites.Length - 1; i > -1; i--) {
                transitionSprites[i].enabled = true;
                transitionOptionsWidgets[i].SetActive(true);
                if (i < (transitionSprites.Length - 1)) {
                    transitionSprites[i + 1].enabled = false;
                    transitionOptionsWidgets[i + 1].SetActive(false);
                }
                yield return new WaitForSeconds(speed * 1.0f);
            }
            transitionSprites[0].enabled = false;
            transitionOptionsWidgets[0].SetActive(false);
        }
        foreach (GameObject go in objectsToEnable) {
            go.SetActive(true);
        }
        running = false;
    }
}
