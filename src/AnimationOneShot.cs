/*
 * Plays a tk2d sprite animation once and then returns the object to its pool by name. If poolName
 * is empty, it hides the sprite instead. Awake caches the animator, the sprite, the starting color
 * and the scale. OnSpawned restores the color, restarts the clip and hooks the completion and
 * frame-event callbacks. CompleteDelegate ends the cycle, and OnDespawned puts back the saved
 * scale.
 */
using UnityEngine;

public class AnimationOneShot : MonoBehaviour 
{
    public string poolName = "Particles";
    public Transform follower;
    public bool randomRotation;
    public bool maintainTrajectory;
    /// <summary>
    /// This is set from code, not the inspector. AsteroidObstacle.BlowUp copies the asteroid's
    /// speed into it so the explosion keeps drifting.
    /// </summary>
    [HideInInspector]
    public float trajectorySpeed;

    private tk2dSpriteAnimator _animator;
    private Vector3 _savedScale;
    private tk2dBaseSprite _sprite;
    private Color _defaultSpriteColor;

    void Awake()
    {
        _animator = GetComponent<tk2dSpriteAnimator>();
        if (_animator == null)
            _animator = GetComponentInChildren<tk2dSpriteAnimator>();
        _sprite = GetComponent<tk2dBaseSprite>();
        if (_sprite == null)
            _sprite = GetComponentInChildren<tk2dBaseSprite>();

        // Without both components, the object is disabled so LateUpdate never runs.
        if (_animator == null || _sprite == null)
        {
            enabled = false;
            return;
        }

        _defaultSpriteColor = _sprite.color;
        _savedScale = transform.localScale;
    }

    void Start()
    {
        // Start runs the spawn setup itself only while Time.time is still zero. Instances created
        // later depend on OnSpawned being called from outside.
        if (Time.time == 0)
        {
            OnSpawned();
        }
    }

    void OnSpawned()
    {
        _animator.StopAndResetFrame();
        // This undoes the alpha-0 hide that CompleteDelegate applies when there is no pool.
        _sprite.color = _defaultSpriteColor;

        if (randomRotation)
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 359f)));
            
        _animator.Play();
        _animator.AnimationCompleted = CompleteDelegate;
        _animator.AnimationEventTriggered =  EventDelegate;
    }

    void LateUpdate()
    {
        // This runs in LateUpdate so it reads the follower's position after that frame's movement.
        if (follower != null && follower.gameObject.activeSelf)
        {
            transform.position = follower.position;
        }

        if (maintainTrajectory)
        {
            // The object moves along its local up, so a random rotation also changes the drift
            // direction.
            transform.Translate(Vector3.up * (trajectorySpeed * Time.deltaTime));
        }
    }

    void OnDespawned()
    {
        transform.localScale = _savedScale;
        // Clearing the follower stops a reused instance from snapping to an old target.
        follower = null;
    }

    void CompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        if (poolName != string.Empty)
        {
            PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
        }
        else
        {
            // Hide it for just a bit, in case there's any lingering sounds...
            _sprite.color = Color.white.WithAlpha(0f);
        }
        
    }

    void EventDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int currentFrame)
    {
        tk2dSpriteAnimationFrame frame = clip.GetFrame(currentFrame);
        // The screen flashes only on frames flagged with the "WhiteFlash" event and a positive
        // eventFloat, which is passed on as the flash value.
        if (frame.triggerEvent && frame.eventInfo == "WhiteFlash" && frame.eventFloat > 0f)
        {
            GameManager.FlashScreen(frame.eventFloat);
        }
    }
}
