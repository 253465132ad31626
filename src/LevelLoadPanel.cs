using UnityEngine;
using System.Collections;

/// <summary>
/// Scene-change cover: GameManager.LoadLevel hands the load here, the cover fades in over the
/// scene, then GameManager.FinalLoad does the actual load.
/// </summary>
public class LevelLoadPanel : MonoBehaviour
{
    public UIWidget cover;
    public float fadeTime = 0.25f;

    private bool _running;

    void Awake()
    {
        // The scene starts uncovered.
        cover.alpha = 0f;
    }

    public void RunIn(int levelId)
    {
        // A second load asked for while the fade runs is dropped, so a level loads once.
        if (_running)
            return;

        _running = true;
        StartCoroutine(FadeIn(levelId));
    }

    /// <summary>
    /// Counts real seconds, because loads also start from the pause menu, where timeScale is 0.
    /// </summary>
    IEnumerator FadeIn(int levelId)
    {
        cover.enabled = true;
        float start = Time.realtimeSinceStartup;
        float elapsed = 0f;
        while (elapsed < fadeTime)
        {
            cover.alpha = elapsed / fadeTime;
            yield return null;
            elapsed = Time.realtimeSinceStartup - start;
        }
        cover.alpha = 1f;
        GameManager.FinalLoad(levelId);
    }
}
