/*
 * Fades a 2D sprite's alpha back and forth between a random upper and a random lower level, with
 * each leg taking the same random duration picked once in Start. Start picks the first direction
 * and the three values from the inspector ranges. Update then lerps alpha over the elapsed time,
 * and at each turnaround it re-rolls only the level it is about to head toward.
 */
using UnityEngine;

public class SpriteFlicker : MonoBehaviour {
    /// <summary>
    /// Each Vector2 is read as (min, max) for Random.Range.
    /// </summary>
    public Vector2 alphaTopRange;
    public Vector2 alphaBottomRange;
    public Vector2 timeRange;

    private float _alphaTop;
    private float _alphaBottom;
    private float _time;

    private float _elapsed;
    private bool _up;
    private tk2dBaseSprite _sprite;

    void Start () {
        _sprite = GetComponent<tk2dBaseSprite>();
        if (_sprite == null) {
            enabled = false;
        }

        // The integer Random.Range excludes its upper bound, so this yields 0 or 1 with equal
        // chance.
        int randStart = Random.Range(0, 2);
        if (randStart == 0) {
            _up = true;
        } else {
            _up = false;
        }

        _alphaTop = Random.Range(alphaTopRange.x, alphaTopRange.y);
        _alphaBottom = Random.Range(alphaBottomRange.x, alphaBottomRange.y);
        _time = Random.Range(timeRange.x, timeRange.y);
    }

    // Update is called once per frame
    void Update () {
        _elapsed += Time.deltaTime;
        if (_up) {
            // On the final frame elapsed/_time passes 1 and Lerp clamps, so alpha settles on the
            // target (for example _time 2 and _elapsed 2.1 give t 1.05 and exactly _alphaTop).
            _sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(_alphaBottom, _alphaTop, _elapsed/_time));
            if (_elapsed >= _time) {
                // Resetting to zero drops the overshoot, so the next leg starts from its
                // beginning.
                _elapsed = 0f;
                _alphaBottom = Random.Range(alphaBottomRange.x, alphaBottomRange.y);
                _up = false;
            }
        } else {
            _sprite.color = _sprite.color.WithAlpha(Mathf.Lerp(_alphaTop, _alphaBottom, _elapsed/_time));
            if (_elapsed >= _time) {
                _elapsed = 0f;
                _alphaTop = Random.Range(alphaTopRange.x, alphaTopRange.y);
                _up = true;
            }
        }
    }
}
