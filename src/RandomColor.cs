/*
 * Gives one sprite, or every sprite under this object, a color picked at random from colors. This
 * happens on scene load and on each pool spawn, and also in edit mode. When multi is set, all
 * children get the same single pick. Awake disables the component when there is nothing to color
 * or no colors.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RandomColor : MonoBehaviour {
    public Color[] colors;
    public bool multi;

    private tk2dBaseSprite _sprite;
    private tk2dBaseSprite[] _sprites;
    private float _adjuster = .001f;

    void Awake()
    {
        if (multi)
        {
            _sprites = GetComponentsInChildren<tk2dBaseSprite>();
        }
        else
        {
            _sprite = GetComponent<tk2dBaseSprite>();
        }
        

        if ((!multi && _sprite == null) || (multi && _sprites == null) || colors == null || colors.Length < 1)
        {
            // Disabling stops Start from running; Adjust is public, though, and still reads colors
            // and the cached sprites if called directly.
            enabled = false;
        }
    }

	// Use this for initialization
	void Start () {
	    if (Time.time == 0)
        {
            OnSpawned();
        }
	}

    void OnSpawned()
    {
        Adjust();
    }

    public void Adjust()
    {
        if (multi)
        {
            // The integer Random.Range excludes its upper bound, so every index from 0 to Length -
            // 1 can be picked.
            Color c = colors[Random.Range(0, colors.Length)];
            foreach (tk2dBaseSprite curSpr in _sprites)
            {
                curSpr.color = c;
            }
        }
        else
        {
            _sprite.color = colors[Random.Range(0, colors.Length)];
        }

        // The sign flips after every call, so x alternates between +0.001 and back and never
        // drifts more than 0.001 from where it started.
        transform.position = new Vector3(transform.position.x + _adjuster, transform.position.y, transform.position.z);
        _adjuster *= -1;
    }
}
