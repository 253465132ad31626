/*
 * Dresses a sprite-built character from one of several weighted Templates and drives its Animator
 * poses. RealSpawnActions picks a template (a forced name first, then a weighted roll over ranges
 * prepared by SetRates, then a uniform pick), assigns head, torso and limb sprites, derives colors
 * from the template's palettes and flags, toggles helmet, hat and accessory, and finally calls
 * SetIdle. Start caches the Animator and the parent's SimpleVertMover, and in the first frame of
 * play it begins the spawn path, which waits three frames before dressing. SetTarget and
 * SetDelivered set animator parameters by startingState, and OnDespawned puts colors, scales and
 * parameters back to neutral.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// With ExecuteInEditMode, Unity calls Start in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class Person : MonoBehaviour
{
    #region Definitions

    /// <summary>
    /// Selects which animator parameters SetIdle, SetTarget and SetDelivered write; the two space
    /// states behave alike in all three methods, and dancing reacts only in SetIdle.
    /// </summary>
    public enum STARTSTATE
    {
        idle,
        walking,
        idleSpace,
        walkingSpace,
        dancing
    }

    #endregion

    #region Members

    #region Public

    /// <summary>
    /// Candidate looks; weighted picks need SetRates to have filled each template's roll range and
    /// __fullRate first.
    /// </summary>
    public Template[] templates;
    /// <summary>
    /// When the first entry is non-empty, one of these names is drawn at random and matched against
    /// Template.name before any weighted roll; a name with no match falls through to the roll.
    /// </summary>
    public string[] forcedNames;
    public STARTSTATE startingState;
    /// <summary>
    /// Animator state that SetIdle crossfades to instead of using the startingState parameters,
    /// whenever it differs from the empty string.
    /// </summary>
    public string forcedStartingPose;
    /// <summary>
    /// Turns the helmet on, swaps weighted picks away from noHelmet templates and limits heads to
    /// those not listed in helmetExceptions.
    /// </summary>
    public bool forceHelmet;
    public SpriteRenderer head;
    public SpriteRenderer upperTorso;
    public SpriteRenderer lowerTorso;
    /// <summary>
    /// Arms, hands, legs and feet each need at least two renderers: index 0 gets the chosen sprite
    /// and color, and index 1 mirrors it.
    /// </summary>
    public SpriteRenderer[] arms;
    public SpriteRenderer[] hands;
    public SpriteRenderer[] legs;
    public SpriteRenderer[] feet;
    public SpriteRenderer hat;
    public SpriteRenderer accessory;
    public SpriteRenderer helmet;
    /// <summary>
    /// Local scale given to both arm renderers when the chosen template sets useGirlScale.
    /// </summary>
    public Vector3 girlScale;
    /// <summary>
    /// Head sprites excluded from the choice while forceHelmet is on; if every head of a template
    /// is listed, the full list is used again.
    /// </summary>
    public Sprite[] helmetExceptions;
    [Range(0f, 1f)]
    public float leftSideTint;
    /// <summary>
    /// Sum of all template spans, written by SetRates; while it is zero, templates are chosen
    /// uniformly.
    /// </summary>
    public int __fullRate;

    #endregion

    #region Private

    /// <summary>
    /// Cached in Start; SetIdle, SetTarget, SetDelivered and OnDespawned all use it, so they depend
    /// on Start having run.
    /// </summary>
    private Animator _animator;
    private SimpleVertMover _mover;

    #endregion

    #endregion

    #region MonoBehaviour Functions

    // Use this for initialization
    void Start()
    {
        _animator = GetComponent<Animator>();

        // The mover is looked up on the parent only, so a person with no parent has none and
        // SetDelivered skips stopping it.
        if (transform.parent != null)
            _mover = transform.parent.GetComponent<SimpleVertMover>();

        // Time.time is zero only during the first frame of play, so only people present at startup
        // begin the spawn path from here.
        if (Time.time == 0f)
            OnSpawned();
    }

    #endregion

    #region Events

    private void OnSpawned()
    {
        StartCoroutine(SpawnDelayAction());
    }

    /// <summary>
    /// Yields null three times, so RealSpawnActions runs three frames after OnSpawned.
    /// </summary>
    private IEnumerator SpawnDelayAction()
    {
        for (int i = 0; i < 3; ++i)
            yield return null;

        RealSpawnActions();
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Lays the templates out on one integer line: each gets the inclusive range low to low + rate,
    /// and the next starts one past that high end, so a template covers rate + 1 values. Example
    /// with rates 2 and 3: the first covers 0..2, the second 3..6, __fullRate becomes 7, and a roll
    /// of 0..6 gives them 3 and 4 chances. The ranges go stale if templates or rates change until
    /// this runs again.
    /// </summary>
    public void SetRates()
    {
        int rateCount = 0;
        for (int i = 0; i < templates.Length; ++i)
        {
            templates[i].__realLowRate = rateCount;
            rateCount += templates[i].rate;
            templates[i].__realHighRate = rateCount;
            rateCount++;
        }
        __fullRate = rateCount;
    }

    /// <summary>
    /// Chooses a template, then sets sprites, colors and extras in a fixed order: colors read the
    /// chosen template, and limb colors read the head and torso results, so the steps cannot be
    /// freely reordered. A renderer whose color source stays unset keeps the color it already had,
    /// which OnDespawned resets to white.
    /// </summary>
    public void RealSpawnActions()
    {
        Template temp = null;

        // A forced name counts only if the array is non-empty and its first entry is not empty;
        // the name is then drawn uniformly from the whole array.
        if(forcedNames  != null && forcedNames.Length > 0 && forcedNames[0] != string.Empty)
        {
            int nameIndex = Random.Range(0, forcedNames.Length);
            for(int i = 0; i < templates.Length; ++i)
            {
                if(templates[i].name == forcedNames[nameIndex])
                {
                    temp = templates[i];
                    break;
                }
            }
        }

        // Reached when no forced name was given or none matched a template.
        if(temp == null)
        {
            if (__fullRate > 0)
            {
                // Integer Random.Range excludes its upper bound, so the roll runs 0 to __fullRate
                // - 1, which the last template's high end covers.
                int theDice = Random.Range(0, __fullRate);

                for (int i = 0; i < templates.Length; ++i)
                {
                    // Ranges are inclusive at both ends and do not overlap, so the first match is
                    // the only one.
                    if (theDice >= templates[i].__realLowRate && theDice <= templates[i].__realHighRate)
                    {
                        // With forceHelmet, a noHelmet template is swapped for its next neighbour,
                        // or the previous one when it is last; the neighbour is not checked for
                        // noHelmet itself.
                        if (forceHelmet && templates[i].noHelmet)
                        {
                            if(i < templates.Length - 1)
                            {
                                temp = templates[i + 1];
                            } else
                            {
                                temp = templates[i - 1];
                            }
                        } else
                        {
                            temp = templates[i];
                        }
                        

                        break;
                    }
                }
            }
            else
            {
                // Uniform fallback used while SetRates has not produced a positive total.
                temp = templates[Random.Range(0, templates.Length)];
            }
        }
        
        // Exception filtering applies only when forceHelmet is on, the template does not opt out
        // through ignoreForceHelmet and exceptions exist; otherwise any head of the template may
        // be picked.
        if(forceHelmet && !temp.ignoreForceHelmet && helmetExceptions != null && helmetExceptions.Length > 0)
        {
            // Scratch array as long as heads; remCount is the index of the last kept sprite, so -1
            // means nothing kept yet.
            Sprite[] remainingHelmets = new Sprite[temp.heads.Length];
            int remCount = -1;

            for (int i = 0; i < temp.heads.Length; ++i)
            {
                bool add = true;

                for (int j = 0; j < helmetExceptions.Length; ++j)
                {
                    if (helmetExceptions[j] == temp.heads[i])
                    {
                        add = false;
                        break;
                    }
                }

                if (add)
                {
                    remCount++;
                    remainingHelmets[remCount] = temp.heads[i];
                }
            }

            // Every head was an exception, so the full list is used rather than leaving no choice.
            if(remCount < 0)
            {
                head.sprite = temp.heads[Random.Range(0, temp.heads.Length)];
            } else
            {
                // Copies the kept prefix into an exact-size array so the roll only covers filled
                // slots. Example: heads A, B, C with B excepted keeps A and C, remCount 1, and
                // picks from two.
                Sprite[] finalHelmets = new Sprite[remCount + 1];
                for(int i = 0; i < finalHelmets.Length; ++i)
                {
                    finalHelmets[i] = remainingHelmets[i];
                }
                head.sprite = finalHelmets[Random.Range(0, finalHelmets.Length)];
            }
        } else
        {
            head.sprite = temp.heads[Random.Range(0, temp.heads.Length)];
        }
        
        // Each body part draws from its own template array independently, so every one of these
        // arrays needs at least one sprite.
        upperTorso.sprite = temp.upperTorsos[Random.Range(0, temp.upperTorsos.Length)];
        lowerTorso.sprite = temp.lowerTorsos[Random.Range(0, temp.lowerTorsos.Length)];
        
        arms[0].sprite = temp.arms[Random.Range(0, temp.arms.Length)];
        hands[0].sprite = temp.hands[Random.Range(0, temp.hands.Length)];
        legs[0].sprite = temp.legs[Random.Range(0, temp.legs.Length)];
        feet[0].sprite = temp.feet[Random.Range(0, temp.feet.Length)];

        // The index 1 limbs reuse the index 0 sprites so both sides match.
        arms[1].sprite = arms[0].sprite;
        hands[1].sprite = hands[0].sprite;
        legs[1].sprite = legs[0].sprite;
        feet[1].sprite = feet[0].sprite;

        // Color.clear marks a color as not chosen; the limb rules below skip any source still at
        // clear.
        Color headColor = Color.clear;
        Color torsoColor = Color.clear;
        Color lowerTorsoColor = Color.clear;
        // The lower torso gets its own color from specialColorA first; the branches below may
        // re-roll or replace it.
        if (temp.differentLowerTorsoColor)
        {
            if(temp.specialColorA != null && temp.specialColorA.Length > 0)
            {
                lowerTorsoColor = temp.specialColorA[Random.Range(0, temp.specialColorA.Length)];
            } else
            {
                // With no specialColorA entries the flag is cleared on the template object itself,
                // which is shared through the templates array, so later spawns of this template
                // treat the lower torso as matching the upper one.
                temp.differentLowerTorsoColor = false;
            }
            
            lowerTorso.color = lowerTorsoColor;
        }

        // First branch: the upper torso comes from headMatchColors, and the head copies it only
        // when randomHeadColor is set; otherwise head color is untouched and headColor stays
        // clear. It takes precedence over the other two branches.
        if(temp.matchTorsoToHead &&  temp.headMatchColors != null && temp.headMatchColors.Length > 0)
        {
            upperTorso.color = temp.headMatchColors[Random.Range(0, temp.headMatchColors.Length)];
            torsoColor = upperTorso.color;

            if (temp.differentLowerTorsoColor)
            {
                // The re-roll compares against the torso color picked just above, drawing from
                // specialColorA until the value differs.
                if (temp.forceLowerTorsoNotHead)
                {
                    do
                    {
                        lowerTorsoColor = temp.specialColorA[Random.Range(0, temp.specialColorA.Length)];
                    } while (lowerTorsoColor == torsoColor);
                }
                
                lowerTorso.color = lowerTorsoColor;
            }
            else
            {
                // With no separate lower color, the whole torso shares the upper color.
                lowerTorso.color = upperTorso.color;
            }

            if (temp.randomHeadColor)
            {
                head.color = upperTorso.color;
                headColor = upperTorso.color;
            }
        }
        else if(temp.randomHeadColor && temp.headMatchColors != null && temp.headMatchColors.Length > 0)
        {

            // Second branch: the head color comes from headMatchColors; torso colors follow only
            // when randomTorsoColor and torsoMatchColors are also set, so torsoColor can stay
            // clear here.
            head.color = temp.headMatchColors[Random.Range(0, temp.headMatchColors.Length)];
            headColor = head.color;

            if (temp.randomTorsoColor && temp.torsoMatchColors != null && temp.torsoMatchColors.Length > 0)
            {
                // Re-rolls until the upper torso differs from the head color.
                if (temp.forceUpperTorsoNotHead)
                {
                    do
                    {
                        upperTorso.color = temp.torsoMatchColors[Random.Range(0, temp.torsoMatchColors.Length)];
                    } while (upperTorso.color == headColor);
                }
                else
                {
                    upperTorso.color = temp.torsoMatchColors[Random.Range(0, temp.torsoMatchColors.Length)];
                }
                
                
                if (temp.differentLowerTorsoColor)
                {
                    // Here the lower torso is re-rolled from specialColorA until it differs from
                    // the head, not from the torso.
                    if (temp.forceLowerTorsoNotHead)
                    {
                        do
                        {
                            lowerTorsoColor = temp.specialColorA[Random.Range(0, temp.specialColorA.Length)];
                        } while (lowerTorsoColor == headColor);
                    }
                    lowerTorso.color = lowerTorsoColor;
                }
                else
                {
                    lowerTorso.color = upperTorso.color;
                }
                    

                torsoColor = upperTorso.color;
            }
        } else if(temp.randomTorsoColor && temp.torsoMatchColors != null && temp.torsoMatchColors.Length > 0)
        {
            // Third branch: only the torso is colored, the head keeps its current color and
            // headColor stays clear; the lower torso reuses the specialColorA pick made earlier.
            upperTorso.color = temp.torsoMatchColors[Random.Range(0, temp.torsoMatchColors.Length)];

            if (temp.differentLowerTorsoColor)
            {
                lowerTorso.color = lowerTorsoColor;
            }
            else
            {
                lowerTorso.color = upperTorso.color;
            }

            torsoColor = upperTorso.color;
        }

        // Limb colors, including the index 1 tint, are set only when arms or legs have a match
        // target; with both at none, matchHandsTo and matchFeetTo are never applied.
        if(temp.matchArmsTo != Template.MATCHTO.none || temp.matchLegsTo != Template.MATCHTO.none)
        {
            Color specialColorA = Color.clear;
            Color specialColorB = Color.clear;


            // Special colors are drawn once here and shared by every limb rule that names them.
            if (temp.specialColorA != null && temp.specialColorA.Length > 0)
            {
                specialColorA = temp.specialColorA[Random.Range(0, temp.specialColorA.Length)];
            }
            if (temp.specialColorB != null && temp.specialColorB.Length > 0)
            {
                specialColorB = temp.specialColorB[Random.Range(0, temp.specialColorB.Length)];
            }

            // Each rule applies only if its source color was actually chosen; otherwise the limb
            // keeps its previous color.
            if (temp.matchArmsTo == Template.MATCHTO.head && headColor != Color.clear)
            {
                arms[0].color = headColor;
            }
            else if (temp.matchArmsTo == Template.MATCHTO.torso && torsoColor != Color.clear)
            {
                arms[0].color = torsoColor;
            }
            else if (temp.matchArmsTo == Template.MATCHTO.specialA && specialColorA != Color.clear)
            {
                arms[0].color = specialColorA;
            }
            else if (temp.matchArmsTo == Template.MATCHTO.specialB && specialColorB != Color.clear)
            {
                arms[0].color = specialColorB;
            }

            // sameAsOther copies arms[0].color as it now stands, which may be an earlier color
            // when no arm rule applied.
            if (temp.matchHandsTo == Template.MATCHTOSECONDARY.sameAsOther)
            {
                hands[0].color = arms[0].color;
            }
            else if (temp.matchHandsTo == Template.MATCHTOSECONDARY.head && headColor != Color.clear)
            {
                hands[0].color = headColor;
            }
            else if (temp.matchHandsTo == Template.MATCHTOSECONDARY.torso && torsoColor != Color.clear)
            {
                hands[0].color = torsoColor;
            }
            else if (temp.matchHandsTo == Template.MATCHTOSECONDARY.specialA && specialColorA != Color.clear)
            {
                hands[0].color = specialColorA;
            }
            else if (temp.matchHandsTo == Template.MATCHTOSECONDARY.specialB && specialColorB != Color.clear)
            {
                hands[0].color = specialColorB;
            }
            

            if (temp.matchLegsTo == Template.MATCHTO.head && headColor != Color.clear)
            {
                legs[0].color = headColor;
            }
            else if (temp.matchLegsTo == Template.MATCHTO.torso)
            {
                // For legs, torso means the lower torso color when it is separate; the flag is
                // still true only if specialColorA had entries, so lowerTorsoColor holds a real
                // pick here.
                if (temp.differentLowerTorsoColor)
                {
                    legs[0].color = lowerTorsoColor;
                } else if(torsoColor != Color.clear)
                {
                    
                    legs[0].color = torsoColor;
                }
            }
            else if (temp.matchLegsTo == Template.MATCHTO.specialA && specialColorA != Color.clear)
            {
                legs[0].color = specialColorA;
            }
            else if (temp.matchLegsTo == Template.MATCHTO.specialB && specialColorB != Color.clear)
            {
                legs[0].color = specialColorB;
            }

            // Feet follow the same rules as hands, with sameAsOther copying the legs' final color.
            if (temp.matchFeetTo == Template.MATCHTOSECONDARY.sameAsOther)
            {
                feet[0].color = legs[0].color;
            }
            else if (temp.matchFeetTo == Template.MATCHTOSECONDARY.head && headColor != Color.clear)
            {
                feet[0].color = headColor;
            }
            else if (temp.matchFeetTo == Template.MATCHTOSECONDARY.torso)
            {
                if (temp.differentLowerTorsoColor)
                {
                    feet[0].color = lowerTorsoColor;
                } else if(torsoColor != Color.clear)
                {
                    feet[0].color = torsoColor;
                }
            }
            else if (temp.matchFeetTo == Template.MATCHTOSECONDARY.specialA && specialColorA != Color.clear)
            {
                feet[0].color = specialColorA;
            }
            else if (temp.matchFeetTo == Template.MATCHTOSECONDARY.specialB && specialColorB != Color.clear)
            {
                feet[0].color = specialColorB;
            }
                                    
            // The index 1 limbs are lerped toward black by leftSideTint. Example: 0.25 turns white
            // (1,1,1,1) into (0.75,0.75,0.75,1); black's alpha is 1, so an opaque color stays
            // opaque.
            arms[1].color = Color.Lerp(arms[0].color, Color.black, leftSideTint);


            hands[1].color = Color.Lerp(hands[0].color, Color.black, leftSideTint);

            legs[1].color = Color.Lerp(legs[0].color, Color.black, leftSideTint);

            feet[1].color = Color.Lerp(feet[0].color, Color.black, leftSideTint);

        }

        // The helmet is shown exactly when forceHelmet is set; in that case the hat is left in
        // whatever state it already had.
        helmet.enabled = false;
        if(forceHelmet)
        {
            helmet.enabled = true;
        } else if(temp.hatChance > 0f)
        {
            // Random.value lies in 0..1, so a hatChance of 0.3 shows the hat on about 30% of
            // spawns without a forced helmet.
            float r = Random.value;
            if (r < temp.hatChance)
            {
                if(hat != null)
                {
                    hat.enabled = true;
                    hat.sprite = temp.hatSprite;
                    hat.transform.localPosition = temp.localHatPosition;
                }
            } else if(hat != null)
            {
                hat.enabled = false;
            }
        } else if(hat != null)
        {
            hat.enabled = false;
        }

        // The accessory roll is independent of helmet and hat, so a helmeted person can still get
        // one.
        if (temp.accessoryChance > 0f)
        {
            float r = Random.value;
            if (r < temp.accessoryChance)
            {
                if(accessory != null)
                {
                    accessory.enabled = true;
                    accessory.sprite = temp.accessorySprite;
                    accessory.transform.localPosition = temp.localAccessoryPosition;
                }
            } else if(accessory != null)
            {
                accessory.enabled = false;
            }
        }
        else if(accessory != null)
        {
            accessory.enabled = false;
        }

        // Only arms are rescaled; OnDespawned sets arms and hands back to Vector3.one.
        if (temp.useGirlScale)
        {
            arms[0].transform.localScale = girlScale;
            arms[1].transform.localScale = arms[0].transform.localScale;
        }

        // Ends by putting the animator into the starting pose for startingState.
        SetIdle();
    }
    
    /// <summary>
    /// Normal and walking waves get 0, 1 or 2 at random, both space states fire the same trigger,
    /// and dancing sets nothing.
    /// </summary>
    public void SetTarget()
    {
        switch(startingState)
        {
            case STARTSTATE.idle:
                _animator.SetInteger("NormalWave", Random.Range(0, 3));
                break;
            case STARTSTATE.walking:
                _animator.SetInteger("WalkWave", Random.Range(0, 3));
                break;
            case STARTSTATE.idleSpace:
                _animator.SetTrigger("SpaceWave");
                break;
            case STARTSTATE.walkingSpace:
                _animator.SetTrigger("SpaceWave");
                break;
            case STARTSTATE.dancing:
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Normal states draw 0 to 4, space states always use 0, and dancing sets nothing; walking
    /// people also stop the parent mover first when Start found one.
    /// </summary>
    public void SetDelivered()
    {
        switch(startingState)
        {
            case STARTSTATE.idle:
                _animator.SetInteger("Delivered", Random.Range(0, 5));
                break;
            case STARTSTATE.walking:
                if (_mover != null)
                    _mover.Stop();
                _animator.SetInteger("Delivered", Random.Range(0, 5));
                break;
            case STARTSTATE.idleSpace:
                _animator.SetInteger("Delivered", 0);
                break;
            case STARTSTATE.walkingSpace:
                _animator.SetInteger("Delivered", 0);
                break;
            case STARTSTATE.dancing:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A non-empty forcedStartingPose wins over startingState; CrossFade's 0.02 is a normalized
    /// transition duration, 2% of the target state's length.
    /// </summary>
    public void SetIdle()
    {
        if(forcedStartingPose != string.Empty)
        {
            _animator.CrossFade(forcedStartingPose, 0.02f);
        } else
        {
            switch (startingState)
            {
                case STARTSTATE.idle:
                    _animator.SetTrigger("Reset");
                    break;
                case STARTSTATE.walking:             
                    // Walk and Dance pick 0 to 3; SpaceIdle picks 0 to 2.
                    _animator.SetInteger("Walk", Random.Range(0, 4));
                    break;
                case STARTSTATE.idleSpace:
                    _animator.SetInteger("SpaceIdle", Random.Range(0, 3));
                    break;
                case STARTSTATE.walkingSpace:
                    _animator.SetInteger("SpaceIdle", Random.Range(0, 3));
                    break;
                case STARTSTATE.dancing:
                    _animator.SetInteger("Dance", Random.Range(0, 4));
                    break;
                default:
                    break;
            }
        }        
    }

    /// <summary>
    /// Public entry point that runs the despawn reset directly.
    /// </summary>
    public void DebugDespawnActions()
    {
        OnDespawned();
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Undoes what spawning changed: colors to white, arm and hand scales to one, the Reset
    /// trigger, and every integer parameter set to -1, a value none of the random picks produce.
    /// </summary>
    private void OnDespawned()
    {
        // reset colors
        head.color = lowerTorso.color = upperTorso.color = Color.white;

        _animator.SetTrigger("Reset");

        _animator.SetInteger("Dance", -1);
        _animator.SetInteger("SpaceIdle", -1);
        _animator.SetInteger("NormalWave", -1);
        _animator.SetInteger("Delivered", -1);
        _animator.SetInteger("Walk", -1);
        _animator.SetInteger("WalkWave", -1);



        // Covers the two sides only, matching the index 0 and 1 renderers used while spawning.
        for (int i = 0; i < 2; ++i)
        {
            arms[i].color = hands[i].color = legs[i].color = feet[i].color = Color.white;

            arms[i].transform.localScale = hands[i].transform.localScale = Vector3.one;
        }
    }
    
    #endregion

    #region Templates
    /// <summary>
    /// Serializable so template data is edited in the inspector; as a class, each templates[i] is
    /// one shared object that SetRates and RealSpawnActions write into.
    /// </summary>
    [System.Serializable]
    public class Template
    {
        #region MatchTos
        /// <summary>
        /// Color source for arms and legs; none, the default value 0, applies no color.
        /// </summary>
        public enum MATCHTO
        {
            none,
            torso,
            head,
            specialA,
            specialB
        }

        /// <summary>
        /// Color source for hands and feet; the default value 0, sameAsOther, copies the final arm
        /// or leg color.
        /// </summary>
        public enum MATCHTOSECONDARY
        {
            sameAsOther,
            none,
            torso,
            head,
            specialA,
            specialB
        }
        #endregion

        public string name;
        /// <summary>
        /// Relative weight; SetRates gives the template rate + 1 roll values.
        /// </summary>
        public int rate;
        /// <summary>
        /// Applies Person.girlScale to both arms.
        /// </summary>
        public bool useGirlScale;
        public Sprite[] heads;
        public Sprite[] upperTorsos;
        public Sprite[] lowerTorsos;
        public Sprite[] arms;
        public Sprite[] hands;
        public Sprite[] legs;
        public Sprite[] feet;
        public Color[] headMatchColors;
        public Color[] torsoMatchColors;
        public Color[] specialColorA;
        public Color[] specialColorB;
        public MATCHTO matchArmsTo;
        public MATCHTOSECONDARY matchHandsTo;
        public MATCHTO matchLegsTo;
        public MATCHTOSECONDARY matchFeetTo;
        public bool matchTorsoToHead;
        public bool randomHeadColor;
        public bool randomTorsoColor;
        /// <summary>
        /// Draws a separate lower torso color from specialColorA; cleared during spawning if that
        /// array is empty.
        /// </summary>
        public bool differentLowerTorsoColor;
        public bool forceUpperTorsoNotHead;
        public bool forceLowerTorsoNotHead;
        /// <summary>
        /// Skips the helmetExceptions filter for this template.
        /// </summary>
        public bool ignoreForceHelmet;
        [Range(0f, 1f)]
        public float hatChance;
        public Sprite hatSprite;
        public Vector3 localHatPosition;
        [Range(0f, 1f)]
        public float accessoryChance;
        public Sprite accessorySprite;
        public Vector3 localAccessoryPosition;
        /// <summary>
        /// Swapped for a neighbouring template in weighted picks while forceHelmet is on.
        /// </summary>
        public bool noHelmet;
        /// <summary>
        /// Inclusive roll range written by SetRates.
        /// </summary>
        public int __realLowRate;
        public int __realHighRate;
    }

    


    #endregion
}
