/*
 * Hides every listed sprite, then on each spawn reveals a random number of them, from min to max.
 * Start clamps max to the array length and min to at least 0, and copies the array into a list.
 * OnSpawned reorders that list so that a random subset ends up first. OnDespawned hides them all
 * again so the next spawn starts from none.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomGroupEnable : MonoBehaviour {
    public tk2dBaseSprite[] sprites;
    public int min = 0;
    public int max = 1;

    private List<tk2dBaseSprite> _spriteList = new List<tk2dBaseSprite>();

	// Use this for initialization
	void Start () {
        if (sprites == null || sprites.Length < 1)
        {
            // With no sprites the whole object is deactivated.
            gameObject.SetActive(false);
        }
        else if (max > sprites.Length)
        {
            max = sprites.Length;
        }

        if (min < 0)
        {
            min = 0;
        }

        foreach (tk2dBaseSprite spr in sprites)
        {
            _spriteList.Add(spr);
            spr.renderer.enabled = false;
        }

        if (Time.time == 0)
        {
            OnSpawned();
        }
	}

    void OnSpawned()
    {
        // The integer Random.Range excludes its upper bound, so the +1 makes max reachable: min 0
        // and max 2 give 0, 1 or 2.
        int revealAmount = Random.Range(min, max + 1);
        if (revealAmount > 0)
        {
            // After Shuffle reorders the list, the first revealAmount entries are the ones shown.
            _spriteList.Shuffle();
            for (int i = 0; i < revealAmount; i++)
            {
                _spriteList[i].renderer.enabled = true;
            }
        }
    }

    void OnDespawned()
    {
        foreach (tk2dBaseSprite spr in sprites)
        {
            spr.renderer.enabled = false;
        }
    }
}
