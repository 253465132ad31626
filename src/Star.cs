/*
 * Sets up a pooled background star that randomizes its look on each spawn and despawns itself once
 * it falls far enough below the ship. OnSpawned sets rotation, scale, a color from a random range
 * and an optional starting alpha, then starts the Blink and DistCheck coroutines. OnDespawned
 * stops both coroutines, so a reused instance starts fresh on its next spawn.
 */
using UnityEngine;
using System.Collections;

public class Star : MonoBehaviour {
    [System.Serializable]
    public class ColorRange {
        public Color minColor = Color.white;
        public Color maxColor = Color.white;
    }
    public ColorRange[] colorRange;
    public bool hasBlink;
    public float blinkPauseTime;
    public float scaleVariation;
    public bool randomRotation = true;
    public bool hasColorRange = true;
    public float maxAlpha = 1f;
    public float minAlpha = 0.25f;
    public float blinkChangeTime = 1f;

    private tk2dBaseSprite _sprite;
    /// <summary>
    /// Number of frames to wait between distance checks, rolled as 20 to 29 per spawn so that stars
    /// do not all check on the same frame.
    /// </summary>
    private int _randFrameCheck;
    private float _defaultScale;
    private Vector3 rot = Vector3.zero;

    void Awake() {
        _sprite = GetComponent<tk2dBaseSprite>();
        // Captured before any spawn alters the scale, so variation is always centred on the
        // prefab's own scale and never compounds.
        _defaultScale = _sprite.scale.x;
    }

	void OnSpawned () {
        _randFrameCheck = Random.Range(20, 30);

        if (randomRotation) {
            rot.z = Random.Range(0f, 359f);
            transform.rotation = Quaternion.Euler(rot);
        }

        if (scaleVariation > 0) {
            // For example, a default of 1 with a variation of 0.2 gives a uniform x/y scale
            // between 0.8 and 1.2, and z is kept as it was.
            float randomScale = Random.Range(_defaultScale - scaleVariation, _defaultScale + scaleVariation);
            _sprite.scale = new Vector3(randomScale, randomScale, _sprite.scale.z);
        }

        if (hasColorRange && colorRange.Length > 0) {
            // Picks one range uniformly, then a random point between its min and max colours.
            int randomColorRange = Random.Range(0, colorRange.Length);
            float randomColor = Random.value;

            _sprite.color = Color.Lerp(colorRange[randomColorRange].minColor, colorRange[randomColorRange].maxColor, randomColor);
        }

        if (hasBlink && blinkChangeTime > 0) {
            int startAlpha = Random.Range(0, 2);
            if (startAlpha == 0) {
                _sprite.color = _sprite.color.WithAlpha(maxAlpha);
            } else {
                _sprite.color = _sprite.color.WithAlpha(minAlpha);
            }

            StartCoroutine(Blink());
        }

        StartCoroutine(DistCheck());
	}

    IEnumerator Blink() {
        float elapsed = 0f;

        bool changing = true;
        bool increasing = true;
        // A star that starts exactly at maxAlpha fades down first; any other start fades up from
        // minAlpha.
        if (_sprite.color.a == maxAlpha) {
            increasing = false;
        }

        while(true) {
            elapsed += Time.deltaTime;

            if (changing) {
                if (increasing) {
                    _sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(minAlpha, maxAlpha, elapsed/blinkChangeTime));
                } else {
                    _sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(maxAlpha, minAlpha, elapsed/blinkChangeTime));
                }

                if (elapsed >= blinkChangeTime) {
                    if (increasing) {
                        increasing = false;
                    } else {
                        increasing = true;
                    }

                    // With no pause time, changing stays true and the next fade begins immediately
                    // after this one.
                    if (blinkPauseTime > 0) {
                        changing = false;
                    }

                    elapsed = 0f;
                }
            } else {
                if (elapsed >= blinkPauseTime) {
                    changing = true;
                    elapsed = 0f;
                }
            }
            
            yield return null;
        }
    }

    IEnumerator DistCheck() {
        while(true) {
            int i = 0;
            // The wait lasts _randFrameCheck frames, and the yield after the check adds one more
            // frame to each cycle.
            while(i < _randFrameCheck) {
                yield return null;
                ++i;
            }

            // Once the star sits more than DestroyYOffset below the ship height, it returns to the
            // "Particles" pool.
            if (GameManager.StarShipHeight - transform.position.y > GameManager.DestroyYOffset) {
                PathologicalGames.PoolManager.Pools["Particles"].Despawn(transform);
            }
            yield return null;
        }
    }

    void OnDespawned() {
        StopAllCoroutines();
    }
}
