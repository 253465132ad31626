/*
 * Randomizes a background sprite when it is spawned: rotation, uniform scale, horizontal flip and
 * a paired main and tint color. It can also fade the sprite toward minAlpha while the ship moves
 * to a delivery, and back when it moves away. Update starts at most one Fade coroutine at a time,
 * guarded by _isChanging. AdjustAlpha applies the value to the main sprite and, when
 * rescaleTintObject is set, the tint sprite.
 */
using UnityEngine;
using System.Collections;

public class BackgroundObject : MonoBehaviour 
{
    /// <summary>
    /// One entry is picked per spawn, and its two colors are applied together.
    /// </summary>
    [System.Serializable]
    public class COLORS
    {
        public Color mainColor = Color.white;
        public Color tintColor = Color.white;
        
    }
    public bool randomRotation;
    public COLORS[] colorVariations;
    public Transform tintObject;
    public bool rescaleTintObject;
    /// <summary>
    /// x is the minimum and y the maximum uniform scale. The default gives a scale of 1.
    /// </summary>
    public Vector2 scaleVariation = Vector2.one;

    public bool fadeOnDelivery;

    [Range(0, 1)]
    public float minAlpha;
    public float fadeOnDeliveryTime = 1;

    /// <summary>
    /// This is the resting alpha that fades return to. It is captured from the sprite in Start, or
    /// on spawn if it is still zero or less.
    /// </summary>
    private float _alpha;
    private tk2dBaseSprite _mainSprite, _tintSprite;
    private Vector3 _rotation = Vector3.zero;
    private bool _isChanging;

    void Awake()
    {
        _mainSprite = GetComponent<tk2dBaseSprite>();
        if (tintObject != null)
            _tintSprite = tintObject.GetComponent<tk2dBaseSprite>();
    }

    void Start()
    {
        _alpha = _mainSprite.color.a;
    }

    void Update()
    {
        // One fade runs at a time, and only while the alpha is not yet at the delivery state's
        // target.
        if (fadeOnDelivery && !_isChanging)
        {
            // Arriving at a delivery fades down to minAlpha, and leaving fades back up to the
            // resting alpha.
            if (GameManager.StarShip.speedState == Starship.SPEEDSTATE.moveToPizza && _mainSprite.color.a != minAlpha)
            {
                StartCoroutine(Fade(true));
            }
            else if (GameManager.StarShip.speedState == Starship.SPEEDSTATE.moveFromPizza && _mainSprite.color.a != _alpha)
            {
                StartCoroutine(Fade(false));
            }
        }
    }

    IEnumerator Fade(bool start)
    {
        _isChanging = true;
        float elapsed = 0;
        while (elapsed < fadeOnDeliveryTime)
        {
            elapsed += Time.deltaTime;
            if (start)
            {
                // For example, a resting alpha of 1, minAlpha 0.2 and a 1-second time give 0.6 at
                // 0.5 seconds.
                AdjustAlpha( Mathf.Lerp(_alpha, minAlpha, elapsed / fadeOnDeliveryTime) );
            }
            else
            {
                AdjustAlpha( Mathf.Lerp(minAlpha, _alpha, elapsed / fadeOnDeliveryTime) );
            }
            yield return null;
        }

        // Setting the exact target also covers a fadeOnDeliveryTime of zero or less, when the loop
        // never runs.
        if (start)
        {
            AdjustAlpha( minAlpha );
        }
        else
        {
            AdjustAlpha( _alpha );
        }
        
        _isChanging = false;
    }

    void AdjustAlpha(float a)
    {
        _mainSprite.color = _mainSprite.color.WithAlpha(a);
        // The tint sprite follows the fade only when rescaleTintObject is set.
        if (rescaleTintObject && _tintSprite != null)
        {
            _tintSprite.color = _tintSprite.color.WithAlpha(a);
        }
    }

    void OnDespawned()
    {
        // A fade stopped here leaves _isChanging true until OnSpawned clears it.
        StopAllCoroutines();
    }

    void OnSpawned()
    {
        if (randomRotation)
        {
            _rotation.z = Random.Range(0f, 360f);
            transform.rotation = Quaternion.Euler(_rotation);
            if (tintObject != null)
            {
                // A rescaled tint gets its own random angle. Otherwise it is reset to no world
                // rotation.
                if (rescaleTintObject)
                {
                    _rotation.z = Random.Range(0f, 360f);
                    tintObject.rotation = Quaternion.Euler(_rotation);
                }
                else
                {
                    tintObject.rotation = Quaternion.identity;
                }
            }
        }



        if (_mainSprite != null)
        {
            float scale = Random.Range(scaleVariation.x, scaleVariation.y);
            _mainSprite.scale = new Vector3(scale, scale, 1);

            bool flip = false;
            // The integer Random.Range excludes the maximum, so this is 0 or 1, a one-in-two
            // chance of flipping.
            int mod = Random.Range(0, 2);
            if (mod == 1)
            {
                flip = true;
            }
            _mainSprite.FlipX = flip;

            if (colorVariations != null && colorVariations.Length > 0)
            {
                int choice = Random.Range(0, colorVariations.Length);
                _mainSprite.color = colorVariations[choice].mainColor;
                if (_tintSprite != null)
                {
                    _tintSprite.color = colorVariations[choice].tintColor;
                }
            }

            // Start with alpha at main alpha ... not including fades because they might get mixed up with fading when hiding PizzaOnBack
            if (_alpha <= 0)
                _alpha = _mainSprite.color.a;
            // The chosen color's own alpha is replaced by the resting alpha.
            _mainSprite.color = _mainSprite.color.WithAlpha(_alpha);
            if (rescaleTintObject && _tintSprite != null)
            {
                _tintSprite.scale = new Vector3(scale, scale, 1);
                _tintSprite.color = _tintSprite.color.WithAlpha(_alpha);
            }
        }

        _isChanging = false;

    }
}
