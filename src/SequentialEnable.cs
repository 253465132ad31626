/*
 * Shows the sprites in spriteList one at a time as a repeating flipbook: after delay seconds, each
 * sprite is enabled for visibleTime and the previous one is turned off. Each coroutine starts the
 * next one (Delay, Sequence, optionally FadeLastFrame, then Delay again), so the loop runs until
 * OnDisable hides every sprite and stops them all.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Cycles (simulating flipbook) through enabling the given sprite list.
/// </summary>
public class SequentialEnable : MonoBehaviour 
{
    public float delay = 1.0f;
    public float visibleTime = 0.25f;
    public UISprite[] spriteList;
    public bool pauseLastFrame = false;
    public float lastFrameAlphaOut = 0.5f;
    float startingAlpha;

    void Awake()
    {
        // An empty or missing list disables the component, since every later step indexes the last
        // sprite.
        if ( spriteList == null || spriteList.Length < 1) { enabled = false; return; }
        // The last sprite's alpha as set in the scene, restored after each fade.
        startingAlpha = spriteList[spriteList.Length - 1].alpha;
    }

    void OnEnable()
    {
        if (pauseLastFrame)
        {
            spriteList[spriteList.Length - 1].alpha = startingAlpha;
        }
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(delay);
        StartCoroutine(Sequence());
    }

    IEnumerator Sequence()
    {
        for (int i = 0; i < spriteList.Length; ++i)
        {
            // Turn off last sprite
            if (i > 0)
            {
                spriteList[i-1].enabled = false;
            }
            // Show new sprite
            spriteList[i].enabled = true;
            // With pauseLastFrame, the last frame gets no wait here; FadeLastFrame takes its
            // place.
            if (i != spriteList.Length - 1 || !pauseLastFrame)
            {
                yield return new WaitForSeconds(visibleTime);
            }
        }
        if (pauseLastFrame)
        {
            StartCoroutine(FadeLastFrame());
        }
        else
        {
            // Turn off the last one
            spriteList[spriteList.Length - 1].enabled = false;
            StartCoroutine(Delay());
        }
    }

    IEnumerator FadeLastFrame()
    {
        float elapsed = 0.0f;
        while (elapsed < lastFrameAlphaOut)
        {
            // With startingAlpha 1 and lastFrameAlphaOut 0.5, alpha is 0.5 after 0.25 seconds.
            spriteList[spriteList.Length - 1].alpha = Mathf.Lerp(startingAlpha, 0.0f, elapsed / lastFrameAlphaOut);
            elapsed += Time.deltaTime;
            yield return null;
        }
        spriteList[spriteList.Length - 1].enabled = false;
        spriteList[spriteList.Length - 1].alpha = startingAlpha;
        StartCoroutine(Delay());
    }

    void OnDisable()
    {
        foreach(UISprite sprite in spriteList)
        {
            sprite.enabled = false;
        }
        StopAllCoroutines();
    }
}
