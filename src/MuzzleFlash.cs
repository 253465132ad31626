/*
 * Shows a sprite-animation flash: Trigger makes the renderer visible and restarts the animator,
 * and the completion callback hides it again; Reset hides it and rewinds the animation.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour
{
    tk2dSpriteAnimator anim;

    void Start()
    {
        if (anim == null)
        {
            GetAnim();
        }
        renderer.enabled = false;
    }

    void Complete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        renderer.enabled = false;
    }

    public void Reset()
    {
        renderer.enabled = false;

        if (anim != null)
        {
            anim.StopAndResetFrame();
        }
    }

    public void Trigger()
    {
        renderer.enabled = true;

        if (anim == null)
        {
            GetAnim();
        }

        anim.StopAndResetFrame();
        anim.Play();
    }

    void GetAnim()
    {
        anim = GetComponent<tk2dSpriteAnimator>();
        // Hooking AnimationCompleted is what hides the flash once the clip ends.
        anim.AnimationCompleted = Complete;
    }
}
