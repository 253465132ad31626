/*
 * Controls a pooled ambient glow sprite that, on each spawn, picks a depth layer, a movement
 * pattern and a blink mode. It then animates position and alpha every frame until it drops far
 * below the ship. OnSpawned applies the chosen layer's z, scale and alpha, and seeds either the
 * drift direction or the ping-pong origin along with the blink timing. Update moves the object and
 * calls Blink, which fades alpha between the blink limits using GameManager.TimeTime. removeCheck
 * returns it to the "Ambient" pool, and OnDespawned clears startTime so timing restarts on reuse.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Starglow : MonoBehaviour {
    public enum MOVEPATTERN {
        unmoving,
        drift,
        pingPong
    }

    [System.Serializable]
    public class DIST {
        public float distance;
        public float scale;
        public float alpha;
        public bool defaultDist;
        public string notes;
    }
    public DIST[] distOptions;
    
    public MOVEPATTERN movePattern;
    public enum BLINK {
        constant,
        pulse,
        flicker
    }
    public BLINK blink;


    // VARS
    // Layer dist and alpha
    public bool randomDist = true;
    private DIST _selectedDist;
    
    // Movement
    public float moveSpeed = 10f;
    public bool randomMovement = true;
    private Vector3 _driftDir;
    public float pingRange = 30f;
    
    // Blink
    public float minBlinkAlpha = 0.2f;
    public float maxBlinkAlpha = 1f;
    public bool randomBlink = true;
    /// <summary>
    /// Alpha the current fade starts from; each leg lerps from here to minBlinkAlpha or
    /// maxBlinkAlpha.
    /// </summary>
    private float _currentAlpha;
    private bool _blinkOut = true;
    private float delta;

    // Blink Pulse
    private const float pulseMin = 2f;
    private const float pulseMax = 5f;

    // Blink Flicker
    private const float flickerMin = 0.05f;
    private const float flickerMax = 1.5f;

    /// <summary>
    /// A value of -1 means no fade has started yet, and Blink replaces it with the current time on
    /// its first call.
    /// </summary>
    private float startTime = -1;
    private tk2dSprite _sprite;

    // Ping Pong 
    private float startPos;
    private int pingCoef;
    private float blinkTime;

	void Awake () {
        _sprite = GetComponent<tk2dSprite>();
        // An instance that is already active gets the same setup here that a pooled spawn would
        // give it.
        if (gameObject.activeSelf) {
            OnSpawned();
        }
	}

    void Update() {
        delta = Time.deltaTime;
        if (movePattern == MOVEPATTERN.drift) {
            transform.Translate(_driftDir * moveSpeed * delta);
        } else if (movePattern == MOVEPATTERN.pingPong) {
            // PingPong bounces between 0 and pingRange, and pingCoef picks the side; for example,
            // startPos 10, pingRange 30 and a coefficient of -1 keep x between -20 and 10 while y
            // falls at moveSpeed per second.
            float dist = startPos + Mathf.PingPong(GameManager.TimeTime*moveSpeed, pingRange)*pingCoef;
            transform.position = new Vector3(dist, transform.position.y - moveSpeed * delta, transform.position.z);
        }

        Blink();
    }

    void Blink() {
        if (startTime == -1) {
            startTime = GameManager.TimeTime;
        }

        if (blink != BLINK.constant) {
            // t is the fraction of blinkTime passed since the fade began; for example, 1 second
            // into a 4-second pulse gives 0.25.
            float t = (GameManager.TimeTime - startTime) / blinkTime;
            if (_blinkOut) {
                _sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(_currentAlpha, minBlinkAlpha, t));
                // The fade ends once t reaches 1, where Lerp has clamped to the end value.
                if (t >= 1f) {
                    if (blink == BLINK.flicker) {
                        // Flicker re-rolls its duration on every leg, while pulse keeps the
                        // duration chosen at spawn.
                        blinkTime = Random.Range(flickerMin, flickerMax);
                    }
                    startTime = GameManager.TimeTime;
                    // The next leg starts from the value just reached, so there is no jump in
                    // alpha.
                    _currentAlpha = minBlinkAlpha;
                    _blinkOut = false;
                }
            } else {
                _sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(_currentAlpha, maxBlinkAlpha, t));
                if (t >= 1f) {
                    if (blink == BLINK.flicker) {
                        blinkTime = Random.Range(flickerMin, flickerMax);
                    }
                    startTime = GameManager.TimeTime;
                    _currentAlpha = maxBlinkAlpha;
                    _blinkOut = true;
                }
            }
        }
    }

    void OnSpawned() {
        // Dist/Alpha
        if (randomDist) {
            int rand = Random.Range(0, distOptions.Length);
            _selectedDist = distOptions[rand];
        } else {
            // Takes the first option marked defaultDist.
            foreach(DIST dist in distOptions) {
                if (dist.defaultDist) {
                    _selectedDist = dist;
                    break;
                }
            }
        }

        // Movement
        if (randomMovement) {
            // The integer range 1 to 4 yields 1, 2 or 3, each with a one-third chance.
            int rand = Random.Range(1, 4);
            if (rand == 1) {
                movePattern = MOVEPATTERN.unmoving;
            } else if (rand == 2) {
                movePattern = MOVEPATTERN.drift;
            } else {
                movePattern = MOVEPATTERN.pingPong;
            }
        }

        // Blink
        if (randomBlink) {
            int rand = Random.Range(1, 4);
            if (rand == 1) {
                blink = BLINK.constant;
            } else if (rand == 2) {
                blink = BLINK.pulse;
            } else {
                blink = BLINK.flicker;
            }
        }

        // Send to layers
        transform.position = new Vector3(transform.position.x, transform.position.y, _selectedDist.distance);
        _sprite.scale = new Vector3(_selectedDist.scale, _selectedDist.scale, 1);
        _sprite.color = _sprite.color.WithAlpha(_selectedDist.alpha);

        // Movement
        if (movePattern == MOVEPATTERN.drift) {
            // The point lies inside the unit circle, so its length is at most 1 and the drift
            // speed ranges from zero up to moveSpeed.
            Vector2 rand = Random.insideUnitCircle;
            _driftDir = new Vector3(rand.x, rand.y, 0f);
        } else if (movePattern == MOVEPATTERN.pingPong) {
            startPos = transform.position.x;

            int coef = Random.Range(1, 3);
            if (coef == 1) {
                pingCoef = 1;
            } else {
                pingCoef = -1;
            }
        }

        // Blink
        if (blink != BLINK.constant) {
            // The starting alpha is clamped into the blink limits; for example, a layer alpha of
            // 0.1 with a minimum of 0.2 starts at 0.2.
            _currentAlpha = _selectedDist.alpha;
            if (_currentAlpha < minBlinkAlpha) {
                _currentAlpha = minBlinkAlpha;
            } else if (_currentAlpha > maxBlinkAlpha) {
                _currentAlpha = maxBlinkAlpha;
            }

            // A start below 0.5 fades up first; otherwise the default fade-out runs first.
            if (_currentAlpha < 0.5f) {
                _blinkOut = false;
            }

            if (blink == BLINK.pulse) {
                blinkTime = Random.Range(pulseMin, pulseMax);
            } else {
                blinkTime = Random.Range(flickerMin, flickerMax);
            }
        }

        StartCoroutine(removeCheck());
    }

    void OnDespawned() {
        startTime = -1;
        StopAllCoroutines();
    }

    IEnumerator removeCheck() {
        while(true) {
            int i = 0;
            // Twelve waiting frames plus the yield after the check mean a distance check runs
            // every 13 frames.
            while(i < 12) {
                yield return null;
                ++i;
            }

            if ((GameManager.StarShipHeight - transform.position.y) > GameManager.DestroyYOffset) {
                PoolManager.Pools["Ambient"].Despawn(transform);
            }

            yield return null;
        }
    }

    public void ForceDespawn() {
        // Despawns only while active, so a call on an instance already back in the pool does
        // nothing.
        if (gameObject.activeSelf) {
            PoolManager.Pools["Ambient"].Despawn(transform);
        }
    }
}
