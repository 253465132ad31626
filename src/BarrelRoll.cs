/*
 * Shows a barrel-roll animation and its collider on Trigger and hides both on Untrigger. Frame
 * events from the clip change the ship: event 1 makes it half transparent with tilt sprite "02".
 * Event 2 makes it opaque with "01", and event 3 sets "00". The side passed to ForceSprite is the
 * one given to Trigger.
 */
using UnityEngine;

public class BarrelRoll : MonoBehaviour 
{
    private tk2dSpriteAnimator _anim;
    private Collider _collider;
    private bool _isLeft;

    void Awake()
    {
        _anim = GetComponent<tk2dSpriteAnimator>();
        _collider = GetComponent<Collider>();
    }

    void Start()
    {
        if (_anim != null)
            _anim.AnimationEventTriggered = EventDelegate;
    }


    public void Trigger(bool left)
    {
        renderer.enabled = true;
        _isLeft = left;
        // Resetting before Play makes every roll start from the first frame.
        _anim.StopAndResetFrame();
        _anim.Play();
        _collider.enabled = true;
    }

    public void Untrigger()
    {
        _collider.enabled = false;
        renderer.enabled = false;
    }

    void EventDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int currentFrame)
    {
        tk2dSpriteAnimationFrame frame = clip.GetFrame(currentFrame);
        // Frames without a trigger event, or with other eventInt values, change nothing.
        if (frame.triggerEvent)
        {
            switch (frame.eventInt)
            {
                case 1:
                    GameManager.StarShip.ShipSprite.color =  GameManager.StarShip.ShipSprite.color.WithAlpha(0.5f);
                    GameManager.StarShip.TiltControlRef.ForceSprite("02", _isLeft);
                    break;
                case 2:
                    GameManager.StarShip.ShipSprite.color = GameManager.StarShip.ShipSprite.color.WithAlpha(1f);
                    GameManager.StarShip.TiltControlRef.ForceSprite("01", _isLeft);
                    break;
                case 3:
                    GameManager.StarShip.TiltControlRef.ForceSprite("00", _isLeft);
                    break;
            }
        }
    }

}
