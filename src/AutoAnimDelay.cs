/*
 * Sets the sprite animator's initial delay on Awake, either to delay or to a random value between
 * delay and maxDelay.
 */
using UnityEngine;

public class AutoAnimDelay : MonoBehaviour 
{
    public bool randDelay;
    public float delay;
    public float maxDelay;

    private tk2dSpriteAnimator _animator;

    void Awake()
    {
        _animator = GetComponent<tk2dSpriteAnimator>();
        float value;

        if (randDelay)
        {
            value = Random.Range(delay, maxDelay);
        }
        else
        {
            value = delay;
        }
        _animator.initialDelay = value;
    }
}
