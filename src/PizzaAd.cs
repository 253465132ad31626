/*
 * Fills an NGUI pizza ad with the shop name, tagline, an optional random quote and a list of
 * topping names. OnEnable writes the name and quote, may lower the grunge overlay's alpha and may
 * swap the icon material to a greyscale shader; OnDisable undoes both under the same conditions,
 * so the two calls work as a pair. RefreshView is the main entry point: it clears the topping
 * labels, reserves an "AND MORE" slot when there are too many toppings, then walks the priority id
 * list and places the matching toppings into a callout and labels using the layout chosen by type.
 * The name and tagline labels record their authored width on first use and never grow past it when
 * shrunk to fit their text.
 */
using UnityEngine;

public class PizzaAd : MonoBehaviour
{

	/// <summary>
	/// Layouts used by RefreshView. slashType packs names into labels with " / ", bullet puts one
	/// prefixed name per label, numbered puts one "N. " name per label, and triples joins every
	/// name into the first label with " | ".
	/// </summary>
	public enum TYPE
	{
		slashType,
		bullet,
		numbered,
		triples
	}
	public TYPE type = PizzaAd.TYPE.bullet;
	/// <summary>
	/// Placed before each name in the bullet layout and before " AND MORE" when that layout
	/// overflows.
	/// </summary>
	public string bulletPrefix = "+";

    public UILabel[] pizzeria;
    public bool specialLengthPizzaName = false;
    public UILabel tagline;
    public bool specialLengthTagline = false;
    public UILabel[] toppingNameLabels;
    public int numToppings = 6;
    public UILabel calloutLabel;
    public UISprite calloutSprite;
    public bool hasCallout = true;
    public UISprite calloutLabelBG;
    /// <summary>
    /// Minimum width for the callout background; any value of zero or below turns the minimum off
    /// in ResizeBG.
    /// </summary>
    public int calloutBGMinWidth = -1;
    public GameObject calloutObject;

    public bool stringsHaveBGs = false;
    public UISprite[] stringBGs;
    /// <summary>
    /// Pixels added to a label's printed width when sizing the background sprite behind it.
    /// </summary>
    public int stringBGEdgeDiff = 6;

    public bool hasQuote = false;
    public UILabel quoteLabel;
    public string[] quotes;

    public UISprite grungeSprite;
    /// <summary>
    /// Grunge alpha applied while enabled, used only when it lies in (0, 1]; the default -1 leaves
    /// the grunge sprite untouched.
    /// </summary>
    public float newGrungePct = -1f;

    /// <summary>
    /// -1 means the authored width has not been captured yet; once captured, each width stays the
    /// upper limit for shrink-to-fit.
    /// </summary>
    int _defaultSpecialWidth = -1;
    int _defaultTagWidth = -1;

	public bool pickRandomToppingForAd = false;


	/// <summary>
	/// Rewrites every shop name label and, with specialLengthPizzaName, shrinks each one to its
	/// printed width, capped at the first label's authored width. Example: authored 300, printed
	/// 180 gives 180; a later name printing 400 gives 300.
	/// </summary>
	public void UpdateName() {
		foreach(UILabel l in pizzeria) {
			l.text = GameManager.ShopName.ToUpper();
		}
		
		if(specialLengthPizzaName) {
			if(_defaultSpecialWidth == -1) {
				_defaultSpecialWidth = pizzeria[0].width;
			}
			else {
				// Puts the first label back to full width before measuring, so printedSize is not
				// taken from the narrower width set by the previous call. Only pizzeria[0] is
				// restored.
				pizzeria[0].width = _defaultSpecialWidth;
			}
			
			foreach(UILabel l in pizzeria) {
				l.width = Mathf.RoundToInt(l.printedSize.x);
				if(l.width > _defaultSpecialWidth) {
					l.width = _defaultSpecialWidth;
				}
			}
		}
	}
	
	/// <summary>
	/// Does the same name sizing as UpdateName, then applies the quote and grunge settings.
	/// </summary>
	void OnEnable() {

		
		if(useGreyscaleShader)
		{
			// The current shader must be saved before the swap, because OnDisable puts this saved
			// value back.
			_defaultShader = iconMat.shader;
			iconMat.shader = greyscaleShader;
		}
		
        foreach (UILabel l in pizzeria) {
            l.text = GameManager.ShopName.ToUpper();
        }

        if (specialLengthPizzaName) {
            if (_defaultSpecialWidth == -1) {
                _defaultSpecialWidth = pizzeria[0].width;
            }
            else {
                pizzeria[0].width = _defaultSpecialWidth;
            }

            foreach (UILabel l in pizzeria) {
                l.width = Mathf.RoundToInt(l.printedSize.x);
                if (l.width > _defaultSpecialWidth) {
                    l.width = _defaultSpecialWidth;
                }
            }
        }

        if (hasQuote) {
            // Random.Range with ints excludes the upper bound, so the index runs from 0 to
            // quotes.Length - 1.
            quoteLabel.text = quotes[Random.Range(0, quotes.Length)];
            quoteLabel.width = Mathf.RoundToInt(quoteLabel.printedSize.x);
        }

        if (grungeSprite != null && newGrungePct > 0f && newGrungePct <= 1f) {
            // Saves the sprite's own alpha so OnDisable can restore it. The range check matches
            // the one in OnDisable, so the alpha is saved and restored together or not at all.
            _savedGrungePct = grungeSprite.alpha;
            grungeSprite.alpha = newGrungePct;
        }
    }

    /// <summary>
    /// Shrinks the tagline each frame while its printed width stays within _defaultTagWidth. Until
    /// RefreshTagline or RefreshView captures that width it is still -1, so no printed width passes
    /// the check and nothing changes.
    /// </summary>
    void Update()
    {
        if (specialLengthTagline)
        {
            if (tagline.width != Mathf.RoundToInt(tagline.printedSize.x))
            {
                if ((Mathf.RoundToInt(tagline.printedSize.x) <= _defaultTagWidth))
                {
                    tagline.width = Mathf.RoundToInt(tagline.printedSize.x);
                }
            }
        }
        if (tagline != null) {
            // The placeholder text means the real tagline has not been written yet, so it is
            // pulled from GameManager.
            if (tagline.text == "GENERIC TAGLINE") {
                RefreshTagline();
            }
        }
    }

    /// <summary>
    /// Writes the uppercased shop tagline and applies the same capture, reset, shrink and cap steps
    /// that UpdateName uses for the name.
    /// </summary>
    public void RefreshTagline() {
        if (tagline == null) {
            return;
        }

        tagline.text = GameManager.ShopTagline.ToUpper();
        if (specialLengthTagline) {
            if (_defaultTagWidth == -1) _defaultTagWidth = tagline.width;
            else tagline.width = _defaultTagWidth;

            tagline.width = Mathf.RoundToInt(tagline.printedSize.x);
            if (tagline.width > _defaultTagWidth) tagline.width = _defaultTagWidth;
        }
	}

	/// <summary>
	/// priority gives the topping ids in display order, unsortedToppings holds the toppings to
	/// list, and senderRef supplies the full topping catalog, which is needed only for the random
	/// callout.
	/// </summary>
	public void RefreshView(int[] priority, PizzaToppingViewer.Topping[] unsortedToppings, PizzaToppingViewer senderRef) {
		if (pickRandomToppingForAd) {
			// Joins the 2D, 3D and mega arrays into one array so a single random index can pick
			// from all of them.
			PizzaToppingViewer.Topping[] allToppings = new PizzaToppingViewer.Topping[senderRef.twoDToppings.Length + senderRef.threeDToppings.Length + senderRef.megas.Length];
			int counterx = 0;
			foreach(PizzaToppingViewer.Topping t in senderRef.twoDToppings) {
				allToppings[counterx] = t;
				counterx ++;
			}
			foreach(PizzaToppingViewer.Topping t in senderRef.threeDToppings) {
				allToppings[counterx] = t;
				counterx ++;
			}
			foreach(PizzaToppingViewer.Topping t in senderRef.megas) {
				allToppings[counterx] = t;
				counterx ++;
			}
			
			PizzaToppingViewer.Topping randomTopping = allToppings[Random.Range(0, allToppings.Length)];
			// The icon sprite name is built as "Icon_" plus the topping id, so the atlas needs
			// sprites with those names.
			calloutSprite.spriteName = "Icon_" + randomTopping.id.ToString();
			calloutLabel.text = randomTopping.name.ToUpper();
			
		}
		
		foreach(UILabel l in pizzeria) {
			l.text = GameManager.ShopName.ToUpper();
		}


        // Hides every string background first; each one is enabled again only when its label gets
        // text below.
        if (stringsHaveBGs) {
            foreach (UISprite sp in stringBGs) {
                sp.enabled = false;
            }
        }

        if(tagline != null) {
            tagline.text = GameManager.ShopTagline.ToUpper();
            if (specialLengthTagline)
            {
                if (_defaultTagWidth == -1) _defaultTagWidth = tagline.width;
                else tagline.width = _defaultTagWidth;

                tagline.width = Mathf.RoundToInt(tagline.printedSize.x);
                if (tagline.width > _defaultTagWidth) tagline.width = _defaultTagWidth;
            }
        }

        // Shown again on each refresh because a previous call may have hidden it when there was
        // only one topping.
        if(calloutObject != null)
            calloutObject.SetActive(true);

        // Cleared so names from a previous refresh do not remain in labels this call leaves
        // unused.
        foreach(UILabel l in toppingNameLabels) {
			l.text = string.Empty;
		}

		// The callout counts as one more slot. Example: 5 labels plus a callout give 6 slots, so 7
		// toppings overflow.
		int tempAvailableSlots = toppingNameLabels.Length;
			if(hasCallout)
				tempAvailableSlots ++;
		
		if(unsortedToppings.Length == 1 && hasCallout) {
			calloutObject.SetActive(false);
		}
		
		if(unsortedToppings.Length > tempAvailableSlots) {
			// Reserves the last label for the overflow marker. The layouts below detect its
			// 8-character "AND MORE" ending and do not overwrite it.
			toppingNameLabels[toppingNameLabels.Length-1].text = "AND MORE";
			
			if(type == TYPE.bullet) {
				toppingNameLabels[toppingNameLabels.Length-1].text = 
					bulletPrefix + " AND MORE";
			}

            if (stringsHaveBGs) {
                stringBGs[stringBGs.Length-1].enabled = true;
                ResizeBG(stringBGs[stringBGs.Length-1],
				        toppingNameLabels[toppingNameLabels.Length-1],
				       stringBGEdgeDiff,
				       -1);
            }
		}
		
		// With no callout it is treated as already filled, so the first matching topping goes
		// straight into a label.
		bool calloutFilled = false;
		if(!hasCallout) {
			calloutFilled = true;
		}
		int labelCounter = 0;
		
		// The count drops back to the label count only, because filling the callout does not
		// advance labelCounter.
		if(hasCallout)
			tempAvailableSlots --;

        // Collects the names in priority order, then tries to fit every name in the first label,
        // then one fewer, and so on until CanFit passes.
        if (type == TYPE.triples) {
            string[] topArr = new string[unsortedToppings.Length];

            int counter = 0;
            // Each priority id takes the first topping with that id, so the order of topArr
            // follows priority and not unsortedToppings.
            foreach (int p in priority) {

                if (counter >= topArr.Length) break;

                foreach (PizzaToppingViewer.Topping t in unsortedToppings) {
                    if (p == t.id) {
                        topArr[counter] = t.name;
                        counter++;
                        break;
                    }
                }
            }

            int debugTooMany = -1;
            // Example: with 5 names where all 5 overflow and 4 fit, the loop stores debugTooMany =
            // 4 and leaves those 4 names in the label. If every name fits, the method returns
            // here.
            for (int z = topArr.Length; z > 0; z--) {
                for (int i = 0; i < z; i++) {
                    if (i == 0)
                        toppingNameLabels[0].text = topArr[i].ToUpper();
                    else
                        toppingNameLabels[0].text += " | " + topArr[i].ToUpper();
                }
                if (toppingNameLabels[0].CanFit) {
                    if (z == topArr.Length) return;
                    else {
                        debugTooMany = z;
                        break;
                    }
                }
            }
            // Marks the dropped names by appending the overflow marker to whatever text the
            // fitting loop left in the label.
            toppingNameLabels[0].text += " | AND MORE";

            if (toppingNameLabels[0].CanFit || debugTooMany - 1 <= topArr.Length)
                return;
            else {
                for (int z = topArr.Length; z > debugTooMany - 1; z--) {
                    if (z == 0)
                        toppingNameLabels[0].text = topArr[z].ToUpper();
                    else
                        toppingNameLabels[0].text += " | " + topArr[z].ToUpper();
                }
                toppingNameLabels[0].text += " | AND MORE";
            }
        }
        else {
            // For each priority id the inner loop finds the matching topping, places it and
            // breaks, so each id places at most one topping and labels fill in priority order.
            foreach (int p in priority) {
                if (type == TYPE.slashType) {
                    foreach (PizzaToppingViewer.Topping t in unsortedToppings) {

                        // Once the slots are used up, this check runs on the first inner pass,
                        // before any id comparison. It adds " / AND MORE" to the last label used,
                        // or falls back to the bare "AND MORE" if the text no longer fits.
                        if (labelCounter >= tempAvailableSlots) {
                            if (toppingNameLabels[labelCounter - 1].text.Length >= 8 && toppingNameLabels[labelCounter - 1].text.Substring(toppingNameLabels[labelCounter - 1].text.Length - 8, 8) == "AND MORE") {
                                //leave blank
                                break;
                            }

                            toppingNameLabels[labelCounter - 1].text += " / AND MORE";
                            if (!toppingNameLabels[labelCounter - 1].CanFit) {
                                toppingNameLabels[labelCounter - 1].text = "AND MORE";
                            }
                            break;
                        }

                        if (t.id == p) {
                            if (labelCounter < tempAvailableSlots) {
                                // The first matching topping fills the callout text and icon and
                                // breaks without advancing labelCounter, so the next topping goes
                                // to label 0.
                                if (labelCounter == 0 && !calloutFilled) {
                                    calloutLabel.text = t.name.ToUpper();
                                    calloutSprite.spriteName = "Icon_" + t.id.ToString();
                                    calloutFilled = true;
                                    break;
                                }

                                // A label reserved as "AND MORE" takes the name in front of the
                                // marker, falling back to the bare marker if the text is too wide.
                                if (toppingNameLabels[labelCounter].text == "AND MORE") {
                                    toppingNameLabels[labelCounter].text = t.name.ToUpper() + " / AND MORE";
                                    if (!toppingNameLabels[labelCounter].CanFit) {
                                        toppingNameLabels[labelCounter].text = "AND MORE";
                                    }
                                    labelCounter++;
                                }
                                else if (toppingNameLabels[labelCounter].text == string.Empty) {
                                    toppingNameLabels[labelCounter].text += t.name.ToUpper();
                                }
                                else if (toppingNameLabels[labelCounter].text.Contains(" / ")) {
                                    labelCounter++;
                                    if (labelCounter < tempAvailableSlots) {
                                        if (toppingNameLabels[labelCounter].text == "AND MORE") {
                                            toppingNameLabels[labelCounter].text = t.name.ToUpper()
											+ " / AND MORE";
                                            if (!toppingNameLabels[labelCounter].CanFit) {
                                                toppingNameLabels[labelCounter].text = "AND MORE";
                                            }
                                            labelCounter++;
                                        }
                                        else {
                                            toppingNameLabels[labelCounter].text = t.name.ToUpper();
                                        }
                                    }
                                }
                                else {
                                    // Keeps the text from before the append, so the label can
                                    // revert if the pair is too wide; the new name then moves to
                                    // the next label.
                                    string addBack = toppingNameLabels[labelCounter].text;
                                    toppingNameLabels[labelCounter].text += " / " + t.name.ToUpper();
                                    if (!toppingNameLabels[labelCounter].CanFit) {
                                        toppingNameLabels[labelCounter].text = addBack;
                                        labelCounter++;

                                        if (labelCounter < tempAvailableSlots) {
                                            if (toppingNameLabels[labelCounter].text == "AND MORE") {
                                                toppingNameLabels[labelCounter].text = t.name.ToUpper()
												+ " / AND MORE";
                                                if (!toppingNameLabels[labelCounter].CanFit) {
                                                    toppingNameLabels[labelCounter].text = "AND MORE";
                                                }
                                                labelCounter++;
                                            }
                                            else {
                                                toppingNameLabels[labelCounter].text = t.name.ToUpper();
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                else if (type == TYPE.bullet) {
                    // Bullet layout: one prefixed name per label, with each label's background
                    // enabled and sized to its text.
                    foreach (PizzaToppingViewer.Topping t in unsortedToppings) {
                        if (labelCounter >= tempAvailableSlots) {
                            break;
                        }
                        if (t.id == p) {
                            if (labelCounter < tempAvailableSlots) {
                                if (labelCounter == 0 && !calloutFilled) {
                                    calloutLabel.text = t.name.ToUpper();
                                    calloutSprite.spriteName = "Icon_" + t.id.ToString();
                                    // Sizes the callout background to the label's printed width
                                    // plus 6 pixels, no narrower than calloutBGMinWidth when that
                                    // is positive.
                                    if (calloutLabelBG != null) ResizeBG(calloutLabelBG, calloutLabel, 6, calloutBGMinWidth);
                                    calloutFilled = true;
                                    break;
                                }

                                // Reaching the reserved overflow label advances the counter past
                                // it without placing the topping, which uses up the last slot.
                                if (toppingNameLabels[labelCounter].text.Length >= 8 && toppingNameLabels[labelCounter].text.Substring(toppingNameLabels[labelCounter].text.Length - 8, 8) == "AND MORE") {
                                    labelCounter++;
                                }
                                else {
                                    toppingNameLabels[labelCounter].text = bulletPrefix + " " + t.name.ToUpper();
                                    if (stringsHaveBGs) {
                                        stringBGs[labelCounter].enabled = true;
                                        ResizeBG(stringBGs[labelCounter],
                                                toppingNameLabels[labelCounter],
                                                stringBGEdgeDiff);
                                    }
                                    labelCounter++;
                                }
                                break;
                            }
                        }
                    }
                }
                else if (type == TYPE.numbered) {
                    foreach (PizzaToppingViewer.Topping t in unsortedToppings) {
                        if (labelCounter >= tempAvailableSlots) {
                            break;
                        }
                        if (t.id == p) {
                            if (labelCounter < tempAvailableSlots) {

                                if (toppingNameLabels[labelCounter].text.Length >= 8 && toppingNameLabels[labelCounter].text.Substring(toppingNameLabels[labelCounter].text.Length - 8, 8) == "AND MORE") {
                                    labelCounter++;
                                }
                                else {
                                    toppingNameLabels[labelCounter].text = (labelCounter + 1).ToString() + ". " + t.name.ToUpper();
                                    labelCounter++;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }


	
	/// <summary>
	/// The shader on this material is swapped while the ad is enabled and put back when it is
	/// disabled.
	/// </summary>
	public Material iconMat;
	public Shader greyscaleShader;
	public bool useGreyscaleShader = false;
	Shader _defaultShader;
	
	float _savedGrungePct;
	
	/// <summary>
	/// Uses the same conditions as OnEnable, so it restores only what OnEnable changed.
	/// </summary>
	void OnDisable() {
		if (grungeSprite != null && newGrungePct > 0f && newGrungePct <= 1f) {
            grungeSprite.alpha = _savedGrungePct;
        }
		
		if(useGreyscaleShader)
		{
			iconMat.shader = _defaultShader;
		}
	}
	
	/// <summary>
	/// Example: a printed width of 97.6 rounds to 98, and with edgeDiff 6 gives 104; a positive
	/// calloutMinWidth of 120 then raises it to 120.
	/// </summary>
	void ResizeBG(UISprite bg, UILabel l, int edgeDiff = 0, int calloutMinWidth = -1) {
        bg.width = Mathf.RoundToInt(l.printedSize.x) + edgeDiff;

        if (calloutMinWidth > 0) {
            if (bg.width < calloutMinWidth)
                bg.width = calloutMinWidth;
        }
    }
}
