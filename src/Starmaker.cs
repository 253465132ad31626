/*
 * Spawns background stars at random intervals just above the visible area while the game is in a
 * flying state. Start builds cumulative weight bands for the layers and splits the screen width
 * into equal columns. SpawnStar picks a column while avoiding the previous one, picks a layer by
 * weighted roll and a prefab within it, and then spawns that prefab from the "Particles" pool.
 * Modifier shortens the interval while it is active.
 */
using UnityEngine;

public class Starmaker : MonoBehaviour {
    [System.Serializable]
    public class LAYER {
        public string label;
        public Star[] prefabs;
        /// <summary>
        /// Relative weight of this layer against the sum of all layer rates.
        /// </summary>
        public int rate;

        /// <summary>
        /// Inclusive bounds of this layer's band within 1.._fullRate, filled in by Start.
        /// </summary>
        [HideInInspector]public int _lowRate;
        [HideInInspector]public int _highRate;
    }
    public LAYER[] layers;
    private int _fullRate;

    public int quadrants = 5;               // number of columns we'll have in the screen
    private float[] quadrantEnds;           // x-position where each quadrant ends
   
    public float minTimeBetween = 0.1f;
    public float maxTimeBetween = 0.3f;
    public float oldGenModifier = 2.0f;

    private float _timeBetween;

    private float _elapsed;

    public Transform spawnPosY;
    public float offset = 50f;

    private int _previousQuadrant = -1;

    void Start() {
        if (layers == null || layers.Length == 0 || quadrants < 1) {
            enabled = false;
            return;
        }

        if (!GameManager.NewGen) {
            // With the default modifier of 2, the spawn interval doubles when NewGen is off.
            minTimeBetween *= oldGenModifier;
            maxTimeBetween *= oldGenModifier;
        }

        // Places the spawn height offset units above the top of the visible area.
        spawnPosY.position = new Vector3(spawnPosY.position.x, GameManager.RealBoundsTopRight.y + offset, spawnPosY.position.z);

        // For example, rates 3, 1 and 6 give bands 1–3, 4–4 and 5–10, with _fullRate 10; a layer
        // with rate 0 ends up with a low bound above its high bound, so it is never chosen.
        for (int i = 0; i < layers.Length; ++i) {
            if (i == 0) {
                layers[i]._lowRate = 1;
            } else {
                layers[i]._lowRate = _fullRate + 1;
            }
            _fullRate += layers[i].rate;
            layers[i]._highRate = _fullRate;
        }

        // columns, go from one side of the screen to the other
        quadrantEnds = new float[quadrants];
        float range = GameManager.RealBoundsTopRight.x - GameManager.RealBoundsOrigin.x;
        range /= quadrants;
        for (int i = 0; i < quadrantEnds.Length; ++i) {
            if (i == 0) {
                quadrantEnds[i] = GameManager.RealBoundsOrigin.x + range;
            } else {
                quadrantEnds[i] = quadrantEnds[i - 1] + range;
            }

            // The last column is pinned exactly to the right edge, so rounding in the repeated
            // additions cannot leave a gap.
            if (i == quadrantEnds.Length - 1) {
                quadrantEnds[i] = GameManager.RealBoundsTopRight.x;
            }
        }

        _timeBetween = Random.Range(minTimeBetween, maxTimeBetween);
    }

    void Update() {
        if (GameManager.GameState == GameManager.GAMESTATES.flyingNormal || GameManager.GameState == GameManager.GAMESTATES.flyingDelivery) {
            _elapsed += Time.deltaTime;

            if (_elapsed > _timeBetween) {
                SpawnStar();
                // freewayMod scales both bounds; the new value takes effect from the next interval
                // rolled here, not the current one.
                _timeBetween = Random.Range(minTimeBetween * freewayMod, maxTimeBetween * freewayMod);
                _elapsed = 0;
            }
        }
    }

    private float freewayMod = 1f;
    public void Modifier(bool start, float mod) {
        if (start) {
            // For example, a mod of 1 gives 0.5 and halves the spawn interval, while a mod of 0
            // leaves the interval unchanged.
            freewayMod = 1f/((1f + mod));
        } else {
            freewayMod = 1f;
        }
    }

    void SpawnStar() {
        int quad = Random.Range(0, quadrantEnds.Length);
        // Repeating the last column is avoided when there is more than one: an edge jumps by 1 to
        // quadrants-1 columns, and a middle column moves one step either way.
        if (quad == _previousQuadrant && quadrantEnds.Length > 1) {
            int number = 0;
            if (quad == quadrantEnds.Length - 1) {
                number = Random.Range(1, quadrantEnds.Length);
                quad -= number;
            } else if (quad == 0) {
                number = Random.Range(1, quadrantEnds.Length);
                quad += number;
            } else {
                number = Random.Range(0, 2);
                if (number == 0) {
                    quad++;
                } else {
                    quad--;
                }
            }
        }
        _previousQuadrant = quad;
        
        float lowX = GameManager.RealBoundsOrigin.x;
        // Column 0 starts at the left screen edge, and each later column starts where the previous
        // one ends.
        if (quad > 0) {
            lowX = quadrantEnds[quad - 1];
        }

        Vector3 starPos = new Vector3(Random.Range(lowX, quadrantEnds[quad]), spawnPosY.position.y, spawnPosY.position.z);
        
        // Rolls 1.._fullRate inclusive; in the example above, a roll of 4 selects the second
        // layer. If every rate is 0, the roll is 1, no band matches and nothing spawns.
        int layerRand = Random.Range(1, _fullRate + 1);
        Star starPrefab = null;

        for (int i = 0; i < layers.Length; ++i) {
            if (layerRand >= layers[i]._lowRate && layerRand <= layers[i]._highRate) {
                int index = 0;
                if (layers[i].prefabs.Length > 1) {
                    index = Random.Range(0, layers[i].prefabs.Length);
                }
                starPrefab = layers[i].prefabs[index];
                break;
            }
        }
        
        if (starPrefab != null) {
            PathologicalGames.PoolManager.Pools["Particles"].Spawn(starPrefab.transform, starPos, Quaternion.identity);
        }
    }
}
