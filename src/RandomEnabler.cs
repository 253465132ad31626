/*
 * Decides on start and on each pool spawn whether this sprite is shown and, optionally, which
 * sprite it shows. With no choices, it is shown with probability rate. With choices, Start builds
 * cumulative integer ranges from each weight, and Randomize rolls into them, where a roll beyond
 * the last range hides the sprite. A shown sprite can start the sfxName sound, whose handle is
 * kept so OnDespawned can fade it out. Randomize depends on the ranges Start builds, so Start must
 * run first.
 */
using UnityEngine;

public class RandomEnabler : MonoBehaviour {
    public float rate = 0.5f;
    public string sfxName;
    public Choices[] choices;
    public int blankRate;

    private PlaySoundResult _sfx = null;
    private int fullRate = 0;
    private tk2dBaseSprite _sprite;

    [System.Serializable]
    public class Choices
    {
        public string spriteName;
        public int rate;
        public int __lowRate;
        public int __highRate;
    }

	// Use this for initialization
	void Awake () {
        _sprite = GetComponent<tk2dBaseSprite>();
	}
	
	void Start () {

        if (choices != null && choices.Length > 0)
        {
            foreach (Choices ch in choices)
            {
                // Each choice covers the inclusive range from low to low + rate, and fullRate then
                // steps one past it so the ranges never overlap. For example, rates 3 and 5 give
                // 0–3 and 4–9, and a blankRate of 2 raises fullRate to 13, so rolls 10–12 hide the
                // sprite.
                ch.__lowRate = fullRate;
                fullRate += ch.rate;
                ch.__highRate = fullRate;

                // Because of this step, a choice actually covers rate + 1 roll values, and the
                // blank section covers blankRate + 1.
                fullRate += 1;
            }

            if (blankRate > 0)
            {
                fullRate += blankRate;
                fullRate += 1;
            }
        }

        Randomize();
	}

    void OnSpawned()
    {
        Randomize();
    }

    void OnDespawned()
    {
        if (_sfx != null)
        {
            // Fades the saved sound and drops the handle, so a second despawn does nothing.
            _sfx.ActingVariation.FadeOutNow(1);
            _sfx = null;
        }
    }

    void Randomize()
    {
        if (choices != null && choices.Length > 0)
        {
            // The integer Random.Range excludes fullRate, so rolls run from 0 to fullRate - 1.
            int randomVal = Random.Range(0, fullRate);
            Choices onChoice = null;
            foreach (Choices ch in choices)
            {
                // The first choice whose range holds the roll wins; the loop breaks after it.
                if (randomVal >= ch.__lowRate && randomVal <= ch.__highRate)
                {
                    renderer.enabled = true;
                    onChoice = ch;
                    _sprite.spriteId = _sprite.GetSpriteIdByName(ch.spriteName);

                    if (sfxName != string.Empty)
                    {
                        _sfx = GameManager.PlaySoundAndSave(sfxName, transform, true, 1);
                    }

                    break;
                }
            }

            if (onChoice == null)
            {
                renderer.enabled = false;
            }
        }
        else
        {
            // Random.value lies in [0, 1], so a rate of 0.5 shows the sprite about half the time,
            // and a rate of 1 always shows it.
            float roll = Random.value;
            if(roll <= rate)
            {
                renderer.enabled = true;

                if (sfxName != string.Empty)
                {
                    _sfx = GameManager.PlaySoundAndSave(sfxName, transform, true, 1);
                }
            }
            else
            {
                renderer.enabled = false;
            }
        }
    }
}
