/*
 * Waits a set number of frames, then plays or resets listed tweens, enables or disables listed
 * objects, and calls InitialStart on the game start handler if one is set. Awake starts the wait
 * when startOnLoad is set; otherwise Trigger starts it. Each call runs its own coroutine.
 */
using System.Collections;
using UnityEngine;

public class LevelPreLoadHandler : MonoBehaviour
{
    public UITweener[] tweensToPlayOnComplete;
    public UITweener[] tweensToStopOnComplete;
    public GameObject[] objectsToEnable;
    public GameObject[] objectsToDisable;
    public GameStartHandler gameStartHandler;
    /// <summary>
    /// Each yield in Delay waits one frame, so the default of 11 runs the actions after eleven
    /// frames. A value of 0 or less runs them immediately.
    /// </summary>
    public int numFramesToDelay = 11;
    public bool startOnLoad = true;

    public LevelPreLoadHandler()
    {
    }

    private void Awake()
    {
        if (startOnLoad)
        {
            StartCoroutine(Delay());
        }
    }

    private void Start()
    {
    }

    public void Trigger()
    {
        StartCoroutine(Delay());
    }

    private IEnumerator Delay()
    {
        int i = 0;
        while (i < numFramesToDelay)
        {
            yield return 0;
            ++i;
        }
        HandleTweens(tweensToPlayOnComplete, true);
        HandleTweens(tweensToStopOnComplete, false);
        HandleGameObjects(objectsToEnable, true);
        HandleGameObjects(objectsToDisable, false);
        if (gameStartHandler != null)
        {
            gameStartHandler.InitialStart();
        }
    }

    /// <summary>
    /// Null or empty groups are skipped. With play set, each tween moves forward; otherwise it is
    /// reset to its beginning.
    /// </summary>
    private void HandleTweens(UITweener[] group, bool play)
    {
        if (group != null && group.Length > 0)
        {
            foreach (UITweener tween in group)
            {
                if (play)
                {
                    tween.PlayForward();
                }
                else
                {
                    tween.ResetToBeginning();
                }
            }
        }
    }

    private void HandleGameObjects(GameObject[] group, bool enable)
    {
        if (group != null && group.Length > 0)
        {
            for (int i = 0; i < group.Length; i++)
            {
                if (enable)
                {
                    group[i].SetActive(true);
                }
                else
                {
                    group[i].SetActive(false);
                }
            }
        }
    }
}
