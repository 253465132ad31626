/*
 * Plays one shooting star. It moves along its local right at a random speed and fades in, holds,
 * then fades out while its x scale stretches out and back. At the end it returns itself to the
 * Particles pool. OnSpawned rolls the speed, duration and color and resets the state and both
 * timers. Update drives both timers. starRef is a second sprite given the same color and alpha,
 * and its animation plays when the fade-out starts.
 */
using UnityEngine;

public class ShootingStar : MonoBehaviour {
    [System.Serializable]
    public class ColorRanges
    {
        public Color colorA = Color.white;
        public Color colorB = Color.white;
    }

    public tk2dBaseSprite starRef;
    private tk2dSpriteAnimator _starAnim;
    public ColorRanges[] colorRanges;
    private Color _color;
    public Vector2 speed;
    private float _speed;
    public Vector2 fullTime;
    private float _fullTime;
    private float _halfTime;
    public float timeToFade = .2f;
    private float _fullScale;
    private float _stateElapsed;
    public float fullAlpha = 1f;
    public float stretchFactor = 1f;
    private float _sizeElapsed;
    private Vector3 _scale = Vector3.one;

    private tk2dBaseSprite _sprite;
    private float _initialScale;

    enum STATE
    {
        rampUp,
        fullUp,
        fullDown,
        rampDown
    }

    private STATE state;
    private bool _debug = false;

    void Awake ()
    {
        _sprite = GetComponent<tk2dBaseSprite>();
        _starAnim = starRef.GetComponent<tk2dSpriteAnimator>();
        _initialScale = _sprite.scale.x;
    }

	void Start () {
        if (Time.time == 0)
        {
            OnSpawned();
            // Instances started at scene load are destroyed at the end instead of despawned into
            // the pool.
            _debug = true;
        }
	}

    void OnSpawned()
    {
        _speed = Random.Range(speed.x, speed.y);
        _fullTime = Random.Range(fullTime.x, fullTime.y);
        // Half of the hold time is spent in fullUp and half in fullDown.
        _halfTime = _fullTime * 0.5f;

        //Pick a color
        ColorRanges c = colorRanges[UnityEngine.Random.Range(0, colorRanges.Length)];
        // The color lies somewhere between the two ends of one randomly chosen range.
        _color = Color.Lerp(c.colorA, c.colorB, UnityEngine.Random.value);

        starRef.color = _color.WithAlpha(0);
        _sprite.color = _color.WithAlpha(0);
        _starAnim.StopAndResetFrame();
        state = STATE.rampUp;
        _stateElapsed = 0;
        _sizeElapsed = 0;

        // The peak stretch grows with the time taken to reach it. With initial scale 1,
        // stretchFactor 2, a half time of 0.5 and a fade of 0.2, the peak is 1 + 2 * 0.7 = 2.4.
        _fullScale = _initialScale + (stretchFactor * (_halfTime + timeToFade));
        _scale.x = _initialScale;
        _sprite.scale = _scale;
    }
	
	// Update is called once per frame
	void Update () {

        if (state != STATE.rampDown)
        {
            // The star stops moving once it starts fading out.
            transform.Translate(Vector3.right * _speed * Time.deltaTime);
        }

        // Two clocks run. _sizeElapsed drives the stretch and _stateElapsed drives the alpha
        // states. The whole life lasts fullTime + 2 * timeToFade, for example 1 + 0.4 = 1.4 s.
        _stateElapsed += Time.deltaTime;
        _sizeElapsed += Time.deltaTime;
        float value = 0;
        switch (state)
        {
            case STATE.rampUp:
            case STATE.fullUp:
                // Growth lasts halfTime + timeToFade, which is the length of rampUp plus fullUp,
                // so the peak roughly meets the switch to fullDown.
                _scale.x = Mathf.Lerp(_initialScale, _fullScale, (_sizeElapsed / (_halfTime + timeToFade)));
                if (_sizeElapsed >= _halfTime + timeToFade)
                {
                    _scale.x = _fullScale;
                    _sizeElapsed = 0;
                }
                break;
            case STATE.fullDown:
            case STATE.rampDown:
                // Shrinking mirrors the growth over the same time and then stays at the initial
                // scale.
                _scale.x = Mathf.Lerp(_fullScale, _initialScale, (_sizeElapsed / (_halfTime + timeToFade)));
                if (_sizeElapsed >= _halfTime + timeToFade)
                {
                    _scale.x = _initialScale;
                }
                break;
        }

        switch (state)
        {
            case STATE.rampUp:
                value = Mathf.Lerp(0, fullAlpha, (_stateElapsed / timeToFade));
                if (_stateElapsed >= timeToFade)
                {
                    _stateElapsed = 0;
                    value = fullAlpha;
                    state = STATE.fullUp;
                }
                break;
            case STATE.fullUp:
                value = fullAlpha;
                if (_stateElapsed >= _halfTime)
                {
                    _stateElapsed = 0;
                    state = STATE.fullDown;
                }
                break;
            case STATE.fullDown:
                value = fullAlpha;
                if (_stateElapsed >= _halfTime)
                {
                    _stateElapsed = 0;
                    state = STATE.rampDown;
                    // The second sprite's animation starts together with the fade-out; OnSpawned
                    // stops and rewinds it for the next use.
                    _starAnim.Play();
                }
                break;
            case STATE.rampDown:
                value = Mathf.Lerp(fullAlpha, 0, (_stateElapsed / timeToFade));
                if (_stateElapsed >= timeToFade)
                {
                    if (!_debug)
                    {
                        // The star leaves once the fade-out reaches zero alpha.
                        PathologicalGames.PoolManager.Pools["Particles"].Despawn(transform);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
                break;
        }

        // Both sprites always share the same color and alpha.
        _sprite.color = _color.WithAlpha(value);
        starRef.color = _color.WithAlpha(value);
        _sprite.scale = _scale;
    }

}
