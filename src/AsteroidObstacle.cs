/*
 * Moves an obstacle along its local up at a speed rolled each spawn. An optional fast start eases
 * down to that speed. A ship-seeking mode turns the obstacle toward the ship once the ship is in
 * range. Seeking ramps the speed toward seekSpeed, swaps the sprite and starts a looping sound. It
 * stops steering after passing below the ship, when a coroutine fades the sound and restores the
 * sprite. OnDespawned clears all seeking state so pooled instances start fresh.
 */
using UnityEngine;
using System.Collections;

public class AsteroidObstacle : Obstacle 
{
    public float moveSpeed = 300;

    /// <summary>
    /// Only a positive value turns on the starting speed, which then eases to the rolled cruise
    /// speed over initialDecelerateTime.
    /// </summary>
    public float initialSpeed = -1;

    /// <summary>
    /// This is a fraction of moveSpeed. For example, 300 with 0.1 rolls a cruise speed between 270
    /// and 330.
    /// </summary>
    public float speedVariance = 0.1f;   //decimal
    public bool shipSeeking;
    public float seekRange = 200;
    public float seekSpeed = 500;
    public float seekRotSpeed = 8;
    public float timeToSeekSpeed;

    public float seekBelowOffset;

    public bool changeSpriteOnTrack;
    public bool playWhenVisible = true;
    public string spriteNameToChangeTo = string.Empty;

    
    private bool _hasInitialSpeed;
    private bool _seeking;
    private bool _belowShip;
    private float _moveSpeed;
    private float _startTime;
    private tk2dSprite _sprite;
    private int _spriteIDDefault;
    private float _eventualMoveSpeed;
    private float _decelTimer;
    public float initialDecelerateTime;
    private PlaySoundResult _seekSound;

    public override void Start()
    {
        _sprite = GetComponent<tk2dSprite>();
        if (_sprite == null)
            _sprite = GetComponentInChildren<tk2dSprite>();
        _spriteIDDefault = _sprite.spriteId;

        if (initialSpeed > 0)
            _hasInitialSpeed = true;

        _moveSpeed = Random.Range(moveSpeed - (moveSpeed * speedVariance), moveSpeed + (moveSpeed * speedVariance));
    }

    public override void Update()
    {
        // The visibility flag latches once the renderer has been seen and is never cleared here.
        if (!isVisible && _sprite.renderer.isVisible)
            isVisible = true;

        // With playWhenVisible, nothing moves until the obstacle has been seen. Otherwise it moves
        // whenever it is active.
        if ((playWhenVisible && isVisible) || (!playWhenVisible && gameObject.activeSelf))
        {
            if (shipSeeking && !_seeking)
            {
                Vector3 diff = GameManager.StarShipPosition - transform.position;
                float sqrDist = diff.sqrMagnitude;
                // Comparing squared values avoids a square root. With seekRange 200, seeking
                // starts once sqrDist is under 40000.
                if (sqrDist < seekRange * seekRange)
                {
                    // The sound handle is kept so the coroutine can fade it or OnDespawned can
                    // stop it.
                    _seekSound = GameManager.PlaySoundAndSave("MineTracking", transform, true, 1);
                    _seeking = true;
                    _startTime = GameManager.TimeTime;
                    if (changeSpriteOnTrack)
                        _sprite.spriteId = _sprite.GetSpriteIdByName(spriteNameToChangeTo);

                }
            }

            if (_seeking)
            {
                if (timeToSeekSpeed > 0 && _moveSpeed < seekSpeed)  //probably arbitrary incrementing for moveSpeed so it should go as fast as possible
                {
                    // The ramp starts from the base moveSpeed, not the rolled speed. With
                    // timeToSeekSpeed 2, moveSpeed 300 and seekSpeed 500, one second in gives t
                    // 0.5 and a speed of 400. Lerp clamps t at 1, so the speed ends at seekSpeed
                    // and the branch stops.
                    float t = ((GameManager.TimeTime - _startTime) / timeToSeekSpeed);
                    _moveSpeed = Mathf.Lerp(moveSpeed, seekSpeed, t);
                }

                if (!_belowShip)
                {
                    // Once the obstacle drops below the ship's height minus seekBelowOffset,
                    // _belowShip stays set until despawn. The obstacle then keeps its last
                    // heading.
                    if (transform.position.y < GameManager.StarShipHeight - seekBelowOffset)
                    {
                        _belowShip = true;
                        if (changeSpriteOnTrack)
                            StartCoroutine(DelayTrackReset());
                    }
                    else
                    {

                        Vector3 direction = transform.position - GameManager.StarShipPosition;
                        direction.z = 0;    //just want initial spot
                        Quaternion desiredRot = Quaternion.LookRotation(direction, Vector3.forward);
                        desiredRot.y = 0;
                        desiredRot.x = 0;
                        Quaternion rot = Quaternion.Slerp(transform.rotation, desiredRot, Time.deltaTime * seekRotSpeed);
                        // Only the z angle of the slerped rotation is kept, so it turns in the
                        // screen plane at a rate scaled by seekRotSpeed.
                        transform.rotation = Quaternion.Euler(new Vector3(0, 0, rot.eulerAngles.z));
                    }
                }
            }
            else if (_hasInitialSpeed && _decelTimer < initialDecelerateTime)
            {
                _decelTimer += Time.deltaTime;
                // The ease-down runs only while not seeking. For example, initialSpeed 800, an
                // eventual 300 and a 2-second time give 550 after one second.
                _moveSpeed = Mathf.Lerp(initialSpeed, _eventualMoveSpeed, _decelTimer / initialDecelerateTime);
            }

            // Movement is along local up, so the steering rotation sets the path.
            transform.Translate(Vector3.up * (_moveSpeed * Time.deltaTime));
        }
    }

    IEnumerator DelayTrackReset()
    {
        // To give it some delay after it has passed us...
        yield return new WaitForSeconds(0.1f);
        // After 0.1 seconds, the sound fades over 0.2 seconds and the default sprite returns.
        if (_seekSound != null)
        {
            _seekSound.ActingVariation.FadeOutNow(0.2f);
            _seekSound = null;
        }
        _sprite.spriteId = _spriteIDDefault;
    }

    public override void OnSpawned()
    {
        _decelTimer = 0;
        
        // Made a mirror, so adjust for that ...
        if ((transform.position.x < GameManager.ExactMidPoint && transform.eulerAngles.z < 180) || (transform.position.x > GameManager.ExactMidPoint && transform.eulerAngles.z > 180))
            transform.eulerAngles = new Vector3(0, 180, transform.eulerAngles.z);

        // _hasInitialSpeed is set only in Start, so it holds for every later spawn of this
        // instance.
        if (!_hasInitialSpeed)
        {
            _moveSpeed = Random.Range(moveSpeed - (moveSpeed * speedVariance), moveSpeed + (moveSpeed * speedVariance));
        }
        else
        {
            _moveSpeed = initialSpeed;
            _eventualMoveSpeed = Random.Range(moveSpeed - (moveSpeed * speedVariance), moveSpeed + (moveSpeed * speedVariance));
        }

        base.OnSpawned();
    }

    public override void OnDespawned()
    {
        // This cancels a pending DelayTrackReset and stops the sound at once rather than fading
        // it.
        StopAllCoroutines();
        _sprite.spriteId = _spriteIDDefault;
        _seeking = false;
        _belowShip = false;
        if (_seekSound != null)
        {
            _seekSound.ActingVariation.Stop(false);
            _seekSound = null;
        }
        base.OnDespawned();

    }

    public override AnimationOneShot BlowUp(bool isSpecial, bool noMoney = false)
    {
        AnimationOneShot explosion = base.BlowUp(isSpecial, noMoney);
        // An explosion that keeps its trajectory inherits the current speed. Callers always get
        // null from this override.
        if (explosion != null && explosion.maintainTrajectory)
            explosion.trajectorySpeed = _moveSpeed;
        return null;
    }

    void OnDrawGizmosSelected()
    {
        // The editor draws the seek radius only for seeking obstacles.
        if (shipSeeking)
            Gizmos.DrawWireSphere(transform.position, seekRange);
    }

    public override void OnBecameVisible()
    {
        isVisible = true;
    }
}
