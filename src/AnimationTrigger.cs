/*
 * Starts one or more animations when the player's ship enters this trigger, and rewinds them all
 * when the object is spawned again.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour 
{
    public tk2dSpriteAnimator animator;
    public tk2dSpriteAnimator[] animators;
    public Animation oldSchoolAnimator;

    void OnTriggerEnter(Collider other)
    {
        // A match is the ship itself, or a direct child of the ship unless it is tagged
        // "UserWeapon" or named "PlayerCollisionTrigger".
        if (other.gameObject == GameManager.StarShipObject || (other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger"))
        {
            // When the array holds animators it takes priority and the single animator is ignored.
            if (animators != null && animators.Length > 0)
            {
                foreach (tk2dSpriteAnimator ta in animators)
                {
                    ta.Play();
                }
            }
            else if (animator != null)
            {
                animator.Play();
            }


            if (oldSchoolAnimator != null)
                oldSchoolAnimator.Play();
        }
    }

    void OnSpawned()
    {
        // This uses the same array-over-single priority as the trigger, so it resets exactly the
        // animators that will play next.
        if (animators != null && animators.Length > 0)
        {
            foreach (tk2dSpriteAnimator ta in animators)
            {
                ta.StopAndResetFrame();
            }
        }
        else if (animator != null)
        {
            animator.StopAndResetFrame();
        }

        if (oldSchoolAnimator != null)
            oldSchoolAnimator.Rewind();
    }
}
