/*
 * Plays the reveal of a newly obtained ingredient over the normal and scroll views. TriggerAnim
 * hides those views, resets the tweens and labels, picks the flash colour from bonusType and
 * starts PlayAnim, a 13-step sequence at 0.1 s steps. PlayAnim flashes the crate, builds "YOU
 * GOT...", reveals the icon and name with their tweens, brings back the scroll view while
 * ReduceFontSize shrinks the name, and ends in FinalReset, which restores the normal view and
 * switches the tweens off again. The first reset hides the reveal view a frame late through
 * FakeEnable; later ones hide it at once.
 */
using UnityEngine;
using System.Collections;

public class NewIngredientAnim : MonoBehaviour
{
    public GameObject normalView;
    public GameObject scrollView;
    public GameObject newIngredientView;
    public TweenAlpha[] staticTweens;

    public UISprite activeIcon;
    public UISprite crateColor;
    public UISprite crateWhite;

    public GameObject flashText;
    public TweenAlpha[] flashTextTweens;
    public TweenAlpha crateAlphaTween;
    public TweenScale crateScaleTween;
    public TweenPosition[] zigZagMovers;

    public UILabel youGotLabel;
    public UILabel ingredientNameLabel;

    public TweenPosition ingredientPositionMove;
    public UISprite flashBGSprite;
    public TweenAlpha flashBGAlpha;

    /// <summary>
    /// Flash colour for bonusType 0; types 1 to 5 take their colours from pizzaColorRef.
    /// </summary>
    public Color noBonusColor = new Color(1f, 1f, 1f, 1f);
    public NewPizzaBonusWriter pizzaColorRef;

    private Color defaultIngNameColor;
    bool firstTime = true;

    private void Start()
    {
        // Cached so the name can blink between white and its set colour in steps 8 to 10.
        defaultIngNameColor = ingredientNameLabel.color;
    }

    public void TriggerAnim(string ingredientSprite, string ingredientName, int bonusType)
    {
        normalView.SetActive(false);
        scrollView.SetActive(false);
        // The reveal view replaces both list views until step 11 and FinalReset restore them.
        newIngredientView.SetActive(true);

        crateAlphaTween.ResetToBeginning();
        crateScaleTween.ResetToBeginning();
        ingredientPositionMove.ResetToBeginning();

        activeIcon.enabled = false;
        crateColor.enabled = true;
        crateWhite.enabled = false;
        flashBGSprite.enabled = false;
        flashText.SetActive(false);
        youGotLabel.enabled = true;
        youGotLabel.text = "YOU GOT";

        ingredientNameLabel.enabled = false;
        // The name stays hidden until step 7 and starts at size 64, which ReduceFontSize brings
        // down toward 32.
        ingredientNameLabel.text = ingredientName + "!";
        ingredientNameLabel.fontSize = 64;

        // Tweens are rewound and disabled here so none plays until step 7 starts them.
        for (int i = 0; i < staticTweens.Length; i++)
        {
            staticTweens[i].ResetToBeginning();
            staticTweens[i].enabled = false;
        }

        // Only the zigzag movers run from the start of the reveal.
        for (int i = 0; i < zigZagMovers.Length; i++)
        {
            zigZagMovers[i].enabled = true;
            zigZagMovers[i].ResetToBeginning();
            zigZagMovers[i].PlayForward();
        }

        // A bonusType outside 0 to 5 leaves the flash colour from the previous reveal.
        switch (bonusType)
        {
            case 0:
                flashBGSprite.color = noBonusColor;
                break;

            case 1:
                flashBGSprite.color = pizzaColorRef.colorFuel;
                break;

            case 2:
                flashBGSprite.color = pizzaColorRef.colorSpeed;
                break;

            case 3:
                flashBGSprite.color = pizzaColorRef.colorProt;
                break;

            case 4:
                flashBGSprite.color = pizzaColorRef.colorCash;
                break;

            case 5:
                flashBGSprite.color = pizzaColorRef.colorTip;
                break;
        }

        GameManager.PlaySound("RevealIngredient", null, true, 1f);

        activeIcon.spriteName = ingredientSprite;
        StartCoroutine(PlayAnim());
    }

    private IEnumerator PlayAnim()
    {
        int frames = 0;

        // One step per pass, 0.1 s apart, so the whole sequence takes about 1.3 s; step 12 has no
        // case and only adds the last wait.
        while (frames < 13)
        {
            switch (frames)
            {
                // Steps 0 to 6 swap the coloured and white crates each step, and steps 2, 4 and 6
                // each add a dot, giving "YOU GOT...".
                case 0:
                    crateColor.enabled = false;
                    crateWhite.enabled = true;
                    break;

                case 1:
                    crateColor.enabled = true;
                    crateWhite.enabled = false;
                    break;

                case 2:
                    crateColor.enabled = false;
                    crateWhite.enabled = true;
                    youGotLabel.text += ".";
                    break;

                case 3:
                    crateColor.enabled = true;
                    crateWhite.enabled = false;
                    break;

                case 4:
                    crateColor.enabled = false;
                    crateWhite.enabled = true;
                    youGotLabel.text += ".";
                    break;

                case 5:
                    crateColor.enabled = true;
                    crateWhite.enabled = false;
                    break;

                case 6:
                    crateColor.enabled = false;
                    crateWhite.enabled = true;
                    youGotLabel.text += ".";
                    break;

                // Step 7 keeps the white crate, swaps the "YOU GOT" text for the name and icon,
                // and starts the static, flash-text, crate fade and crate scale tweens from their
                // start.
                case 7:
                    crateColor.enabled = false;
                    crateWhite.enabled = true;

                    activeIcon.enabled = true;
                    youGotLabel.enabled = false;
                    ingredientNameLabel.enabled = true;
                    ingredientNameLabel.color = Color.white;
                    flashBGSprite.enabled = true;
                    flashText.SetActive(true);
                    for (int i = 0; i < staticTweens.Length; i++)
                    {
                        staticTweens[i].enabled = true;
                        staticTweens[i].ResetToBeginning();
                        staticTweens[i].PlayForward();
                    }

                    for (int i = 0; i < flashTextTweens.Length; i++)
                    {
                        flashTextTweens[i].enabled = true;
                        flashTextTweens[i].ResetToBeginning();
                        flashTextTweens[i].PlayForward();
                    }

                    crateAlphaTween.enabled = true;
                    crateAlphaTween.ResetToBeginning();
                    crateAlphaTween.PlayForward();
                    crateScaleTween.enabled = true;
                    crateScaleTween.ResetToBeginning();
                    crateScaleTween.PlayForward();
                    break;

                // Steps 8 to 10 blink the name white and back.
                case 8:
                    ingredientNameLabel.color = defaultIngNameColor;
                    break;

                case 9:
                    ingredientNameLabel.color = Color.white;
                    break;

                // Step 10 fades the flash background and moves the ingredient with their tweens.
                case 10:
                    ingredientNameLabel.color = defaultIngNameColor;
                    flashBGAlpha.enabled = true;
                    flashBGAlpha.ResetToBeginning();
                    flashBGAlpha.PlayForward();
                    ingredientPositionMove.enabled = true;
                    ingredientPositionMove.ResetToBeginning();
                    ingredientPositionMove.PlayForward();
                    break;

                case 11:
                    // Step 11 brings the scroll view back while the name shrinks.
                    scrollView.SetActive(true);
                    StartCoroutine(ReduceFontSize());
                    break;
            }

            frames++;
            yield return new WaitForSeconds(0.1f);
        }

        FinalReset();

        yield break;
    }

    private IEnumerator ReduceFontSize()
    {
        float elapsed = 0f;

        // Lerps the size from 64 to 32 over 0.2 s, rounding each frame, e.g. 0.1 s in gives 48.
        while (elapsed < .2f)
        {
            ingredientNameLabel.fontSize = Mathf.RoundToInt(Mathf.Lerp(64f, 32f, elapsed / .2f));
            elapsed += Time.deltaTime;
            yield return null;
        }
        yield break;
    }

    private void FinalReset()
    {
        normalView.SetActive(true);

        // firstTime is cleared inside FakeEnable, so the delay applies only once.
        if (firstTime)
        {
            StartCoroutine(FakeEnable());
        }
        else
        {
            newIngredientView.SetActive(false);
        }

        // Every tween used by the reveal is switched off, ready for TriggerAnim to rewind them
        // next time.
        for (int i = 0; i < staticTweens.Length; i++)
        {
            staticTweens[i].enabled = false;
        }

        for (int i = 0; i < flashTextTweens.Length; i++)
        {
            flashTextTweens[i].enabled = false;
        }

        for (int i = 0; i < zigZagMovers.Length; i++)
        {
            zigZagMovers[i].enabled = false;
        }

        crateAlphaTween.enabled = false;
        crateScaleTween.enabled = false;
        ingredientPositionMove.enabled = false;
        flashBGAlpha.enabled = false;
    }

    private IEnumerator FakeEnable()
    {
        firstTime = false;
        yield return null;
        newIngredientView.SetActive(false);

        yield break;
    }
}
