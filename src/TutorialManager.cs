/*
 * Runs a scripted tutorial scene, a menu tutorial and a set of one-time in-game tips. Numeric
 * event codes arrive through RunEvent, TriggerInSequence and TriggerNextSequence, and
 * EventNumCheck turns each into UI, tween and game-state changes, while coroutines chain the timed
 * steps between codes. Update watches two timed challenges selected by phase: phase 1 requires the
 * ship to hover near each screen side, and phase 2 fills bars over an avoidance time; both use the
 * shared rangeElapsed timer. The sequence arrays are walked with the numInSequence/numInSub
 * cursor, which spawns the next tutorial chunk through the level manager. CheckTutorialState opens
 * a tip when its PlayerPrefs flag is still 0 and usually freezes time; dismissal codes 7001-7007
 * store the flag and resume play through code 9000.
 */
using UnityEngine;
using System;
using System.Collections;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// One step of the scripted level: the chunks it cycles through in order, indexed by numInSub
	/// inside sequence[numInSequence].
	/// </summary>
	[Serializable]
	public class Sequence
	{
		public Transform[] chunkOrder;
	}
	
	public bool tutorialScene;
	/// <summary>
	/// When set, Start tops the player's money up to a fixed threshold before the menu tutorial
	/// begins.
	/// </summary>
	public bool menuTutorial;
	public Sequence[] sequence;
	public UIWidget clickPrevention;
	
	[Header("Phase 1")]
	
	public GameObject phase1Object;
	public TweenAlpha phase1Tween;
	public UISprite[] phase1checks;
	public TweenScale[] phase1ChkAnims;
	public UISprite[] phase1Overlays;
	public Color phase1ColorChange;
	public Eyeball phase1BigEye;
	public Eyeball phase1SmallEye;
	public UISprite[] tiltSprites;
	public TweenAlpha tiltAlpha;
	/// <summary>
	/// Seconds the ship must stay inside one side zone without leaving it; also the span over which
	/// that zone's overlay blends to phase1ColorChange.
	/// </summary>
	public float phase1HoverTime = 2.0f;
	
	[Header("Phase 2")]
	
	public GameObject phase2Object;
	public TweenAlpha phase2AlphaTween;
	public TweenScale phase2TextTween;
	public Eyeball phase2BigEye;
	public Eyeball phase2SmallEye;
	public UISprite phase2Ex;
	public TweenScale phase2ExScale;
	public TweenAlpha phase2ExAlpha;
	public UISprite phase2Check;
	public TweenScale phase2ChkScale;
	/// <summary>
	/// Seconds the phase 2 bars take to fill; ResetPhase2 restarts the count.
	/// </summary>
	public float phase2AvoidTime = 10.0f;
	public UISprite[] phase2Bars;
	
	[Header("Phase 3")]
	
	public GameObject phase3Object;
	public Eyeball phase3BigEye;
	public Eyeball phase3SmallEye;
	public TweenAlpha phase3AlphaTween;
	public TweenScale phase3TextScale;
	public GameObject phase3Stage1Box;
	public GameObject phase3Stage2Box;
	public UISprite phase3EnergyFlash;
	public UISprite phase3Arrow;
	public TweenPosition phase3ArrowHover;
	
	[Header("Phase 4")]
	
	public GameObject phase4Object;
	
	[Header("Menu Phase 1: Shop")]
	
	public GameObject buyPizzeriaObject;
	public TweenAlpha buyShopAlpha;
	public GameObject tutorialPizzaNamer;
	
	[Header("Menu Phase 2: Zoom")]
	
	public GameObject menuGoToUpgradesObject;
	public TweenAlpha menuGoAlpha;
	public TweenPosition menuArrowTween;
	public GameObject initialContainer;
	public GameObject mainContainer;
	
	[Header("Menu Phase 3: Upgrades")]
	
	public GameObject upgradePhaseOneObject;
	public TweenAlpha upgradePhaseOneAlpha;
	public GameObject upgradePhaseTwoObject;
	public TweenAlpha upgradePhaseTwoAlpha;
	public TweenPosition upgradePhaseTwoArrow;
	public GameObject upgradePhaseThreeObject;
	public TweenAlpha upgradePhaseThreeAlpha;
	
	[Header("Menu Phase 4: Transition")]
	
	public BoxCollider[] collidersToReenable;
	public GameObject[] mainMenuToDisable;
	public GameObject[] mainMenuToEnable;
	
	[Header("Non-Tutorial Tutorials")]
	
	public GameObject pizzaTutorialObject;
	public GameObject pizzaTutorialSecondObject;
	public GameObject pizzaBGObject;
	public GameObject shieldTutorialObject;
	public GameObject abilityTutorialObject;
	public GameObject scrapTutorialObject;
	public GameObject barrelRollTutorialObject;
	public GameObject EMRTutorialObject;
	public GameObject multiChargerTutorialObject;
	public GameObject pizzaScrollviewRef;
	public UISprite overlayRef;
	
	/// <summary>
	/// Set by TutorialPause, RealTutorialPause and EnergyTutorialDelay, and cleared by events 4, 5
	/// and 7 or RealTutorialResume; exposed through TutorialPaused.
	/// </summary>
	private bool tutorialPaused;
	private bool preventDeliveries;
	private bool stopCamera;
	/// <summary>
	/// Remembers whether play was flyingNormal or flyingDelivery before RealTutorialPause, so
	/// RealTutorialResume can restore the same state.
	/// </summary>
	private bool isNormal;
	
	/// <summary>
	/// Cursor into sequence: numInSequence picks the Sequence and numInSub the chunk within it;
	/// both wrap to 0 past the end.
	/// </summary>
	private int numInSequence;
	private int numInSub;
	
	// 0 = nothing, 1 = phase 1, 2 = phase 2
	private int phase;
	
	/// <summary>
	/// Horizontal thresholds for phase 1: the ship must be left of leftRange or right of
	/// rightRange.
	/// </summary>
	private float leftRange;
	private float rightRange;
	/// <summary>
	/// Shared timer for the phase 1 hover and the phase 2 fill; each path resets it before reuse.
	/// </summary>
	private float rangeElapsed;
	
	private Color defaultPhase1OverlayColor;
	
	/// <summary>
	/// Which phase 1 side has been completed; once true a side stays done, and both true starts the
	/// transition out.
	/// </summary>
	private bool hasClearedLeft;
	private bool hasClearedRight;
	
	/// <summary>
	/// One-shot guards, so repeated event codes 1, 2004, 2005 and 2006 only act the first time.
	/// </summary>
	private bool hasRunPhaseOne;
	private bool upgrade1HasRun;
	private bool upgrade2HasRun;
	private bool upgradeMenuHasRun;

	void Start()
	{
		// The zones are 30% and 70% of the screen width from the left edge, e.g. origin x -5 with
		// 10 units on screen gives -2 and 2.
		leftRange = GameManager.RealBoundsOrigin.x + (GameManager.UnitsOnScreen * 0.3f);
		rightRange = GameManager.RealBoundsOrigin.x + (GameManager.UnitsOnScreen * 0.7f);
		
		// The first overlay's colour is stored as the default that both overlays are restored to.
		if(phase1Overlays != null && phase1Overlays.Length > 0)
		{
			defaultPhase1OverlayColor = phase1Overlays[ 0 ].color;
		}
		
		// Tops money up to 100025 when below it: without the doubler it gains exactly the
		// shortfall, e.g. 25 gains 100000; with it the amount is ceil(50013 - money/2), e.g. 25
		// gains 50001.
		if(menuTutorial && GameManager.UserMoney < 100025)
		{
			if(GameManager.DoublerActive)
			{
				GameManager.GainMoney(Mathf.CeilToInt((50013f - (GameManager.UserMoney / 2f)) ), false);
			}
			else
			{
				GameManager.GainMoney( (100025 - GameManager.UserMoney), false);
			}
		}
	}
	
	void Update()
	{

		// Phase 1: time spent inside an uncleared side zone accumulates, and leaving the zone
		// resets it.
		if(phase == 1)
		{
			if(GameManager.StarShipPosition.x < leftRange && !hasClearedLeft)
			{
				rangeElapsed += Time.deltaTime;
				// The overlay tint follows progress, e.g. with a 2s hover time, 1s inside is
				// halfway between the default and the change colour.
				phase1Overlays[ 0 ].color = Color.Lerp(defaultPhase1OverlayColor, phase1ColorChange, (rangeElapsed / phase1HoverTime));
				
				if(rangeElapsed >= phase1HoverTime)
				{
					hasClearedLeft = true;
					phase1checks[ 0 ].enabled = true;
					phase1ChkAnims[ 0 ].PlayForward();
					
					// The second side cleared ends phase 1; the first only plays a cue.
					if(hasClearedRight)
					{				
						GameManager.PlaySound("FlawlessRun", null, true, 1f);				
						StartCoroutine(Phase1TransitionOut());
					}
					else
					{
						GameManager.PlaySound("HitAllTargets", null, true, 1f);
					}
				}
			}
			else if(GameManager.StarShipPosition.x > rightRange && !hasClearedRight)
			{
				rangeElapsed += Time.deltaTime;
				phase1Overlays[ 1 ].color = Color.Lerp(defaultPhase1OverlayColor, phase1ColorChange, (rangeElapsed / phase1HoverTime));
				
				if(rangeElapsed >= phase1HoverTime)
				{
					hasClearedRight = true;
					phase1checks[ 1 ].enabled = true;
					phase1ChkAnims[ 1 ].PlayForward();
					
					if(hasClearedLeft)
					{				
						GameManager.PlaySound("FlawlessRun", null, true, 1f);				
						StartCoroutine(Phase1TransitionOut());
					}
					else
					{
						GameManager.PlaySound("HitAllTargets", null, true, 1f);				
					}
				}
			}
			else
			{
				// Outside both zones, or inside an already cleared one: the timer restarts and any
				// uncleared side loses its check and tint, so a hover must be continuous.
				if(!hasClearedLeft && !hasClearedRight)
				{
					rangeElapsed = 0f;
					
					for(int i = 0; i<2; i++)
					{					
						phase1checks[i].enabled = false;
						phase1Overlays[i].color = defaultPhase1OverlayColor;
					}			
				}
				else if(hasClearedLeft && !hasClearedRight)
				{
					rangeElapsed = 0f;
					
					phase1checks[1].enabled = false;
					phase1Overlays[1].color = defaultPhase1OverlayColor;	
				}
				else if(!hasClearedLeft && hasClearedRight)
				{
					rangeElapsed = 0f;
					
					phase1checks[0].enabled = false;
					phase1Overlays[0].color = defaultPhase1OverlayColor;				
				}
			}
		}
		else if(phase == 2)
		{
			// Phase 2: progress runs unless ResetPhase2 zeroes it, e.g. 4s into a 10s avoid time
			// both bars show 0.4.
			rangeElapsed += Time.deltaTime;
			
			float fill = rangeElapsed / phase2AvoidTime;

			phase2Bars[ 0 ].fillAmount = phase2Bars[ 1 ].fillAmount = fill;
			
			if(rangeElapsed >= phase2AvoidTime)
			{
				phase2Ex.enabled = false;
				phase2Check.enabled = true;		
				phase2ChkScale.Play();
				phase2TextTween.PlayReverse();
				phase2SmallEye.Untrigger();
				
				GameManager.PlaySound("FlawlessRun", null, true, 1f);
				
				rangeElapsed = 0;
				// -1 matches neither Update branch, so this completion block runs only once.
				phase = -1;
				
				ClearAllEnemies();
				// The sequence advances here and again in Phase2EndDelay, so phase 2's end moves
				// the cursor forward two steps.
				TriggerNextSequence( -1 );
				StartCoroutine(Phase2EndDelay());
			}
		}
	}
	
	void DespawnChunks()
	{
		// Clear Backlog
		
		GameManager.ChunkPool.DespawnAll(true);
		// Moves the next chunk spawn point one screen height above the ship, e.g. ship at 50 on a
		// 20-unit-tall screen gives 70.
		GameManager.LevelManagerRef.TopChunkPoint = GameManager.StarShipHeight + (GameManager.RealBoundsTopRight.y - GameManager.RealBoundsOrigin.y);		
	}
	
	IEnumerator Phase2EndDelay()
	{
		
		yield return new WaitForSeconds(1f);
				
		phase2AlphaTween.PlayReverse();		
		DespawnChunks();
		
		TriggerNextSequence( -1 );
		phase3Object.SetActive(true);
		
		phase3BigEye.Trigger();
		phase3AlphaTween.PlayForward();
		
		StartCoroutine(Phase3TextDelayOut());
	}
	
	IEnumerator Phase2FinalDelay()
	{
		yield return new WaitForSeconds(1f);

		DespawnChunks();
		
		TriggerNextSequence( -1 );
		phase3Object.SetActive(true);
		
		phase3AlphaTween.PlayForward();
		
		StartCoroutine(Phase3TextDelayOut());
	}
	
	/// <summary>
	/// Zeroes phase 2 progress and replays the cross mark; its fade-out starts 1.5s later in
	/// ResetPhase2ExDelay.
	/// </summary>
	public void ResetPhase2()
	{
		GameManager.PlaySound("WrongTarget", null, true, 1f);
		
		phase2Ex.enabled = true;
		phase2ExScale.ResetToBeginning();
		phase2ExAlpha.ResetToBeginning();
		phase2ExScale.Play();
		rangeElapsed = 0;
		
		StartCoroutine(ResetPhase2ExDelay());
	}
	
	IEnumerator ResetPhase2ExDelay()
	{
		yield return new WaitForSeconds(1.5f);		
		phase2ExAlpha.Play();		
	}
	
	IEnumerator Phase3TextDelayOut()
	{
		yield return new WaitForSeconds(2f);
		phase3TextScale.PlayReverse();
	}
	
	/// <summary>
	/// Fades the tilt hint, closes the small eye, then after 1s reverses the phase 1 panel and
	/// hands on to Phase1FinalTransition 0.5s later.
	/// </summary>
	IEnumerator Phase1TransitionOut()
	{		
		tiltAlpha.Play();		
		phase1SmallEye.Untrigger();
		yield return new WaitForSeconds(1f);
		phase1Tween.PlayReverse();
		
		StartCoroutine(Phase1FinalTransition());
	}
	
	IEnumerator Phase1FinalTransition()
	{
		yield return new WaitForSeconds(0.5f);
		
		// Phase1Tilter was started by name in event 11, which is what lets it be stopped by name
		// here.
		StopCoroutine("Phase1Tilter");
		
		phase1Object.SetActive(false);
		
		DespawnChunks();
		// Opens the next sequence and fires event 2, which shows the phase 2 panel.
		GameManager.TutorialManagerRef.TriggerNextSequence(2);
	}
	
	/// <summary>
	/// Steps to the next chunk of the current sequence and spawns it, wrapping, e.g. with 3 chunks
	/// numInSub goes 2 to 3 and back to 0.
	/// </summary>
	public void TriggerInSequence( int eventNum = -1 )
	{		
		numInSub ++;
		
		if(numInSub >= sequence[ numInSequence ].chunkOrder.Length)
		{
			numInSub = 0;
		}
		
		GameManager.LevelManagerRef.SpawnTutorialChunk(sequence[ numInSequence ].chunkOrder[ numInSub ]);
		
		EventNumCheck( eventNum );
	}
	
	/// <summary>
	/// Moves to the first chunk of the next sequence, wrapping to sequence 0 after the last, and
	/// spawns it.
	/// </summary>
	public void TriggerNextSequence( int eventNum = -1 )
	{
		numInSub = 0;
		numInSequence ++;
		
		if(numInSequence >= sequence.Length)
		{
			numInSequence = 0;
		}
		
		GameManager.LevelManagerRef.SpawnTutorialChunk(sequence[ numInSequence ].chunkOrder[ numInSub ]);
		
		EventNumCheck( eventNum );
	}
	
	public void RunEvent(int eventNum)
	{
		EventNumCheck( eventNum );
	}
	
	/// <summary>
	/// Codes below 0 do nothing; codes without a case are ignored.
	/// </summary>
	void EventNumCheck( int num )
	{
		if(num > -1)
		{
			switch(num)
			{
					// INTRO:
				case 1:
					preventDeliveries = true;
					
					// Phase 1 starts at most once even if code 1 repeats.
					if(!hasRunPhaseOne)
					{
						StartCoroutine(Phase1StartDelay());
						hasRunPhaseOne = true;
					}
					break;
				case 11:
					tiltSprites[ 1 ].alpha = 1;
					// Started by name so Phase1FinalTransition can stop it with
					// StopCoroutine("Phase1Tilter").
					StartCoroutine("Phase1Tilter");
					phase1SmallEye.Trigger();
					break;
					
					// STAGE 1: LEARN HOVER
				case 2:
					StartCoroutine(Phase2StartDelay());
					phase2Object.SetActive(true);
					phase2AlphaTween.PlayForward();
					break;
				case 22:
					phase2SmallEye.Trigger();
					break;
					
					// STAGE 2: LEARN SHIELD
				case 3:
					preventDeliveries = false;
					phase3Stage1Box.SetActive(true);
					// The blocker is lifted after 1s by ClickPreventionDisableDelay.
					clickPrevention.enabled = true;
					StartCoroutine(ClickPreventionDisableDelay());
					break;
				case 33:
					phase3SmallEye.Trigger();
					break;
				case 4:
					phase3Stage1Box.SetActive(false);
					// The energy box appears 0.2s later, and EnergyTutorialDelay pauses the
					// tutorial again.
					tutorialPaused = false;
					StartCoroutine(EnergyTutorialDelay());
					break;
				case 5:					
					tutorialPaused = false;
					phase3SmallEye.Untrigger();
					phase3AlphaTween.PlayReverse();
					StartCoroutine(Phase3FinalDelay());
					break;
					
					// STAGE 3
				case 6:
					// Only the tutorial flag is set; time and game state are left running.
					TutorialPause();
					phase4Object.SetActive(true);
					clickPrevention.enabled = true;
					break;
				case 7:
					tutorialPaused = false;
					phase4Object.SetActive(false);
					clickPrevention.enabled = false;
					break;
				case 8:
					DespawnChunks();
					TriggerNextSequence( -1 );
					StartCoroutine(CameraStopFollowDelay());
					break;
					
					// MENU TUTORIAL:
					
					// TRIGGER: Shop "Pizzeria" Tween
				case 2001:
					GameManager.PlaySound("SpendMoney", null, true, 1f);
					// Charges the purchase, then hides the shop prompt once its fade has finished.
					GameManager.LoseMoney(100000, false);
					buyShopAlpha.Play();
					tutorialPizzaNamer.SetActive(true);
					StartCoroutine(GenericDisableDelay(buyPizzeriaObject, buyShopAlpha.duration));
					break;
					
					// TRIGGER: Zoom GameObject
				case 2002:
					menuGoToUpgradesObject.SetActive(true);
					overlayRef.alpha = 0.1f;
					// Lowers the arrow tween's end point by 30 units from its current value.
					menuArrowTween.to = new Vector3(menuArrowTween.to.x, (menuArrowTween.to.y - 30f), menuArrowTween.to.z);
					break;
					
					// TRIGGER: Zoom Tween
				case 2003:
					menuGoAlpha.PlayReverse();
					StartCoroutine(GenericDisableDelay(menuGoToUpgradesObject, menuGoAlpha.duration));
					break;
					
					// TRIGGER: Set Upgrade Phase 1, After Done, Set Upgrade Phase 2
				case 2004:
					// Fades the first upgrade prompt and shows the second, with its arrow end
					// point moved 30 units left.
					if(!upgrade1HasRun)
					{
						upgradePhaseOneAlpha.PlayForward();
						upgradePhaseTwoObject.SetActive(true);
						upgradePhaseTwoArrow.to = new Vector3( (upgradePhaseTwoArrow.to.x - 30f), upgradePhaseTwoArrow.to.y, upgradePhaseTwoArrow.to.z);
						StartCoroutine(GenericDisableDelay(upgradePhaseOneObject, upgradePhaseOneAlpha.duration));
					}
					
					upgrade1HasRun = true;
					break;
					
					// TRIGGER: Upgrade Phase 3
				case 2005:
					if(!upgrade2HasRun)
					{
						upgradePhaseTwoAlpha.duration = 0.2f;
						upgradePhaseTwoAlpha.PlayReverse();
						upgradePhaseThreeObject.SetActive(true);
						StartCoroutine(GenericDisableDelay(upgradePhaseTwoObject, 0.2f));
						
						overlayRef.alpha = 0.2509804f;
					}
					
					upgrade2HasRun = true;
					break;
					
					// TRIGGER: Game Reset Setup
				case 2006:
					if(!upgradeMenuHasRun)
					{
						upgradePhaseThreeAlpha.PlayReverse();
						// Stores the level to load next, re-enables colliders and swaps the listed
						// main menu objects.
						ES2.Save<int>( 1, ExtensionsClass.ToFile("levelToLoad", GameManager.Gravy));
						StartCoroutine(GenericDisableDelay(upgradePhaseThreeObject, upgradePhaseThreeAlpha.duration));
						
						foreach(BoxCollider col in collidersToReenable)
						{
							col.enabled = true;
						}
						
						foreach(GameObject inactive in mainMenuToDisable)
						{
							inactive.SetActive(false);
						}
						
						foreach(GameObject active in mainMenuToEnable)
						{
							active.SetActive(true);
						}
						
						upgradeMenuHasRun = true;
					}
					
					break;
				
					// PIZZA TUTORIAL PART I
				case 2007:
					pizzaTutorialObject.SetActive(false);
					pizzaTutorialSecondObject.SetActive(true);
					break;
					
					// IN-GAME TUTORIALS:
					
					// PIZZA TUTORIAL PART II
				case 7001:
					// Setting the flag to 1 stops CheckTutorialState from showing this tip again;
					// each tip code 7002-7007 does the same with its own key.
					PlayerPrefs.SetInt("PizzaTutorial", 1);
					
					DisableAndTweenScale(pizzaTutorialSecondObject);
					
					pizzaBGObject.SetActive(false);
					// The scroll view comes back when the tip's shrink tween ends.
					StartCoroutine(ReEnableScrollView(pizzaTutorialSecondObject.GetComponent<TweenScale>().duration));
					
					overlayRef.alpha = 0.2509804f;
					
					break;
					
					// SHIELD TUTORIAL
				case 7002:
					PlayerPrefs.SetInt("ShieldTutorial", 1);
					
					DisableAndTweenScale(shieldTutorialObject);
					
					break;
					
					// ABILITY TUTORIAL
				case 7003:
					PlayerPrefs.SetInt("AbilityTutorial", 1);
					
					DisableAndTweenScale(abilityTutorialObject);

					break;
					
					// SCRAP TUTORIAL
				case 7004:
					PlayerPrefs.SetInt("ScrapTutorial", 1);
					
					DisableAndTweenScale(scrapTutorialObject);

					break;
					
					// BARREL ROLL TUTORIAL
				case 7005:
					PlayerPrefs.SetInt("BarrelRollTutorial", 1);
					
					DisableAndTweenScale(barrelRollTutorialObject);

					break;
					
					// EMR TUTORIAL
				case 7006:
					PlayerPrefs.SetInt("EMRTutorial", 1);
					
					DisableAndTweenScale(EMRTutorialObject);
					
					break;
					
					// MULTICHARGER TUTORIAL
				case 7007:
					PlayerPrefs.SetInt("MultiChargerTutorial", 1);
					
					DisableAndTweenScale(multiChargerTutorialObject);

					break;
					
					// RESUME TUTORIAL
				case 9000:
					RealTutorialResume();					
					break;
			}
		}
	}
	
	/// <summary>
	/// Freezes play for a tip: saves the flying state, switches to flyingPause, mutes the sfx, proj
	/// and destroy buses if present and sets the time scale to 0.
	/// </summary>
	void RealTutorialPause()
	{		
		tutorialPaused = true;
		
		// In any other state isNormal keeps its previous value.
		if(GameManager.GameState == GameManager.GAMESTATES.flyingNormal)
		{
			isNormal = true;
		}
		else if(GameManager.GameState == GameManager.GAMESTATES.flyingDelivery)
		{
			isNormal = false;
		}
		
		GameManager.GameState = GameManager.GAMESTATES.flyingPause;
		
		if(MasterAudio.GrabBusByName("sfx") != null)
		{
			MasterAudio.SetBusVolumeByName("sfx", 0f);
		}
		if(MasterAudio.GrabBusByName("proj") != null)
		{
			MasterAudio.SetBusVolumeByName("proj", 0f);
		}
		if(MasterAudio.GrabBusByName("destroy") != null)
		{
			MasterAudio.SetBusVolumeByName("destroy", 0f);
		}
		
		Time.timeScale = 0f;
		
		GameManager.FollowCam.CancelShake();
	}
	
	IEnumerator ReEnableScrollView(float timeToTake)
	{
		yield return new WaitForSeconds(timeToTake);
		pizzaScrollviewRef.SetActive(true);
	}
	
	void DisableAndTweenScale(GameObject targetObject)
	{
		TweenScale ts = targetObject.GetComponent<TweenScale>();
		
		if(ts != null)
		{
			ts.PlayReverse();
			// After the shrink tween, which ignores time scale as NGUI tweens do by default, event
			// 9000 resumes play.
			StartCoroutine(GenericDisableDelay(targetObject, ts.duration, 9000));
		}
		else
		{
			targetObject.SetActive(false);
			
			EventNumCheck(9000);
		}
	}
	
	void RealTutorialResume()
	{
		// In the menu scene nothing is restored, so the time scale, state and bus volumes stay as
		// they are.
		if(GameManager.LevelManagerRef.menuScene)
		{
			return;
		}
		
		tutorialPaused = false;
		
		// Returns to flyingDelivery for any state other than flyingNormal recorded at pause.
		if(isNormal)
		{
			GameManager.GameState = GameManager.GAMESTATES.flyingNormal;
		}
		else
		{
			GameManager.GameState = GameManager.GAMESTATES.flyingDelivery;
		}
		
		Time.timeScale = 1f;
		
		// Volumes go back to 1, not to whatever they were before the pause.
		if(MasterAudio.GrabBusByName("sfx") != null)
		{
			MasterAudio.SetBusVolumeByName("sfx", 1f);
		}
		if(MasterAudio.GrabBusByName("proj") != null)
		{
			MasterAudio.SetBusVolumeByName("proj", 1f);
		}
		if(MasterAudio.GrabBusByName("destroy") != null)
		{
			MasterAudio.SetBusVolumeByName("destroy", 1f);
		}		
	}
	
	/// <summary>
	/// Shows the tip for a check code (6001-7) if its PlayerPrefs flag is still 0, returning true
	/// only when one is shown.
	/// </summary>
	public bool CheckTutorialState(int checkNum)
	{
		// Reads the flag from GameManager.TutorialManagerRef, so the scripted tutorial scene
		// suppresses every tip.
		if(GameManager.TutorialManagerRef.tutorialScene)
		{
			return false;
		}
		
		switch(checkNum)
		{
			case 6001:
				// GetInt returns 0 for a missing key, so a tip shows on first use; unlike the
				// others this tip does not pause play.
				if(PlayerPrefs.GetInt("PizzaTutorial") == 0)
				{
					pizzaTutorialObject.SetActive(true);
					overlayRef.alpha = 0.1f;
					
					pizzaBGObject.SetActive(true);
					pizzaScrollviewRef.SetActive(false);
					
					return true;
				}
				break;
			case 6002:
				if(PlayerPrefs.GetInt("ShieldTutorial") == 0 && shieldTutorialObject != null)
				{
					RealTutorialPause();
					
					shieldTutorialObject.SetActive(true);
					
					return true;
				}
				break;
			case 6003:
				if(PlayerPrefs.GetInt("AbilityTutorial") == 0  && abilityTutorialObject != null)
				{
					RealTutorialPause();
					
					abilityTutorialObject.SetActive(true);
					
					return true;
				}
				break;
			case 6004:
				// The scrap tip waits until the ability tip has been dismissed.
				if(PlayerPrefs.GetInt("ScrapTutorial") == 0 && PlayerPrefs.GetInt("AbilityTutorial") != 0 && scrapTutorialObject != null)
				{
					RealTutorialPause();
					
					scrapTutorialObject.SetActive(true);
					
					GameManager.HasCheckedScrap = true;
					
					return true;
				}
				break;
			case 6005:
				if(PlayerPrefs.GetInt("BarrelRollTutorial") == 0 && barrelRollTutorialObject != null)
				{
					RealTutorialPause();
					
					barrelRollTutorialObject.SetActive(true);
					
					return true;
				}
				break;
			case 6006:
				if(PlayerPrefs.GetInt("EMRTutorial") == 0 && EMRTutorialObject != null)
				{
					RealTutorialPause();
					
					EMRTutorialObject.SetActive(true);
					
					return true;
				}
				break;
			case 6007:
				if(PlayerPrefs.GetInt("MultiChargerTutorial") == 0 && multiChargerTutorialObject != null)
				{
					RealTutorialPause();
					
					multiChargerTutorialObject.SetActive(true);
					
					return true;
				}
				break;
		}
		
		return false;
	}
	
	/// <summary>
	/// Disables the object after the delay in real seconds, so a tip that stopped time still goes,
	/// then optionally fires an event code; -1 fires none.
	/// </summary>
	IEnumerator GenericDisableDelay(GameObject objectToDisable, float timeToDisable, int eventAtEnd = -1)
	{
		yield return StartCoroutine(ExtensionsClass.CoroutineUtil.WaitForRealSeconds(timeToDisable));
		objectToDisable.SetActive(false);
		
		if(eventAtEnd > -1)
		{
			EventNumCheck(eventAtEnd);
		}
	}
	
	/// <summary>
	/// After 1.5s the camera stops following, the ship is forced upward, and 3.5s later the game
	/// over runs.
	/// </summary>
	IEnumerator CameraStopFollowDelay()
	{
		yield return new WaitForSeconds(1.5f);
		stopCamera = true;
		
		GameManager.StarShip.OverrideVert(500f ,true);
		
		StartCoroutine(TriggerGameOverDelay());
	}
	
	IEnumerator TriggerGameOverDelay()
	{
		yield return new WaitForSeconds(3.5f);
		
		StartCoroutine(GameOverDelay());
	}
	
	IEnumerator GameOverDelay()
	{
		GameManager.StarShip.GameOverActions();
		
		// One frame passes between the ship's game over actions and the level game over.
		yield return null;
		
		GameManager.LevelManagerRef.TriggerGameOver( true );
		
		ES2.Save<int>( 4, ExtensionsClass.ToFile("levelToLoad", GameManager.Gravy) );
	}
	
	IEnumerator ClickPreventionDisableDelay()
	{
		yield return new WaitForSeconds(1f);
		clickPrevention.enabled = false;
	}
	
	IEnumerator EnergyTutorialDelay()
	{
		yield return new WaitForSeconds(0.2f);
		tutorialPaused = true;
		phase3Stage2Box.SetActive(true);
		phase3EnergyFlash.enabled = true;		
		// Fill mirrors current energy out of 100, e.g. 40 energy gives 0.4.
		phase3EnergyFlash.fillAmount = GameManager.Cannon.CurrentEnergy / 100f;
		phase3Arrow.enabled = true;
		// The arrow bobs from its current spot to 30 units above it.
		phase3ArrowHover.to = new Vector3( phase3Arrow.transform.localPosition.x, (phase3Arrow.transform.localPosition.y + 30f), 0f );
		phase3ArrowHover.Play();
	}
	
	IEnumerator Phase3FinalDelay()
	{
		yield return new WaitForSeconds(0.5f);
		phase3Object.SetActive(false);
	}
	
	IEnumerator Phase2StartDelay()
	{
		rangeElapsed = 0f;
		yield return new WaitForSeconds(1f);
		phase2BigEye.Trigger();
		// Reset again after the wait, so the bars start from zero when phase 2 begins.
		rangeElapsed = 0;
		phase = 2;
	}
	
	IEnumerator Phase1StartDelay()
	{
		// Phase 1 checks begin 2s after code 1, together with the panel fade-in.
		yield return new WaitForSeconds(2f);
		phase = 1;
		phase1Object.SetActive(true);
		phase1Tween.PlayForward();
		phase1BigEye.Trigger();
	}
	
	/// <summary>
	/// Every 0.3s steps the lit sprite 1, 2, 1, 0, 1, 2 and so on, alternating sides each time it
	/// passes through the middle; it loops until stopped.
	/// </summary>
	IEnumerator Phase1Tilter()
	{
		bool right = true;
		
		while(true)
		{
			yield return new WaitForSeconds(0.3f);
			
			if(tiltSprites[0].alpha == 1)
			{
				tiltSprites[0].alpha = 0;
				tiltSprites[1].alpha = 1;
			}
			else if(tiltSprites[1].alpha == 1f)
			{
				tiltSprites[1].alpha = 0;

				if(right)
				{
					tiltSprites[2].alpha = 1;
					right = false;					
				}
				else
				{
					tiltSprites[0].alpha = 1;
					right = true;
				}
			}
			else if(tiltSprites[2].alpha == 1f)
			{
				tiltSprites[2].alpha = 0;
				tiltSprites[1].alpha = 1;
			}			
		}
	}
	
	private void ClearAllEnemies()
	{
		// Every component under the enemy pool that handles AllDestroyRemove receives it; those
		// without it are skipped.
		GameManager.EnemyPool.gameObject.BroadcastMessage("AllDestroyRemove", SendMessageOptions.DontRequireReceiver);
	}
	
	public void TutorialPause()
	{
		tutorialPaused = true;
	}
	
	public int Phase
	{
		get{ return phase; }
	}
	
	public bool TutorialPaused
	{
		get{ return tutorialPaused; }
	}
	
	public bool PreventDeliveries
	{
		get{ return preventDeliveries; }
	}
	
	public bool StopCamera
	{
		get{ return stopCamera; }
	}
	
	/// <summary>
	/// Advances to the next sequence without spawning; numInSub -1 makes the next TriggerInSequence
	/// spawn chunk 0.
	/// </summary>
	public void SetNextSequence()
	{
		numInSub = -1;
		
		numInSequence ++;
		
		if(numInSequence >= sequence.Length)
		{
			numInSequence = 0;
		}
	}
}
