using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled obstacle that moves horizontally using one of the MOVERTYPE patterns. All per-run state
/// is rebuilt in StartupActions, which runs on every spawn, so it must reset anything Update or the
/// flip logic changes.
/// </summary>
public class BasicShipObstacle : Obstacle
{
    public enum EDGETYPE { reverse, stop, leave }
    public enum MOVEDIR { auto, left, right, random }
    public enum ROTDIR { clockwise, counterClockwise, swing, random }
    public enum MOVERTYPE { constant, smoothStep, trueRandom, constAccel, constDecel,  slowFastSlow, avoidShip, customAnimation, bezierController }
    public MOVERTYPE moverType = MOVERTYPE.smoothStep;
    /// <summary>
    /// What mode to use when moving, constant, smooth (ease-in ease-out), or true random (speed changes without rhyme or reason).
    /// </summary>
    public bool playWhenVisible = true;
    /// <summary>
    /// If this obstacle has movement by animation, it will play only when its seen by the camera.
    /// </summary>

    public float speed = 100f;
    /// <summary>
    /// How quickly the obstacle moves, in pixels per second.
    /// </summary>
    public float minSpeed;
    /// <summary>
    /// For non-constant moving types, the minimum speed that an obstacle will move at.
    /// </summary>
    public float maxSpeed;
    /// <summary>
    /// For non-constant moving types, the maximum speed that an obstacle will move at.
    /// </summary>
    public float speedChangeTime;
    /// <summary>
    /// The time it will take to speed up or slow down for Slow/Fast/Slow obstacles.
    /// </summary>
    public bool speedingUp = true;
    /// <summary>
    /// Whether the obstacle will start speeding up(at the min speed of the range) or slowing down (at the max speed of the range)
    /// </summary>
    public float timeAtMax;
    /// <summary>
    /// For slow/fast/slow obstacles, how long they will remain at max speed before slowing down.
    /// </summary>
    public float timeAtMin;
    /// <summary>
    /// For slow/fast/low obstacles, how long they will remain at min sped before speeding up.
    /// </summary>
    public float avoidanceRange;
    /// <summary>
    /// For avoidShip types, the radius at which the obstacle will detect the ship and respond accordingly.
    /// </summary>

    public float minTimeBetweenRandChange;
    /// <summary>
    /// Lowest possible value for the random speed change interval.
    /// </summary>
    public float maxTimeBetweenRandChange;
    /// <summary>
    /// Highest possible value for the random speed change interval.
    /// </summary>
    private float _timeBetweenRandChange;
    public float fleeSpeedTime;
    /// <summary>
    /// The time it will take for an obstacle to speed up after detecting the ship
    /// If set to 0 it will take max speed.
    /// </summary>
    public bool fleeStop = true;
    /// <summary>
    /// Whether this obstacle will leave offscreen or check ship distance.
    /// </summary>
    public bool ignoreSideDespawn;
    /// <summary>
    /// and additional offset on the edge of the screen the obstacle will move towards/leave
    /// </summary>
    public float offscreenModifier;
    /// <summary>
    /// The added off screen distance on top of the sprite length.
    /// </summary>

    public BasicShipObstacle.MOVEDIR moveDirection;
    /// <summary>
    /// Obstacles can move "left," "right," "random," or "auto" (uses logic to determine starting position AI)
    /// </summary>
    public BasicShipObstacle.EDGETYPE edgeType;
    /// <summary>
    /// Sets what the rock does when it reaches the edge of the screen.
    /// </summary>
    public float edgePadding;
    /// <summary>
    /// Does an obstacle stop this amount of pixels before reaching the visible edge of the screen.
    /// </summary>
    private float _edgePadLeft;
    /// <summary>
    /// The point at which the obstacle thinks it has reached the left edge of the screen.
    /// </summary>
    private float _edgePadRight;
    /// <summary>
    /// The point at which the obstacle thinks it has reached the right edge of the screen.
    /// </summary>

    public bool ambientRotate; // Whether or not the rock rotates on its own while moving

    public bool randomRotate;
    /// <summary>
    /// Rotation speed will vary randomly between a min and max if true
    /// </summary>
    public float rotationSpeed;
    /// <summary>
    /// The rate at which the obstacle spins when "ambientRotate" = true/
    /// </summary>
    public float minRotationSpeed;
    public float maxRotationSpeed;
    public BasicShipObstacle.ROTDIR rotationDirection = ROTDIR.random;
    /// <summary>
    /// Whether the obstacle will spin clockwise, counter-clockwise, or at random.
    /// </summary>
    private int _rotDirMod;
    /// <summary>
    /// Handles when the object will rotate in a clockwise direciton, or in a counterClockwise direction.
    /// </summary>

    public bool bounce;
    /// <summary>
    /// Whether to bounce the targeted object up and down or not.
    /// </summary>
    public Transform topPoint;
    /// <summary>
    /// The transform that will be used to determine the top of the bounce.
    /// </summary>
    public float bounceTime = 0.5f;
    /// <summary>
    /// How long it will take to hit the top point.
    /// </summary>
    private float topPointPosition;
    private float bottomPointPosition;
    private float _bounceStart;
    private bool bouncingUp = true;

    private float _startSpeed;
    /// <summary>
    /// The speed that will be used to start if the obstacle is slowFast.
    /// </summary>
    private float _savedSpeed;
    /// <summary>
    /// When re-setting some modes, the obstacle will restore its original settings
    /// </summary>
    private bool _savedSpeedUp;
    private BasicShipObstacle.EDGETYPE _savedEdgeType;
    private bool _maxPause;
    /// <summary>
    /// Pause at maximum speed.
    /// </summary>
    private bool _minPause;
    /// <summary>
    /// Pause at minimum speed
    /// </summary>
    private float _pauseTime;
    /// <summary>
    /// Pause at whatever speed.
    /// </summary>

    private ParentedObstacle[] childObstacles; //This serves the purpose to checks how many objects are being parented to this rock, so it knows how big it gets when it explodes.
    private BezierController _thisBezier;
    private float _yPos;
    /// <summary>
    /// The Y position that the obstacle is and will be at.
    /// </summary>
    private float _zPos;
    /// <summary>
    /// The Z position that the obstacle is and will be at.
    /// </summary>
    private float _startingX;

    /// <summary>
    /// Filled from Time.deltaTime at the top of each non-animated Update, so MovementActions must
    /// only be called after that assignment.
    /// </summary>
    private float deltaTime;
    /// <summary>
    /// A reference to Time.deltaTime that remains unchanged.
    /// </summary>

    private float _startTime;
    /// <summary>
    /// A reference to GameManager.TimeTime for the start of the current script
    /// </summary>
    private float _moveDuration;

    private bool _fleeing;
    /// <summary>
    /// Is the obstacle avoiding the ship? only used when its avoidance movement time
    /// </summary>
    private float[] _offScreenRange;
    /// <summary>
    /// The range of positions where the obstacle will think its off the sides of the screen
    /// </summary>

    private bool _hasStartedUp; // Has the obstacle completed its startup regime?, important for non-autonomous objects
    /// <summary>
    /// Remember the authored auto/random choice, because moveDirection is overwritten with left or
    /// right at startup and has to be resolved again on every respawn.
    /// </summary>
    private bool moveAuto, moveRandom;
    /// <summary> Auto and random mode control flags</summary>

    public bool	flipSprite;
		/// <summary>
		/// If true when moving left despawn prefab is set, the object will change direction instead of spawning in the prefab.
		/// </summary>
		public Transform flipPrefab;
		public bool doNotActuallyFlip;
    /// <summary>
    /// If set it will spawn in this prefab when moving left instead of the object itself
    /// </summary>
    public bool spriteIsDefaultRight = true;
    /// <summary>
    /// Is the sprite facing right when instantiated?
    /// </summary>

    private tk2dBaseSprite _sprite;
    private tk2dBaseSprite[] _childSprites;
    private Vector3[] _childPositionDefaults;
    private bool[] _childFlipDefault;
    private bool _flipDefault;

    Vector3 bezierPosTracker = Vector3.zero;

    private Animation anim;

    /// <summary>
    /// Caches the sprite hierarchy and the authored defaults once. Later flips mirror child
    /// positions in place, and these cached values are what StartupActions restores.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        childObstacles = GetComponentsInChildren<ParentedObstacle>();

        _thisBezier = GetComponent<BezierController>();
        _sprite = GetComponent<tk2dBaseSprite>();

        tk2dBaseSprite[] allSprites = GetComponentsInChildren<tk2dBaseSprite>();

        if (_sprite != null)
        {
            _flipDefault = _sprite.FlipX;

            // allSprites includes the root sprite, so there is one slot fewer for children. This
            // relies on GetComponentsInChildren returning _sprite exactly once.
            _childSprites = new tk2dBaseSprite[allSprites.Length - 1];
            _childPositionDefaults = new Vector3[_childSprites.Length];
            _childFlipDefault = new bool[_childSprites.Length];
            int _childIndex = 0;
            foreach (tk2dBaseSprite _eachSprite in allSprites)
            {
                if (_eachSprite != _sprite)
                {
                    _childSprites[_childIndex] = _eachSprite;
                    _childPositionDefaults[_childIndex] = _childSprites[_childIndex].transform.localPosition;
                    _childFlipDefault[_childIndex] = _childSprites[_childIndex].FlipX;
                    _childIndex++;
                }
            }
        }
        else
        {
            // With no root sprite every sprite counts as a child. In that case
            // _childPositionDefaults and _childFlipDefault stay null, and later code that
            // dereferences _sprite is never safe to reach.
            _childSprites = allSprites;
        }

        // Keep the authored speed and direction so that slowFastSlow restarts from them on each
        // spawn, and the edge type that an avoidShip flight changes, instead of from whatever
        // value the last run left behind.
        _savedSpeed = speed;
        _savedSpeedUp = speedingUp;
        _savedEdgeType = edgeType;

        if (moveDirection == MOVEDIR.auto) { moveAuto = true; }
        else if (moveDirection == MOVEDIR.random) { moveRandom = true; }
    }

    public override void Start()
    {
        if (gameObject.GetComponent<Animation>() != null)
        {
            anim = gameObject.GetComponent<Animation>();
        }
        
        base.Start();

        // Obstacles present in the scene at load are never spawned from the pool, so they get no
        // OnSpawned call and must run their startup here instead.
        if (Time.time == 0)
        { StartupActions();	}
    }

    // Update is called once per frame
    public override void Update()
    {
        // With playWhenVisible set, the obstacle freezes while off camera. Otherwise it runs
        // whenever it is active.
        if (isVisible && playWhenVisible || (!playWhenVisible && gameObject.activeSelf))
        {
            if (_hasStartedUp)
            {
                if (moverType != MOVERTYPE.customAnimation && moverType != MOVERTYPE.bezierController)
                {
                    deltaTime = Time.deltaTime;

                    float _x = transform.position.x;

                    if (ambientRotate)
                    {   transform.Rotate(0, 0, rotationSpeed * Time.deltaTime * _rotDirMod);    }

                    // Update position
                    if (edgeType != EDGETYPE.stop || (_x > _edgePadLeft && _x < _edgePadRight))
                    {	MovementActions();	}

                    // Check for passing edges of play area.
                    if (edgeType == EDGETYPE.reverse)
                    {
                        // The position checked is the one taken before MovementActions ran this
                        // frame, so the turn happens one frame late. Overshoot past the pad can be
                        // up to one frame of travel.
                        if (moveDirection == MOVEDIR.left)
                        {
                            if (_x <= _edgePadLeft)
                            {
                                moveDirection = MOVEDIR.right;

                                // Re-anchor the easing or the ramp at the current position so the
                                // new leg starts fresh. Without this, smoothStep would keep
                                // interpolating toward the old edge.
                                if (moverType == MOVERTYPE.smoothStep) { UpdateSmoothing(true); }
                                else if (moverType == MOVERTYPE.constAccel) { UpdateAccelDecel(true); }
                                else if (moverType == MOVERTYPE.constDecel) { UpdateAccelDecel(false); }

                                // Toggles the current facing rather than setting an absolute one,
                                // so the root and child sprites stay consistent only if they flip
                                // together every time. Each child's local x is mirrored so
                                // attachments swap sides.
                                if (flipSprite && !doNotActuallyFlip)
                                {
                                    if (_sprite.FlipX == false)
                                    {
                                        _sprite.FlipX = true;
										                    
                                        if (_childSprites != null)
                                        {
                                            foreach (tk2dBaseSprite _childSprite in _childSprites)
                                            {
                                                _childSprite.FlipX = true;
                                                if (_childSprite != _sprite)
                                                { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _sprite.FlipX = false;

                                        if (_childSprites != null)
                                        {
                                            foreach (tk2dBaseSprite _childSprite in _childSprites)
                                            {
                                                _childSprite.FlipX = false;
                                                if (_childSprite != _sprite)
                                                { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (moveDirection == MOVEDIR.right)
                        {
                            if (_x >= _edgePadRight)
                            {
                                moveDirection = MOVEDIR.left;

                                // UpdateAccelDecel(true) is used in both turn branches for
                                // constAccel, so every new leg restarts the ramp from minSpeed.
                                if (moverType == MOVERTYPE.smoothStep) { UpdateSmoothing(false); }
                                else if (moverType == MOVERTYPE.constAccel) { UpdateAccelDecel(true); }
                                else if (moverType == MOVERTYPE.constDecel) { UpdateAccelDecel(false); }

                                if (flipSprite && !doNotActuallyFlip)
                                {
                                    if (_sprite.FlipX == false)
                                    {
                                        _sprite.FlipX = true;

                                        if (_childSprites != null)
                                        {
                                            foreach (tk2dBaseSprite _childSprite in _childSprites)
                                            {
                                                _childSprite.FlipX = true;
                                                if (_childSprite != _sprite)
                                                { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _sprite.FlipX = false;

                                        if (_childSprites != null)
                                        {
                                            foreach (tk2dBaseSprite _childSprite in _childSprites)
                                            {
                                                _childSprite.FlipX = false;
                                                if (_childSprite != _sprite)
                                                { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (edgeType == EDGETYPE.leave)
                    {
                        // _offScreenRange is only built in StartupActions for leave or
                        // fleeing-avoidShip setups. Without it, leave does nothing.
                        if (_offScreenRange != null)
                        {
                            if (!ignoreSideDespawn)
                            {
                                // The bounds are the screen edges pushed out by the sprite's
                                // half-width plus offscreenModifier, so the obstacle is fully out
                                // of view before it despawns.
                                if (_x < _offScreenRange[0] || _x > _offScreenRange[1])
                                {	// Off-screen.
                                    // Attached crates are removed first so they are not left
                                    // behind when this transform returns to the pool.
                                    if (_towRef != null) { RemoveCrates();  }
                                    PathologicalGames.PoolManager.Pools["Enemies"].Despawn(transform);
                                }                       
                            }
                        }
                    }
                }
                else if (moverType == MOVERTYPE.customAnimation)
                {
                    // Restarts the clip every frame the obstacle is visible.
                    anim.Play();
                }
                else
                {
                    if (flipSprite && !doNotActuallyFlip)
                    {
                        BezierFlip();
                    }

                    if (ambientRotate)
                    {
                        transform.Rotate(0, 0, rotationSpeed * Time.deltaTime * _rotDirMod);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Derives facing from how far x moved since the last call, because the bezier path, not this
    /// script, drives the position. A tracker at exactly Vector3.zero is treated as unset and only
    /// records the position.
    /// </summary>
    private void BezierFlip()
    {
        if (bezierPosTracker == Vector3.zero)
        {
            bezierPosTracker = transform.position;
            return;
        }

        // A sprite authored facing right needs FlipX set to true when travelling left. A sprite
        // authored facing left needs it when travelling right.
        if (spriteIsDefaultRight == true)
        {
            if (transform.position.x > bezierPosTracker.x && _sprite.FlipX == true) //Getting more to the right
            {
                _sprite.FlipX = false;

                if (_childSprites != null)
                {
                    foreach (tk2dBaseSprite _childSprite in _childSprites)
                    {
                        // A child's position is mirrored back only if that child is currently
                        // flipped, so repeated calls without a change of direction do not keep
                        // swapping its side.
                        if (_childSprite.FlipX == true && _childSprite != _sprite)
                        { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                        _childSprite.FlipX = false;
                    }
                }
            }
            else if (transform.position.x < bezierPosTracker.x && _sprite.FlipX == false) //Going left.
            {
                _sprite.FlipX = true;

                if (_childSprites != null)
                {
                    foreach (tk2dBaseSprite _childSprite in _childSprites)
                    {
                        if (_childSprite.FlipX == false && _childSprite != _sprite)
                        { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                        _childSprite.FlipX = true;
                    }
                }
            }
        }
        else
        {
            if (transform.position.x < bezierPosTracker.x && _sprite.FlipX == true) //Getting more to the left
            {
                _sprite.FlipX = false;

                if (_childSprites != null)
                {
                    foreach (tk2dBaseSprite _childSprite in _childSprites)
                    {
                        if (_childSprite.FlipX == true && _childSprite != _sprite)
                        { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                        _childSprite.FlipX = false;
                    }
                }
            }
            else if (transform.position.x > bezierPosTracker.x && _sprite.FlipX == false) //Going to the right.
            {
                _sprite.FlipX = true;

                if (_childSprites != null)
                {
                    foreach (tk2dBaseSprite _childSprite in _childSprites)
                    {
                        if (_childSprite.FlipX == false && _childSprite != _sprite)
                        { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                        _childSprite.FlipX = true;
                    }
                }
            }
        }

        // Equal x, meaning no horizontal motion, leaves the facing unchanged.
        bezierPosTracker = transform.position;
    }

    #region PoolManager interface implementation
    public override void OnSpawned()
    {
        StartupActions();
        base.OnSpawned();
    }

    /// <summary>
    /// Un-flips before returning to the pool so a reused instance does not start mirrored.
    /// StartupActions also restores defaults on the next spawn.
    /// </summary>
    public override void OnDespawned()
    {
        if (flipSprite && _sprite.FlipX == true && !doNotActuallyFlip)
        {
            _sprite.FlipX = false;

            if (_childSprites != null)
            {
                foreach (tk2dBaseSprite _childSprite in _childSprites)
                {
                    if (_childSprite.FlipX == true && _childSprite != _sprite)
                    { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                    _childSprite.FlipX = false;
                }
            }
        }
        base.OnDespawned(); //Handles central repetitive tasks
    }
    #endregion

    #region Explodin tiem

    /// <summary>
    /// Blow up the ship and parented obstacles.
    /// </summary>
    /// <param name="isSpecial">Unused</param>
    /// <param name="noMoney">Whether or not you recieve money for destroying this.</param>
    public override AnimationOneShot BlowUp(bool isSpecial, bool noMoney = false)
    {
        //Determining spawn
        bool[] _shipExpReady = new bool[1];
        // The array is sized 1 by default so the indexing below compiles even with no children.
        // Enabled renderers are recorded before base.BlowUp, which may hide them.
        if (childObstacles != null && childObstacles.Length > 0)
        {
            _shipExpReady = new bool[childObstacles.Length];
            for (int _childIndex = 0; _childIndex < _shipExpReady.Length; _childIndex++)
            {
                if (childObstacles[_childIndex].renderer.enabled == true)
                { _shipExpReady[_childIndex] = true; }
            }
        }

        //Explode!
        base.BlowUp(isSpecial, noMoney);

        //Spawn remnants
        if (childObstacles != null && childObstacles.Length > 0)	{
            for (int _childIndex = 0; _childIndex < childObstacles.Length; _childIndex++)
            {
                // Only children that were visible when the blast happened leave a remnant.
                if (childObstacles[_childIndex].remnantObstacle != null && _shipExpReady[_childIndex] == true) { childObstacles[_childIndex].SpawnRemnant(); }  // spawn remnant?
            }
        }
        // Always returns null, even when the base call produced an animation.
        return null;
    }
    #endregion
			
		///<summary>
		///Startup Regimen.
		///</summary>
    private void StartupActions()
    {
				//Returns the obstacle to its original state before any flipping was done.
        _sprite.FlipX = _flipDefault;
        if (flipSprite && _childSprites != null && !doNotActuallyFlip)
        {
            for (int i = 0; i < _childSprites.Length; i++)
            {
                // A zero default is taken to mean no stored position, so a child authored exactly
                // at its local origin is not repositioned here.
                if (_childPositionDefaults[i] != Vector3.zero)
                { _childSprites[i].transform.localPosition = _childPositionDefaults[i]; }
                _childSprites[i].FlipX = _childFlipDefault[i];
            }
        }

				//Sets the object-specific "auto" and "random".
        if (moveAuto) { moveDirection = MOVEDIR.auto; }
        else if (moveRandom) { moveDirection = MOVEDIR.random; }

        if (moverType != MOVERTYPE.customAnimation)
        {
            //Obsacle movement resolution
            if (moveDirection == MOVEDIR.auto)
            {   
								//If the obstacle is already close enough to middle of the screen its going to move it a new direction.
                if (transform.position.x <= GameManager.ExactMidPoint) { moveDirection = MOVEDIR.right; }
                else { moveDirection = MOVEDIR.left; }
            }
            else if (moveDirection == MOVEDIR.random)
            {
								//Random's results.
                int _direction = UnityEngine.Random.Range(0, 2);
                if (_direction == 0) { moveDirection = MOVEDIR.left; }
                else { moveDirection = MOVEDIR.right; }
            }

					//Flips sprite based on direction.
            if (moveDirection == MOVEDIR.left) //Flip around
            {
                if (spriteIsDefaultRight && flipSprite)
                {
                    // The flip prefab replaces this instance entirely. The return skips the rest
                    // of setup, so this instance never sets _hasStartedUp and stays idle until it
                    // is respawned.
                    if (flipPrefab != null)
                    {
											  //The flip prefab becomes the original's replacement.
                        PathologicalGames.PoolManager.Pools["Enemies"].Spawn(flipPrefab, transform.position, transform.rotation);
                        PathologicalGames.PoolManager.Pools["Enemies"].Despawn(transform);
                        return;
                    }
                    else
                    {
                        if (!doNotActuallyFlip)
                        {
                            _sprite.FlipX = true;

                            if (_childSprites != null)
                            {
                                foreach (tk2dBaseSprite _childSprite in _childSprites)
                                {
                                    _childSprite.FlipX = true;
                                    if (_childSprite != _sprite) { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                                }
                            }
                        }
                    }
                }
            }
            else if (moveDirection == MOVEDIR.right)
            {
                if (!spriteIsDefaultRight && flipSprite && !doNotActuallyFlip)
                {
                    _sprite.FlipX = true;

                    if (_childSprites != null)
                    {
                        foreach (tk2dBaseSprite _childSprite in _childSprites)
                        {
                            _childSprite.FlipX = true;
                            if (_childSprite != _sprite) { _childSprite.transform.localPosition = new Vector3(_childSprite.transform.localPosition.x * -1, _childSprite.transform.localPosition.y, _childSprite.transform.localPosition.z); }
                        }
                    }
                }
            }
						
						//Bounce set up.
            if (topPoint != null)	{
                // The bounce runs between the top point and the spawn height. Both are world y
                // values captured at spawn, so the range does not follow later vertical moves.
                topPointPosition = topPoint.position.y;
                bottomPointPosition = transform.position.y;
            }
            else if (topPoint == null && bounce == true){ //There is no top point to bounce to.
								// Without a top point there is no bounce range, so bouncing is
								// switched off for this and every later spawn of the instance.
								bounce = false;
						}

            if (bounce == true) { _bounceStart = GameManager.TimeTime; }
						
						//Rotation setting up.
            if (ambientRotate)	{
                if (rotationDirection == ROTDIR.random)	{
                    int _direction = UnityEngine.Random.Range(0, 2);
                    if (_direction == 0) { rotationDirection = ROTDIR.clockwise; }
                    else { rotationDirection = ROTDIR.counterClockwise; }
                }

                // Negative z rotation in Unity's 2D view turns clockwise.
                if (rotationDirection == ROTDIR.clockwise) { _rotDirMod = -1; }
                else { _rotDirMod = 1; }

                if (randomRotate) { rotationSpeed = UnityEngine.Random.Range(minRotationSpeed, maxRotationSpeed); }
            }
					
            // Unreachable, because this whole block is skipped for customAnimation.
            if (moverType == MOVERTYPE.customAnimation) {
                if (anim == null) { moverType = MOVERTYPE.constant; }
                else if (anim.clip == null) { moverType = MOVERTYPE.constant; }
                else if (!playWhenVisible) { anim.Play(); }
            }
						
						//Movement type startup.
            switch (moverType)
            {
            default:
                break;
            case MOVERTYPE.constant:
                break;
            case MOVERTYPE.smoothStep:
                // This is permanent for the pooled instance, so later spawns stay constant even if
                // the edge type changes.
                if (edgeType == EDGETYPE.leave) { moverType = MOVERTYPE.constant; } // Overwrites this prop to make it simpiler to track.
                break;
            case MOVERTYPE.trueRandom:
                _timeBetweenRandChange = UnityEngine.Random.Range(minTimeBetweenRandChange, maxTimeBetweenRandChange);
                // The coroutine is started on every spawn. It stops when the object is disabled,
                // and pool despawning usually deactivates the object.
                StartCoroutine("TickRandom");
                speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
                break;
            case MOVERTYPE.constAccel:
                _startTime = GameManager.TimeTime;
                speed = minSpeed;
                break;
            case MOVERTYPE.constDecel:
                _startTime = GameManager.TimeTime;
                speed = maxSpeed;
                break;
            // Restores the authored speed and direction, because the previous run changed both.
            case MOVERTYPE.slowFastSlow:
                speed = _savedSpeed;
                speedingUp = _savedSpeedUp;
                _startSpeed = speed;
                _startTime = GameManager.TimeTime;
                break;
            case MOVERTYPE.avoidShip:
                _fleeing = false;
                edgeType = _savedEdgeType;
                break;
            }
        }

        //Edge padding set-up.
        if (edgePadding > 0)
        {
            // The padded band is what the reverse and stop edge types, and the smoothStep
            // endpoints, test against. Edge padding of 0 or less uses the raw screen bounds.
            _edgePadLeft = GameManager.RealBoundsOrigin.x + edgePadding;
            _edgePadRight = GameManager.RealBoundsTopRight.x - edgePadding;
        }
        else
        {
            _edgePadLeft = GameManager.RealBoundsOrigin.x;
            _edgePadRight = GameManager.RealBoundsTopRight.x;
        }

        //Seting up Z and Y positioning.
        _yPos = transform.position.y;
        _zPos = transform.position.z;

        if (moverType == MOVERTYPE.smoothStep)	{
            // Must come after the edge pads are set, since the smoothStep duration is measured to
            // _edgePadRight or _edgePadLeft.
            if (moveDirection == MOVEDIR.right) { UpdateSmoothing(true); }
            else { UpdateSmoothing(false); }
        }

        if (ambientRotate && randomRotate) { rotationSpeed = UnityEngine.Random.Range(minRotationSpeed, maxRotationSpeed); }

        if (edgeType == EDGETYPE.leave || (moverType == MOVERTYPE.avoidShip && fleeStop == false))
        {
            // Uses the root sprite's half-width, so large children that extend past it can still
            // be visible at despawn.
            float _extents = _sprite.GetBounds().extents.x;
            _offScreenRange = new float[2];
            _offScreenRange[0] = GameManager.RealBoundsOrigin.x - _extents - offscreenModifier;
            _offScreenRange[1] = GameManager.RealBoundsTopRight.x + _extents + offscreenModifier;
        }
        // Set last so Update never runs movement on half-initialized state.
        _hasStartedUp = true; // Everything is now set up.
    }
			
		///<summary>
		///Calculates movement to make the obstacle move.
		///</summary>
    private void MovementActions()
    {
        float _xPos = transform.position.x;
        bool _moveRight = true;
        if (moveDirection == MOVEDIR.left) _moveRight = false;

        switch (moverType)
        {
        case MOVERTYPE.constant:
        case MOVERTYPE.trueRandom:
            if (_moveRight) { _xPos += speed * deltaTime; }
            else {  _xPos -= speed * deltaTime; }
            break;
        case MOVERTYPE.smoothStep:
            // No clamping is needed, since Mathf.SmoothStep clamps t to 0..1. Once t reaches 1 the
            // obstacle rests on the pad edge until the reverse check flips it.
            float _perc = (GameManager.TimeTime - _startTime) / _moveDuration;
            if (_moveRight)	{ _xPos = Mathf.SmoothStep(_startingX, _edgePadRight, _perc); }
            else { _xPos = Mathf.SmoothStep(_startingX, _edgePadLeft, _perc); }
            break;
        case MOVERTYPE.constAccel:
            // Mathf.Lerp clamps, so speed holds at maxSpeed after speedChangeTime. For example,
            // min 50, max 150, 2 s gives 100 after 1 s. A speedChangeTime of 0 gives an infinite
            // or NaN t.
            _perc = (GameManager.TimeTime - _startTime) / speedChangeTime;
            speed = Mathf.Lerp(minSpeed, maxSpeed, _perc);
            if (_moveRight)	{ _xPos += speed * deltaTime; }
            else { _xPos -= speed * deltaTime; }
            break;
        case MOVERTYPE.constDecel:
            _perc = (GameManager.TimeTime - _startTime) / speedChangeTime;
            speed = Mathf.Lerp(maxSpeed, minSpeed, _perc);
            if (_moveRight) { _xPos += speed * deltaTime; }
            else { _xPos -= speed * deltaTime; }
            break;
        case MOVERTYPE.slowFastSlow:
            if (speedingUp)
            {
                // The ramp phase ends only when Lerp reaches maxSpeed exactly. Since Lerp clamps,
                // that happens once t is at least 1.
                if (speed < maxSpeed)
                {
                    _perc = (GameManager.TimeTime - _startTime) / speedChangeTime;
                    speed = Mathf.Lerp(_startSpeed, maxSpeed, _perc);
                }
                else
                {
                    // The first frame at max starts the pause and moves nothing extra. Later
                    // frames add time until timeAtMax has passed.
                    if (timeAtMax > 0 && !_maxPause) { _maxPause = true; _pauseTime = 0f; speed = maxSpeed; }
                    else if (_maxPause)
                    {
                        _pauseTime += deltaTime;
                        if (_pauseTime >= timeAtMax)
                        {
                            speedingUp = false;
                            _startTime = GameManager.TimeTime;
                            _startSpeed = maxSpeed;
                            _maxPause = false;
                        }
                    }
                    else
                    { // No pause time, just slow down.
                        speedingUp = false;
                        _startTime = GameManager.TimeTime;
                        _startSpeed = maxSpeed;
                    }
                }
            }
            else
            {	// Slowing down
                if (speed > minSpeed)
                {
                    _perc = (GameManager.TimeTime - _startTime) / speedChangeTime;
                    speed = Mathf.Lerp(_startSpeed, minSpeed, _perc);
                }
                else
                {
                    if (timeAtMin > 0 && !_minPause) { _minPause = true; _pauseTime = 0f; speed = minSpeed; }
                    else if (_minPause)
                    {
                        _pauseTime += deltaTime;
                        if (_pauseTime >= timeAtMin)
                        {
                            speedingUp = true;
                            _startTime = GameManager.TimeTime;
                            _startSpeed = minSpeed;
                            _minPause = false;
                        }
                    }
                    else
                    {
                        speedingUp = true;
                        _startTime = GameManager.TimeTime;
                        _startSpeed = minSpeed;
                    }
                }
            }
            // Uses moveDirection rather than _moveRight, which gives the same result here.
            if (moveDirection == MOVEDIR.right) { _xPos += speed * deltaTime; }
            else { _xPos -= speed * deltaTime; }
            break;
        case MOVERTYPE.avoidShip:
            // Once fleeing starts it never clears during this spawn. FleeCheck also resets
            // _startTime for the flee ramp.
            if (!_fleeing) { _fleeing = FleeCheck(); }

            if (_fleeing)
            {
                // A fleeSpeedTime of 0 or less means the obstacle jumps straight to maxSpeed.
                if (fleeSpeedTime <= 0f || speed >= maxSpeed)
                {
                    if (_moveRight) { _xPos += maxSpeed * deltaTime; }
                    else { _xPos -= maxSpeed * deltaTime; }
                }
                else
                {
                    _perc = (GameManager.TimeTime - _startTime) / fleeSpeedTime;
                    // This ramps from minSpeed, not from the current speed. For example, min 20,
                    // max 200, fleeSpeedTime 0.5 gives 110 at 0.25 s.
                    speed = Mathf.Lerp(minSpeed, maxSpeed, _perc);
                    if (_moveRight) { _xPos += speed * deltaTime; }
                    else { _xPos -= speed * deltaTime; }
                }
            }
            else
            {
                // Before detection the obstacle creeps at minSpeed, ignoring speed.
                if (_moveRight) { _xPos += minSpeed * deltaTime; }
                else { _xPos -= minSpeed * deltaTime; }
            }
            break;
        }

        if (bounce) { Bounce(); }

        transform.position = new Vector3(_xPos, _yPos, _zPos);
    }

    //Bouncing handy handler.
    private void Bounce()
    {
        // The elapsed time is measured from the start of the current half, so each half takes
        // bounceTime. SmoothStep clamps, so the end test triggers once t reaches 1.
        float _perc = (GameManager.TimeTime - _bounceStart) / bounceTime;
        if (bouncingUp)
        {
            _yPos = Mathf.SmoothStep(bottomPointPosition, topPointPosition, _perc);
            if (_yPos >= topPointPosition)
            {
                _bounceStart = GameManager.TimeTime;
                bouncingUp = false;
            }
        }
        else
        {
            _yPos = Mathf.SmoothStep(topPointPosition, bottomPointPosition, _perc);
            if (_yPos <= bottomPointPosition)	{
                _bounceStart = GameManager.TimeTime;
                bouncingUp = true;
            }
        }
    }

    // copy of Slow/Fast/Slow based movement but using an argument for Time.deltaTime that does not change durring this update frame
    private void SlowFastSlowHandler(float delta)
    {
        float _perc;
        if (speedingUp)
        {
            if (speed < maxSpeed)
            {
                _perc = (GameManager.TimeTime - _startTime) / speedChangeTime;
                speed = Mathf.Lerp(_startSpeed, maxSpeed, _perc);
            }
            else
            {
                if (timeAtMax > 0 && !_maxPause) { _maxPause = true; _pauseTime = 0f; speed = maxSpeed; }
                else if (_maxPause)
                {
                    _pauseTime += delta;
                    if (_pauseTime >= timeAtMax)
                    {
                        speedingUp = false;
                        _startTime = GameManager.TimeTime;
                        _startSpeed = maxSpeed;
                        _maxPause = false;
                    }
                }
                else
                { // No pause time, just slow down.
                    speedingUp = false;
                    _startTime = GameManager.TimeTime;
                    _startSpeed = maxSpeed;
                }
            }
        }
        else
        {
            if (speed > minSpeed)
            {
                _perc = (GameManager.TimeTime - _startTime) / speedChangeTime;
                speed = Mathf.Lerp(_startSpeed, minSpeed, _perc);
            }
            else
            {
                if (timeAtMin > 0 && !_minPause) { _minPause = true; _pauseTime = 0f; speed = minSpeed; }
                else if (_minPause)
                {
                    _pauseTime += delta;
                    if (_pauseTime >= timeAtMin)
                    {
                        speedingUp = true;
                        _startTime = GameManager.TimeTime;
                        _startSpeed = minSpeed;
                        _minPause = false;
                    }
                }
                else
                {
                    speedingUp = true;
                    _startTime = GameManager.TimeTime;
                    _startSpeed = minSpeed;
                }
            }
        }
    }

    //This routine changes the speed of the object based on an interval.
    IEnumerator TickRandom()
    {
        while (gameObject.activeSelf)
        {
            // The interval is re-rolled after each wait, so consecutive changes are spaced
            // unevenly within the min..max range.
            yield return new WaitForSeconds(_timeBetweenRandChange);
            speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
            _timeBetweenRandChange = UnityEngine.Random.Range(minTimeBetweenRandChange, maxTimeBetweenRandChange);
        }
    }

    private bool FleeCheck()
    {
        // Compares squared distances to avoid a square root. A range of 10 means within 100
        // squared units.
        Vector3 _toShip = GameManager.StarShipPosition - transform.position;
        float _sqrDist = _toShip.sqrMagnitude;
        if (_sqrDist < avoidanceRange * avoidanceRange)
        {
            if (_fleeing == false)
            {
                // Switching to stop or leave keeps a fleeing obstacle from turning back toward the
                // ship at an edge.
                if (edgeType == EDGETYPE.reverse)
                {
                    if (fleeStop) { edgeType = EDGETYPE.stop; }
                    else { edgeType = EDGETYPE.leave; }
                }

                // Point the obstacle away from the ship along x. A tie counts as being on the
                // right, so it moves right.
                if (transform.position.x >= GameManager.StarShipPosition.x && moveDirection == MOVEDIR.left) { moveDirection = MOVEDIR.right; }
                else if (transform.position.x < GameManager.StarShipPosition.x && moveDirection == MOVEDIR.right) { moveDirection = MOVEDIR.left; }
            }
            _startTime = GameManager.TimeTime;
            return true;
        }
        else
        {
            return false;
        }
    }

    private void UpdateSmoothing(bool movingRight)
    {
        _startingX = transform.position.x;
        _startTime = GameManager.TimeTime;
        // Duration is distance over speed, with the sign fixed below. For example, 300 units at
        // speed 100 takes 3 s. A speed of 0 gives an infinite duration.
        if (movingRight) { _moveDuration = (_startingX - _edgePadRight) / speed; }
        else { _moveDuration = (_startingX - _edgePadLeft) / speed; }
        if (_moveDuration < 0) { _moveDuration *= -1f; }
    }

    private void UpdateAccelDecel(bool accel)
    {
        _startTime = GameManager.TimeTime;
        if (accel) { speed = minSpeed; }
        else { speed = maxSpeed; }
    }

    void OnDrawGizmosSelected()
    {
        if (moverType == MOVERTYPE.avoidShip)
        {
            Gizmos.DrawWireSphere(transform.position, avoidanceRange);
        }
    }
}
