/*
 * While the game is in a flying state, spawns shooting stars from the Particles pool at random
 * intervals. Each star appears at a random x across the view and in a band a quarter of the view
 * height tall, placed relative to the ship's height. Its heading depends on which third of the
 * width it starts in.
 */
using UnityEngine;

public class ShootingStarHandler : MonoBehaviour {
    public Transform shootingStar;
    public Vector2 timeRange;

    private float _timeBetween;
    private float _elapsed;
    private float _firstSplit;
    private float _secondSplit;
    private float _bandHeight;

	// Use this for initialization
	void Start () {
        float width = GameManager.RealBoundsTopRight.x - GameManager.RealBoundsOrigin.x;
        // The two split lines divide the view width into thirds.
        _firstSplit = GameManager.RealBoundsOrigin.x + (width / 3f);
        _secondSplit = GameManager.RealBoundsTopRight.x - (width / 3f) ;
        _bandHeight = (GameManager.RealBoundsTopRight.y - GameManager.RealBoundsOrigin.y) * 0.25f;
        _timeBetween = Random.Range(timeRange.x, timeRange.y);
        // The first wait starts partway through and at least 3 seconds in, so the first star comes
        // sooner. If the rolled interval is under 3 seconds, it comes on the first flying frame.
        _elapsed = _timeBetween * Random.value;
        if (_elapsed < 3)
        {
            _elapsed = 3;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (GameManager.GameState == GameManager.GAMESTATES.flyingDelivery || GameManager.GameState == GameManager.GAMESTATES.flyingNormal)
        {
            // The timer only runs in the flying states, so stars pause outside them.
            _elapsed += Time.deltaTime;
            if (_elapsed >= _timeBetween)
            {
                // The top of the spawn band is the ship's height minus a fixed offset plus the top
                // bound; the band extends _bandHeight below that.
                float starHeight = (GameManager.StarShipHeight - 221.451f) + GameManager.RealBoundsTopRight.y;
                Transform star = PathologicalGames.PoolManager.Pools["Particles"].Spawn(shootingStar, new Vector3(Random.Range(GameManager.RealBoundsOrigin.x, GameManager.RealBoundsTopRight.x), Random.Range(starHeight - _bandHeight, starHeight), 1), Quaternion.identity);
                if (star.position.x >= _secondSplit)
                {
                    // Stars move along local right, so 180–270 degrees sends a star in the right
                    // third left and downward.
                    star.eulerAngles = new Vector3(0, 0, Random.Range(180f, 270f));
                }
                else if (star.position.x >= _firstSplit)
                {
                    // Stars in the middle third may head anywhere between left and right, always
                    // downward.
                    star.eulerAngles = new Vector3(0, 0, Random.Range(180f, 360f));
                }
                else
                {
                    // Stars in the left third head right and downward, from 270 to 360 degrees.
                    star.eulerAngles = new Vector3(0, 0, Random.Range(270f, 360f));
                }

                _elapsed = 0;
                _timeBetween = UnityEngine.Random.Range(timeRange.x, timeRange.y);
            }
        }
	}
}
