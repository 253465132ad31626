/*
 * Runs a vertically scrolling level: it spawns level chunks from weighted per-sector tables and
 * mixes in delivery chunks on a timer. It also spawns ambient background, nebula and rare sprites
 * on random timers, raises ship speed after each fixed climb, and runs an EMR countdown that can
 * end the run. _currentSector indexes both sectors and completeText. topChunkPoint is the y at
 * which the next chunk appears, and nextChunk holds the latest chunk. RequestNewChunk calls
 * ChunkSetup before each weighted roll, so repeat limits on labels take effect. Reset stops the
 * named coroutines and returns to sector 0, and OnLiftoff starts the ambient spawners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class LevelManager : MonoBehaviour {
	private GameManager gameManagerRef;

	/// <summary>
	/// Cleared in Reset and exposed read-only through InFullFade and InFadeState.
	/// </summary>
	private bool inFullFade = false;
	private bool inFadeState = false;

	[System.Serializable]
	public class LabelHandler {
		public string label;
		public int __numSinceLastUse;
		/// <summary>
		/// ChunkSetup excludes this label's chunks while __numSinceLastUse is below this value, so
		/// the default -1 never blocks. With a value of 2, picking the label sets its count to 0,
		/// and each later pick adds 1. It becomes eligible again after two picks of other labels.
		/// </summary>
		public int minBeforeRepeat = -1;
	}
	[System.Serializable]
	public class ChunkHandler {
		public string name;
		public Chunk chunk;
		public int rate;
		public string label;
		[HideInInspector]
		public int __defaultRate;
		[HideInInspector]
		public int __rateCalcLow;
		[HideInInspector]
		public int __rateCalcHigh;
		[HideInInspector]
		public bool __isActive = true;
	}
	[System.Serializable]
	public class SECTOR {
		public float endTime;
		public Transform sectorStartChunk;
		public float minTimeBetweenDeliveries;
		public float maxTimeBetweenDeliveries;
		public ChunkHandler[] chunks;
		public LabelHandler[] labels;
		public string[] deliveryChunkNames;
		public Vector2 bgObjectTimeRange;
		public Transform[] bgObjectList;
		public Vector2 nebulaTimeRange;
		public Transform[] nebulaList;
		public Vector2 rareTimeRange;
		public Transform[] rareList;
		public float oldGenRangeMod = 1.25f;
	}

	public Shader defaultShader;
	public Shader whiteFlashShader;

	/// <summary>
	/// Height climbed between speed boosts. Each boost adds speedChangeAmount to FullVertSpeed over
	/// speedChangeTime seconds, and boosts start only while FullVertSpeed is below maxSpeed.
	/// </summary>
	public float speedChangeInterval = 10000;
	public float speedChangeAmount = 25;
	public float speedChangeTime = 2.5f;
	public float maxSpeed = 750;

	/// <summary>
	/// Upward climb accumulated since the last boost; Update compares it with speedChangeInterval.
	/// </summary>
	private float currentSpeedChangeInterval = 0;

	// Used for triggering speed up - a multiple of our height
	private float prevHeight = 0;
	public float fadeTime = 1.5f;

	public float foregroundObjectParallax = 0.5f;
	public float midgroundObjectParallax = 0.5f;
	public float backgroundObjectParallax = 0.5f;

    public UISprite emrBar;
    public UILabel emrTimerLabel;
    public UIPanel emrOverlayPanel;

	public GoodAlertHandler goodAlertRef;

	private bool emrModeActive = false;

	public EMRHandler emrHandler;
	/// <summary>
	/// emrTime is the countdown length and emrElapsed the time counted so far. emrHitCount is
	/// compared in Update against StarShip.emrNumEnemiesRequired.
	/// </summary>
	private float emrTime = 0f;
	private float emrElapsed = 0f;
	private int emrHitCount = 0;

	private bool emrSuspended = false;
	/// <summary>
	/// While true, Update stops adding to emrElapsed, which pauses the EMR countdown.
	/// </summary>
	public bool EmrSuspended {
		get { return emrSuspended; }
		set { emrSuspended = value; }
	}
	/// <summary>
	/// Starts an EMR countdown of time seconds. Update ends it early once enough hits land, or
	/// calls game over when it runs out. The alarm result is kept in sfxEMR so Update and Reset can
	/// stop it.
	/// </summary>
	public void ActivateEMRMode(float time) {
		emrModeActive = true;
		emrTime = time;
		emrElapsed = 0f;
        emrOverlayPanel.gameObject.SetActive( true ); // shows the EMR overlay panel.
        emrHandler.Trigger(time);
		sfxEMR = GameManager.PlaySoundAndSave("EMRAlarm", null, true);
	}

	// Methods to be used for the chunk system
	private Transform nextChunk;
	/// <summary>
	/// Latest spawned chunk. RequestNewChunk ignores requests while this chunk is still more than
	/// 50 units above the ship.
	/// </summary>
	public Transform NextChunk {
		get { return nextChunk;}
		set { nextChunk = value;}
	}
	public bool debugChunkScene = false;
	
	private List<string> debugChunkNameList = new List<string>();
	public List<string> DebugChunkStrings {
		get { return debugChunkNameList;}
	}
	private Object[] debugChunkObjects;
	private Transform[] debugChunkTransforms;
	private Chunk[] debugChunk;
	
	
	public bool menuScene = false;
	public bool endlessLevel = false;
	public bool tutorialLevel = false;

	/// <summary>
	/// Only non-endless levels use these. The first chunk request at or above this height spawns a
	/// random entry of levelEndDeliveryChunks, and the next request spawns levelEndChunk.
	/// </summary>
	public float levelEndPoint = 5000f; // Location of where the Cosmo suit is on the final level
	public Chunk levelEndChunk; // Where the cosmo suit chunk is.
	public Chunk[] levelEndDeliveryChunks; // chunks that precede the cosmo suit spawn - meant to be a special delivery
	/// <summary>
	/// True only between spawning the end delivery chunk and spawning levelEndChunk.
	/// </summary>
	private bool onEndRun = false;

	/// <summary>
	/// Holds the ambient spawners until the ship reaches height 2800. It starts them by name
	/// because Reset can stop only name-started coroutines with StopCoroutine(string).
	/// </summary>
	IEnumerator WaitForBG() {
		while(GameManager.StarShipHeight < 2800) {
			yield return null;
		}
		StartCoroutine("RareCountdown");
		StartCoroutine("BGCountdown");
		StartCoroutine("NebulaCountdown");
	}
	
	private IEnumerator EcofriendlyCountdown() {
		yield return new WaitForSeconds(180);
	}

	private string[] debugChunkNames;
	
	private DeliveryTracker deliveryTrackerRef;
	public DeliveryTracker DeliveryTrackerRef {
		get { return deliveryTrackerRef;}
		set { deliveryTrackerRef = value;}
	}

	public bool TrackingEco {
		get { return trackingEco;}
		set { trackingEco = value;}
	}

    private bool trackingEco = false;

	/// <summary>
	/// Endless loop that spawns background sprites. The first duration is rolled from the sector
	/// range, and elapsed starts at a random fraction of it, so the first spawn comes early. With a
	/// range of 10 to 20, a roll of 16 and oldGenRangeMod 1.25, the duration is 20 and elapsed
	/// starts between 0 and 20. Time counts only in flyingNormal with the tutorial not paused. The
	/// sector is read again at each spawn, so a sector change switches the list and range.
	/// </summary>
	private IEnumerator BGCountdown() {
		float elapsed = 0;
		float duration = UnityEngine.Random.Range(sectors[_currentSector].bgObjectTimeRange.x, sectors[_currentSector].bgObjectTimeRange.y);
        // Hack mod cause we're out of time
        if (!GameManager.NewGen) {
            duration *= sectors[_currentSector].oldGenRangeMod;
        }
		elapsed = UnityEngine.Random.value * duration;
		while(true) {
			if(GameManager.GameState == GameManager.GAMESTATES.flyingNormal && !GameManager.TutorialManagerRef.TutorialPaused) {
				elapsed += Time.deltaTime;
				if(elapsed >= duration) {
					tk2dBaseSprite selection = sectors[_currentSector].bgObjectList[Random.Range(0,sectors[_currentSector].bgObjectList.Length)].GetComponent<tk2dBaseSprite>();
					Vector3 halfSize = selection.GetBounds().extents;
					float randBG = UnityEngine.Random.Range(GameManager.RealBoundsOrigin.x + _realBGPad ,GameManager.RealBoundsTopRight.x - _realBGPad);
					// x is random between the padded bounds. y is RealBoundsTopRight.y raised by
					// StarShipHeight plus 1.1 half-heights of the sprite, and z is 1.
					PoolManager.Pools["Ambient"].Spawn(selection.transform, new Vector3(randBG,GameManager.RealBoundsTopRight.y + halfSize.y * 1.1f + GameManager.StarShipHeight,1f),Quaternion.identity);
					elapsed = 0;
					duration = UnityEngine.Random.Range(sectors[_currentSector].bgObjectTimeRange.x, sectors[_currentSector].bgObjectTimeRange.y);
                    // Hack mod cause we're out of time
                    if (!GameManager.NewGen) {
                        duration *= sectors[_currentSector].oldGenRangeMod;
                    }
				}
			}
			yield return null;
		}
	}
	/// <summary>
	/// Each pad is a fraction of the bounds width taken off both sides. Keeping it below 0.5 keeps
	/// the left limit below the right one.
	/// </summary>
	[Range(0f, 0.49f)]
    public float bgObjectPad = 0.2f;
    [Range(0f, 0.49f)]
    public float nebulaPad = 0.05f;
	[Range(0f, 0.49f)]
	public float rarePad = 0.35f;
	
	private float _realBGPad;
	private float _realNebulaPad;
	private float _realRarePad;

	/// <summary>
	/// Same timing as BGCountdown, but it skips the tutorial pause check. Its x range is narrowed
	/// by _realNebulaPad.
	/// </summary>
	IEnumerator NebulaCountdown() {
		float elapsed = 0;
		float duration = UnityEngine.Random.Range(sectors[_currentSector].nebulaTimeRange.x, sectors[_currentSector].nebulaTimeRange.y);
        // Hack mod cause we're out of time
        if (!GameManager.NewGen) {
            duration *= sectors[_currentSector].oldGenRangeMod;
        }
		elapsed = UnityEngine.Random.value * duration;
		while(true) {
			if(GameManager.GameState == GameManager.GAMESTATES.flyingNormal) {
				elapsed += Time.deltaTime;
				if(elapsed >= duration) {
					tk2dBaseSprite selection = sectors[_currentSector].nebulaList[Random.Range(0,sectors[_currentSector].nebulaList.Length)].GetComponent<tk2dBaseSprite>();
					Vector3 halfSize = selection.GetBounds().extents;
					// GetComponentsInChildren includes the selection's own sprite, so more than
					// one result means child sprites exist. The height offset then comes from the
					// last child sprite found.
					tk2dBaseSprite[] allS = selection.GetComponentsInChildren<tk2dBaseSprite>(true);
					if(allS.Length > 1) {
						foreach(tk2dBaseSprite s in allS) {
							if(s != selection) {
								halfSize = s.GetBounds().extents;
							}
						}
					}
					float randBG = UnityEngine.Random.Range(GameManager.RealBoundsOrigin.x + _realNebulaPad ,GameManager.RealBoundsTopRight.x - _realNebulaPad);
					PoolManager.Pools["Ambient"].Spawn(selection.transform, new Vector3(randBG,GameManager.RealBoundsTopRight.y + halfSize.y * 1.1f + GameManager.StarShipHeight,1f),Quaternion.identity);
					elapsed = 0;
					duration = UnityEngine.Random.Range(sectors[_currentSector].nebulaTimeRange.x, sectors[_currentSector].nebulaTimeRange.y);
                    // Hack mod cause we're out of time
                    if (!GameManager.NewGen) {
                        duration *= sectors[_currentSector].oldGenRangeMod;
                    }
				}
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Same timing and child-sprite sizing as NebulaCountdown, using the rare list, range and pad.
	/// </summary>
	IEnumerator RareCountdown() {
		float elapsed = 0;
		float duration = UnityEngine.Random.Range(sectors[_currentSector].rareTimeRange.x, sectors[_currentSector].rareTimeRange.y);
        // Hack mod cause we're out of time
        if (!GameManager.NewGen) {
            duration *= sectors[_currentSector].oldGenRangeMod;
        }
		elapsed = UnityEngine.Random.value * duration;
		while(true) {
			if(GameManager.GameState == GameManager.GAMESTATES.flyingNormal) {
				elapsed += Time.deltaTime;
				if(elapsed >= duration) {
					tk2dBaseSprite selection = sectors[_currentSector].rareList[Random.Range(0,sectors[_currentSector].rareList.Length)].GetComponent<tk2dBaseSprite>();
					Vector3 halfSize = selection.GetBounds().extents;
					tk2dBaseSprite[] allS = selection.transform.GetComponentsInChildren<tk2dBaseSprite>(true);
					if(allS.Length > 1) {
						foreach(tk2dBaseSprite s in allS) {
							if(s != selection) {
								halfSize = s.GetBounds().extents;
							}
						}
					}
					float randBG = UnityEngine.Random.Range(GameManager.RealBoundsOrigin.x + _realRarePad, GameManager.RealBoundsTopRight.x - _realRarePad);
					PoolManager.Pools["Ambient"].Spawn(selection.transform, new Vector3(randBG,GameManager.RealBoundsTopRight.y + halfSize.y * 1.1f + GameManager.StarShipHeight,1f),Quaternion.identity);
					elapsed = 0;
					duration = UnityEngine.Random.Range(sectors[_currentSector].rareTimeRange.x, sectors[_currentSector].rareTimeRange.y);
                    // Hack mod cause we're out of time
                    if (!GameManager.NewGen) {
                        duration *= sectors[_currentSector].oldGenRangeMod;
                    }
				}
			}
			yield return null;
		}
	}

    /// <summary>
    /// ChunkSetup runs first so availableChunks exists before any chunk request. If no skin slot
    /// matches GameManager.SkinSlot, the ship sprite is left unchanged. Pads are turned into world
    /// units here. With a bounds width of 20 and bgObjectPad 0.2, background x stays 4 units in
    /// from each side.
    /// </summary>
    private void Start()
    {
        // Build the chunkschedule
        ChunkSetup();
        if (!menuScene)
        {
            // Run through skin slots and find which set to set our ship to
            foreach (SkinSlot s in skinSlot)
            {
                if (GameManager.SkinSlot == s.id)
                {
                    GameManager.StarShip.SetSprite(s.spritePrefix);
                    break; // Found it!
                }
            }
        }
		_realBGPad = (GameManager.RealBoundsTopRight.x - GameManager.RealBoundsOrigin.x) * bgObjectPad;
		_realNebulaPad = (GameManager.RealBoundsTopRight.x - GameManager.RealBoundsOrigin.x) * nebulaPad;
		_realRarePad = (GameManager.RealBoundsTopRight.x - GameManager.RealBoundsOrigin.x) * rarePad;

		ResetLabels();
        
        // Set our previous height to our spawn height
        // Fixes an issue where you'd start in warp (since we jump it according to sector)
        prevHeight = GameManager.StarShipHeight;
    }

	/// <summary>
	/// Sets each label's counter equal to its minBeforeRepeat, which passes ChunkSetup's "below
	/// minimum" test, so every label starts eligible. Labels with a limit of 0 or less are left
	/// alone.
	/// </summary>
	private void ResetLabels() {
		foreach (LabelHandler l in sectors[_currentSector].labels) {
			if(l.minBeforeRepeat > 0) {
				l.__numSinceLastUse = l.minBeforeRepeat;
			}
		}
	}
	
	
	/// <summary>
	/// Waits two frames and then clears disallowMenu, which Reset sets.
	/// </summary>
	private IEnumerator DelayMenuButton() {
		int i = 0;
		while(i < 2) {
			yield return null;
			i++;
		}
		disallowMenu = false;
	}

	private bool disallowMenu= false;
	public bool DisallowMenu {
		get { return disallowMenu;}
	}
	/// <summary>
	/// Returns the level to a fresh run. Named coroutines are stopped, audio buses go back to full
	/// volume, and any delivery is destroyed before nextChunk is cleared. _currentSector goes to 0
	/// before ResetLabels, so sector 0's labels are the ones primed. ChunkSetup is not called here;
	/// the next RequestNewChunk rebuilds the table.
	/// </summary>
	public void Reset() {
		disallowMenu = true;
		StartCoroutine(DelayMenuButton());
		// Preventative actions against bugs
		StopCoroutine("SpeedChange");
		StopCoroutine("Fade");
		StopCoroutine("EndFade");
		StopCoroutine("EcofriendlyCountdown");
		StopCoroutine("BGCountdown");
		StopCoroutine("NebulaCountdown");
		StopCoroutine("RareCountdown");
		StopCoroutine("WaitForBG");
		
		MasterAudio.SetBusVolumeByName("sfx", 1);
		MasterAudio.SetBusVolumeByName("proj", 1);
        MasterAudio.SetBusVolumeByName("destroy", 1);
		MasterAudio.SetBusVolumeByName("UI", 1);

		trackingEco = false;
		inFullFade = false;
		prepForMega = false;
		inFadeState = false;

		DestroyDelivery(true);
		
		nextChunk = null;

		if (sfxEMR != null) {
			sfxEMR.ActingVariation.Stop();
		}
		sfxEMR = null;

		if(!GameManager.QuickStartRef.gameObject.activeSelf)
			GameManager.QuickStartRef.gameObject.SetActive(true);
		
		GameManager.QuickStartRef.Reset();

		GameManager.reverseDelivery = false;
		_currentDeliveryTime = 0;
		_currentSector = 0;
		ResetLabels();
		_previousDeliveryChunkName = string.Empty;
		crateContentsString = null;
		
		// Cleans up any unused crate popups
		CratePopUp[] popups = FindObjectsOfType(typeof(CratePopUp)) as CratePopUp[];
		if(popups != null) {
			foreach(CratePopUp popup in popups) {
				popup.StopAllCoroutines();
				NGUITools.Destroy(popup.gameObject);
			}
		}
		
        // Reset our "Money Delivered" and "Money Wasted" values to zero
        GameManager.ResetTrackedMoney();

        currentSpeedChangeInterval = 0;
		// prevHeight is read one frame later, so Update starts counting climb from the height seen
		// then.
		StartCoroutine(ResetHeightVar());

		emrElapsed = 0;
		emrHitCount = 0;
		emrModeActive = false;

        emrOverlayPanel.gameObject.SetActive( false ); // sets the EMR overlay panel to inactive.
        emrHandler.EndGood();
		emrSuspended = false;
	}
	
	/// <summary>
	/// Does nothing while the mega reset chunk is next, in tutorials, or while a delivery is
	/// loading. Otherwise it moves the spawn point to one unit above the camera's unshaken top edge
	/// and requests a chunk there. The position argument is not read by RequestNewChunk.
	/// </summary>
	public void ForceNewChunk() {
		if(nextChunk == megaResetChunk || tutorialLevel || preppingDelivery)
			return;

		topChunkPoint = GameManager.FollowCam.UnshakenPosition.y + GameManager.RealBoundsTopRight.y + 1;
		RequestNewChunk(Vector3.zero);
	}
	
    IEnumerator ResetHeightVar() {
		yield return 1;
        prevHeight = GameManager.StarShipHeight;
    }
	
	/// <summary>
	/// Waits one frame before spawning from the pool at x 0. topPoint is captured when the
	/// coroutine starts, and nextChunk changes only after the frame passes.
	/// </summary>
	IEnumerator SpawnChunkDelay(Transform transformToUse, float topPoint, string poolName = "Chunks") {
		yield return null;
		nextChunk = PoolManager.Pools[poolName].Spawn(transformToUse,new Vector3(0f,topPoint,0f),Quaternion.identity);

	}

	public void SpawnTutorialChunk(Transform transformToUse) {
		StartCoroutine(SpawnChunkDelay(transformToUse, topChunkPoint));
	}

	private string _previousDeliveryChunkName = string.Empty;
	/// <summary>
	/// Resets the delivery timer and builds a Resources path from the device generation and sector.
	/// Sector index 1 on new-gen gives "PizzaChunks/Sector2/" plus a name. Sector index 4 on an old
	/// device gives "PizzaChunksOldDevices/Sector3/Old" plus a name, since index 3 and higher share
	/// the Sector3 folder.
	/// </summary>
	private void SpawnNewDeliveryChunk() {
		_currentDeliveryTime = 0;
		// Get our delivery chunk names
		string chunkPath = string.Empty;
		if(GameManager.NewGen || UnityEngine.Application.isEditor || GameManager.UseNewGenChunks) {
			chunkPath = "PizzaChunks/Sector";
		} else {
			chunkPath = "PizzaChunksOldDevices/Sector";
		}
		if(_currentSector < 3) {
			chunkPath += (_currentSector+1).ToString() + "/";
		} else {
			chunkPath += "3/";
		}

		if(!GameManager.NewGen && !UnityEngine.Application.isEditor && !GameManager.UseNewGenChunks) {
			chunkPath += "Old";
		}

		// With no previous name, or fewer than two names, any name may be picked. Otherwise the
		// previous name is left out of the pool: names A, B and C with previous B give a pool of A
		// and C.
		if(_previousDeliveryChunkName == string.Empty || sectors[_currentSector].deliveryChunkNames.Length < 2) {
			int randInt = UnityEngine.Random.Range(0, sectors[_currentSector].deliveryChunkNames.Length);
			StartCoroutine(RealSpawnDeliveryChunk(chunkPath + sectors[_currentSector].deliveryChunkNames[randInt]));
			_previousDeliveryChunkName = sectors[_currentSector].deliveryChunkNames[randInt];
		} else {
			string[] deliveryPrefabPool = new string[sectors[_currentSector].deliveryChunkNames.Length - 1];
			int entry = 0;
			foreach(string currChunkName in sectors[_currentSector].deliveryChunkNames) {
				if(currChunkName != _previousDeliveryChunkName) {
					deliveryPrefabPool[entry] = currChunkName;
					entry++;
				}
			}
			int randInt = UnityEngine.Random.Range(0, deliveryPrefabPool.Length);
			StartCoroutine(RealSpawnDeliveryChunk(chunkPath + deliveryPrefabPool[randInt]));
			_previousDeliveryChunkName = deliveryPrefabPool[randInt];
		}
	}

	/// <summary>
	/// Decides what comes next, in order. Tutorials spawn nothing here, and a pending mega reset
	/// spawns megaResetChunk. The sector may then advance, spawning the new sector's start chunk if
	/// it has one, and the delivery schedule may then claim the slot. Otherwise the weighted table
	/// is rebuilt and a chunk is rolled, unless the level-end sequence applies.
	/// </summary>
	public void RequestNewChunk(Vector3 pos) {
		if(tutorialLevel)
			return;
		
		if(prepForMega) {
			StartCoroutine(SpawnChunkDelay(megaResetChunk, topChunkPoint));
			return;
		}
		if(nextChunk != null) {
			if(nextChunk.position.y > GameManager.StarShipHeight + 50)
				return; // we did a request too early, to ignore it
		}
		
        // Check to cycle our sector
        if (GameManager.StarShip.AttemptTime >= sectors[_currentSector].endTime && sectors[_currentSector].endTime > 0) {
			_currentSector++;
			if (GameManager.StarShip.AttemptTime >= sectors[_currentSector].endTime && sectors[_currentSector].endTime > 0) {
				_currentSector++; // We're already past the next sector, so go to the next
            }
			_previousDeliveryChunkName = string.Empty;
			if(GameManager.SectorReached < _currentSector) {
				GameManager.SectorReached = _currentSector;
			}

			ResetLabels();
			
			if(sectors[_currentSector].sectorStartChunk != null) {
				StartCoroutine(SpawnChunkDelay(sectors[_currentSector].sectorStartChunk, topChunkPoint));
				return;
			}

        }
		
		if(_currentDeliveryTime >= sectors[_currentSector].maxTimeBetweenDeliveries) {
			SpawnNewDeliveryChunk();
			return;
		}
		// Between the minimum and maximum times, the delivery chance rises linearly. With min 20,
		// max 40 and 30 seconds elapsed, the chance is 0.5. At or past max, a delivery is certain.
		if(_currentDeliveryTime >= sectors[_currentSector].minTimeBetweenDeliveries) {
			float deliveryWindow = (sectors[_currentSector].maxTimeBetweenDeliveries - sectors[_currentSector].minTimeBetweenDeliveries);
			float deliveryChance = (_currentDeliveryTime - sectors[_currentSector].minTimeBetweenDeliveries)/deliveryWindow;
			float roll = UnityEngine.Random.value;
			if(roll <= deliveryChance) {
				SpawnNewDeliveryChunk();
				return;
			}
		}

		ChunkSetup();
		
		if(GameManager.StarShipHeight >= levelEndPoint && !onEndRun && !endlessLevel) {
			onEndRun = true;
			
			// Spawn the chunk closest to our height
			Chunk deliveryChunk = levelEndDeliveryChunks[UnityEngine.Random.Range(0, levelEndDeliveryChunks.Length)];
			// Spawns straight from the pool, without the one-frame delay that the regular chunks
			// below use.
			nextChunk = PoolManager.Pools["Chunks"].Spawn(deliveryChunk.transform, new Vector3(0,topChunkPoint,0), Quaternion.identity);
			
		} else if(onEndRun) {
			nextChunk = PoolManager.Pools["Chunks"].Spawn(levelEndChunk.transform, new Vector3(0,topChunkPoint,0), Quaternion.identity);
			onEndRun = false;
		} else if(availableChunks != null && overallRate > 0) {
			// Random.Range(int,int) excludes the upper bound, so the roll runs from 1 to
			// overallRate. With rates 3 and 2, overallRate is 5: the first chunk owns 1 to 3 and
			// the second 4 and 5.
			int randInt = UnityEngine.Random.Range(1, overallRate + 1);
			ChunkHandler nextChunkHandler = null;
			foreach (ChunkHandler c in availableChunks) {
				if(randInt >= c.__rateCalcLow && randInt <= c.__rateCalcHigh) {
					nextChunkHandler = c;
					break;
				}
			}
			if(nextChunkHandler != null) {
				// Every label's counter goes up and the chosen label's counter drops to 0. The
				// next call's ChunkSetup uses these counts to apply the repeat limits.
				foreach (LabelHandler h in sectors[_currentSector].labels) {
					++h.__numSinceLastUse;
					if(h.label == nextChunkHandler.label) {
						h.__numSinceLastUse = 0;
					}
				}
				DebugChunkTracker(nextChunkHandler.label);
				if(nextChunkHandler != null && nextChunkHandler.chunk != null) {
					StartCoroutine(SpawnChunkDelay(nextChunkHandler.chunk.transform, topChunkPoint));
				}
			}
		}
	}
	
	/// <summary>
	/// Counts picks in PlayerPrefs under a key made of "Sector", the sector index and the label,
	/// and saves after every pick.
	/// </summary>
	private void DebugChunkTracker(string chunkLabel) {
		string pref = "Sector" + _currentSector.ToString() + chunkLabel;
		int val = PlayerPrefs.GetInt(pref, 0);
		val++;
		PlayerPrefs.SetInt(pref, val);
		PlayerPrefs.Save();
	}

	private bool pizzaChunkIncoming = false;
	private int preRunCash;

	/// <summary>
	/// Clearing the flag each LateUpdate means IncomingPizzaChunk blocks standstill spawns only for
	/// the rest of the frame in which it was called.
	/// </summary>
	private void LateUpdate() {
		
		pizzaChunkIncoming = false;
	}

	public void IncomingPizzaChunk() {
		pizzaChunkIncoming = true;
	}

	private Transform standstillTransform;
    public Transform StandstillTransform {
        get { return standstillTransform;}
    }
	private BasicShipObstacle standstillObstacle;
    public BasicShipObstacle StandstillObstacle {
        get { return standstillObstacle;}
    }

	public Transform[] standstillEnemies;
	/// <summary>
	/// Spawns a random standstill enemy above the ship. It sits RealBoundsTopRight.y plus the
	/// sprite's full height above the ship, at z 1.94. If any collider tagged NoSpawnZone lies
	/// within 50 units, nothing spawns. The spawned transform and its obstacle are kept for the two
	/// properties above.
	/// </summary>
	public void SpawnStandstillPrevention() {
		if(standstillEnemies != null && !pizzaChunkIncoming) {
			int rand = UnityEngine.Random.Range(0, standstillEnemies.Length);
			Vector3 spawnLoc = new Vector3(GameManager.StarShipPosition.x, GameManager.StarShipPosition.y + GameManager.RealBoundsTopRight.y
			                               + standstillEnemies[rand].GetComponent<tk2dBaseSprite>().GetBounds().size.y, 1.94f);
			Collider[] noSpawnZones = Physics.OverlapSphere(spawnLoc, 50f);
			if(noSpawnZones != null) {
				for(int i = 0; i < noSpawnZones.Length; i++) {
					if(noSpawnZones[i].tag == "NoSpawnZone") {
						return;
					}
				}
			}
			standstillTransform = PoolManager.Pools["Enemies"].Spawn(standstillEnemies[rand],
			                                                          spawnLoc,
			                                                           Quaternion.identity);
			standstillObstacle = standstillTransform.GetComponent<BasicShipObstacle>();
		}
	}

	[System.Serializable]
	public class CompleteText {
		public string[] labels;
	}
	public string crateContentStringText = ">> 00 NEW INGREDIENT : &&. INSTALLED.";
	
	private string[] crateContentsString = null;
	public string[] CrateContentsString {
		get { return crateContentsString;}
	}
	
	private HeadSelector headSelector;
	/// <summary>
	/// Finds and caches the HeadSelector, searching again on each access while none is found.
	/// </summary>
	public HeadSelector TheHeadSelector {
		get {
			if(headSelector == null) {
				headSelector = FindObjectOfType(typeof(HeadSelector)) as HeadSelector;
			}
			return headSelector;
		}
	}
	
	private int _currentSector = 0;
	public int CurrentSector {
		get { return _currentSector;}
	}
	public SECTOR[] sectors;
	/// <summary>
	/// Seconds spent in flyingNormal since the last delivery chunk. Update adds to it, and
	/// SpawnNewDeliveryChunk and Reset zero it.
	/// </summary>
	private float _currentDeliveryTime;
	
	
	/// <summary>
	/// availableChunks is null when no chunk is eligible, and RequestNewChunk then spawns no
	/// weighted chunk.
	/// </summary>
	private ChunkHandler[] availableChunks;
	private ChunkHandler[] unavailableChunks;
	private ChunkHandler firstChunk;

	/// <summary>
	/// Splits the current sector's chunks into eligible and excluded lists. A chunk is excluded
	/// when its label is missing from the sector's labels or is still under its repeat limit.
	/// Eligible chunks get consecutive inclusive roll ranges. With rates 3, 0 and 2, the ranges are
	/// 1 to 3, 4 to 3 and 4 to 5. The zero-rate entry has low above high, so it can never be
	/// rolled.
	/// </summary>
	private void ChunkSetup() {
		ChunkHandler[] availableTypes = new ChunkHandler[sectors[_currentSector].chunks.Length];
		ChunkHandler[] unavailableTypes = new ChunkHandler[sectors[_currentSector].chunks.Length];
		int availableCount = 0;
		int unavailableCount = 0;
		overallRate = 0;
		
		foreach (ChunkHandler c in sectors[_currentSector].chunks) {
			bool allowedToAdd = true;
			LabelHandler label = LabelFinder(c.label);
			if(label == null) {
				allowedToAdd = false;
			} else if(label.__numSinceLastUse < label.minBeforeRepeat) {
				allowedToAdd = false;
			}
			if(allowedToAdd) {
				availableCount++;
				availableTypes[availableCount-1] = c;
			} else {
				unavailableCount++;
				unavailableTypes[unavailableCount-1] = c;
				unavailableTypes[unavailableCount-1].__isActive = false;
			}
		}
		
		if(availableCount > 0) {
			availableChunks = new ChunkHandler[availableCount];
			for(int i = 0; i < availableCount; i++) {
				availableChunks[i] = availableTypes[i];
				availableChunks[i].__rateCalcHigh = 0;
				availableChunks[i].__rateCalcLow = 0;
				availableChunks[i].__rateCalcLow = overallRate + 1;
				overallRate += availableChunks[i].rate;
				availableChunks[i].__rateCalcHigh = overallRate;
			}
		} else {
			availableChunks = null;
		}
        if (unavailableCount > 0){
            unavailableChunks = new ChunkHandler[unavailableCount];
            for (int i = 0; i < unavailableCount; i++)
            {
                unavailableChunks[i] = unavailableTypes[i];
            }
        } else {
            unavailableChunks = null;
        }
    }


	/// <summary>
	/// Sum of eligible rates and the top of the roll range; at 0, RequestNewChunk makes no weighted
	/// pick.
	/// </summary>
	private int overallRate;
	
	/// <summary>
	/// y at which the next chunk spawns. It can be set through TopChunkPoint and is raised by
	/// ForceNewChunk and RealSpawnDeliveryChunk. Update forces a chunk when the ship rises past it.
	/// </summary>
	private float topChunkPoint = 0;
	public float TopChunkPoint {
		get { return topChunkPoint;}
		set { topChunkPoint = value;}
	}
	
	public InterfaceElement[] elementsToDisableOnGameOver;
	public GameOverElement gameOverElement;
	
	public CompleteText[] completeText;

	public Transform megaResetChunk;
	/// <summary>
	/// While true, every RequestNewChunk spawns megaResetChunk, and Update does not force
	/// error-correction chunks.
	/// </summary>
	private bool prepForMega= false;
	public bool PrepForMega {
		get { return prepForMega;}
		set { prepForMega = value;}
	}

	/// <summary>
	/// Picks a random line for the current sector, uppercased; completeText is indexed by the same
	/// sector index as sectors.
	/// </summary>
	public string OrderCompleteText() {
		
		int randString = UnityEngine.Random.Range(0, completeText[_currentSector].labels.Length);
		return completeText[_currentSector].labels[randString].ToUpper();
	}

	[System.Serializable]
	public class SkinSlot {
		public int id;
		public string spritePrefix;
	}
	public SkinSlot[] skinSlot;

	// For testing chunks individually, but still program the numbers we would normally use
	public void DebugChangeChunk(Chunk chunk) {
		sectors[0].chunks[1].chunk = chunk;
	}

	private bool canSpawnErrorCorrectChunk = true;

	/// <summary>
	/// Each frame, Update forces a chunk if the ship has risen past topChunkPoint, triggers speed
	/// boosts from climb, and advances the EMR countdown. After a forced chunk the flag is false.
	/// If the ship is still above the spawn point next frame, the flag is set true again, so a
	/// retry happens every other frame. During warp the flag is cleared before the check each
	/// frame, so no chunk is forced.
	/// </summary>
	private void Update() {
		if(GameManager.GameState == GameManager.GAMESTATES.flyingNormal) {
			_currentDeliveryTime += Time.deltaTime;
			// If our ship begins in warp, don't allow an error correction chunk, since we're trying to catch up to the chunk
			if(GameManager.StarShip.speedState == Starship.SPEEDSTATE.moveToWarp
			   || GameManager.StarShip.speedState == Starship.SPEEDSTATE.inWarp
			   || GameManager.StarShip.speedState == Starship.SPEEDSTATE.moveFromWarp) {
				canSpawnErrorCorrectChunk = false;
			}
			if(GameManager.StarShipHeight > topChunkPoint && canSpawnErrorCorrectChunk && !prepForMega && !preppingDelivery) {
				ForceNewChunk();
				canSpawnErrorCorrectChunk = false;
			} else if(GameManager.StarShipHeight > topChunkPoint) {
				canSpawnErrorCorrectChunk = true;
			}
		}

		if(!menuScene && GameManager.StarShip.FullVertSpeed < maxSpeed ) {
			
			// Only upward movement counts. With an interval of 10000, the boost starts once 10000
			// units of climb have built up. The boost is started by name so Reset can stop it.
			if( GameManager.StarShipHeight > prevHeight ) {
				currentSpeedChangeInterval += GameManager.StarShipHeight - prevHeight;
				prevHeight = GameManager.StarShipHeight;
			}
			
			if(currentSpeedChangeInterval >= speedChangeInterval) {
				currentSpeedChangeInterval = 0;
				StartCoroutine("SpeedChange");
			}
		}
		
		if(emrModeActive) {
            // Enough hits end the mode early and shield the ship. The timeout check below still
            // runs in this same frame.
            if (emrHitCount >= GameManager.StarShip.emrNumEnemiesRequired ) {
                emrModeActive = false;
                if (sfxEMR != null) {
                    sfxEMR.ActingVariation.Stop();
                }
                // Just make sure the trigger isn't running and start it up to clear the mesh to normal
                emrHandler.emrScale.ResetToBeginning();
                emrHandler.emrScale.PlayForward();
                GameManager.StarShip.ForceEnableDamageShield();
            }

            // We wait for the UI label to do its count up to this amount, then we do the GAME OVER stuff
			if(!emrSuspended)
	            emrElapsed += Time.deltaTime;
            // Time ran out. Hits are cleared, the ship runs its game-over actions, and game over
            // is triggered as a failure.
            if ( emrElapsed >= emrTime ) {
                emrModeActive = false;
                emrElapsed = 0;
                if (sfxEMR != null) {
                    sfxEMR.ActingVariation.Stop();
                }
                // Reset our hit count - prevents it getting stuck with a previous run if we've sat on start screen for a while
                emrHitCount = 0;
                GameManager.StarShip.GameOverActions();

                // Do the Game Over Handler
                this.TriggerGameOver( true );
                emrHandler.EndBad();
            }

		}
	}
	
	/// <summary>
	/// Lowers Time.timeScale by 0.01 each frame until it reaches 0.5, which takes about 50 frames.
	/// It does not restore the scale.
	/// </summary>
	private IEnumerator Slowdown() {
		float _scale = 1f;
		while(_scale > 0.5f) {
			_scale -= 0.01f;
			Time.timeScale = _scale;
			yield return null;
		}
	}

	private void ClampSpeed() {
		
		if(GameManager.StarShip.FullVertSpeed > maxSpeed) {
			GameManager.StarShip.UpdateRealSpeed( maxSpeed );
		}
		
	}
	
	/// <summary>
	/// Ramps speed linearly from the start value over speedChangeTime, using frame time. With 500,
	/// an amount of 25 and a time of 2.5, the speed at 1.25 seconds is 512.5. It is clamped on
	/// every step, so a target above maxSpeed ends at maxSpeed.
	/// </summary>
	private IEnumerator SpeedChange(){
		float elapsed = 0;
		float oldSpeed = GameManager.StarShip.FullVertSpeed;
		float newSpeed = oldSpeed + speedChangeAmount;
		
		while( elapsed < speedChangeTime ) {
			
			yield return 1;
			
			elapsed += Time.deltaTime;
			
			GameManager.StarShip.UpdateRealSpeed( Mathf.Lerp( oldSpeed, newSpeed, elapsed / speedChangeTime ) );
			
			ClampSpeed();
		}
		
		GameManager.StarShip.UpdateRealSpeed( newSpeed );
		
		ClampSpeed();
		
	}
	
	/// <summary>
	/// Returns the first label with an exact string match, or null; ChunkSetup treats null as
	/// "exclude this chunk".
	/// </summary>
	private LabelHandler LabelFinder(string labelToFind) {
		foreach(LabelHandler l in sectors[_currentSector].labels) {
			if(labelToFind == l.label) {
				return l;
			}
		}
		return null;
	}
	
	/// <summary>
	/// debugChunkNames and debugChunk are parallel arrays. An unknown label does nothing. Otherwise
	/// the chunk replaces the current sector's second entry, and the table is rebuilt.
	/// </summary>
	public void DebugChangeChunk(string label) {
		// In case this changes, the index will need to be figured out, so this is protection for a broken method
		int newIndex = -1;
		for(int i = 0; i < debugChunkNames.Length; i++) {
			if(label == debugChunkNames[i]) {
				newIndex = i;
				break;
			}
		}
		if(newIndex == -1)
			return;

		sectors[_currentSector].chunks[1].chunk = debugChunk[newIndex];
		
		ChunkSetup();
	}

	[ExecuteInEditMode]
	public void RenameChunks() {
		foreach(SECTOR s in sectors) {
			foreach(ChunkHandler c in s.chunks) {
				c.name = c.chunk.name;
			}
		}

	}

	private GameObject deliveryObject;
	private bool preppingDelivery = false;

	/// <summary>
	/// Loads the delivery prefab asynchronously, keeping preppingDelivery true so ForceNewChunk and
	/// Update's forced chunk stay off. The spawn point is raised to at least one unit above the
	/// camera's unshaken top edge. The object is instantiated rather than pooled. OnSpawned is
	/// broadcast so components that set up in OnSpawned still run. The flag clears one frame after
	/// the spawn.
	/// </summary>
	IEnumerator RealSpawnDeliveryChunk(string name) {
		preppingDelivery = true;
		ResourceRequest request = Resources.LoadAsync(name);
		yield return request;
		GameObject deliveryPrefab = request.asset as GameObject;
		yield return null;
		float cameraTopPoint = GameManager.FollowCam.UnshakenPosition.y + GameManager.RealBoundsTopRight.y + 1;
		if(topChunkPoint < cameraTopPoint) {
			topChunkPoint = cameraTopPoint;
		}
		deliveryObject = Instantiate(deliveryPrefab, new Vector3(0f,topChunkPoint,0f),Quaternion.identity) as GameObject;
		
		nextChunk = deliveryObject.transform;
		deliveryObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
		deliveryPrefab = null;
		yield return null;
		preppingDelivery = false;
	}
	
	/// <summary>
	/// Sends OnDespawned and destroys the delivery object. Unity's Destroy takes effect at the end
	/// of the frame, so comparing its transform with nextChunk afterwards still works.
	/// </summary>
	public void DestroyDelivery(bool reset = false) {
		if(deliveryObject != null) {
			deliveryObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			Destroy(deliveryObject);
			if(nextChunk == deliveryObject.transform) {
				nextChunk = null;
			}
		}
		deliveryObject = null;
	}
	
	[ExecuteInEditMode]
	public void SwitchToStrings() {
		
	}

	public int EmrHitCount {
		get { return emrHitCount;}
		set { emrHitCount = value;}
	}

	public bool EmrModeActive {
		get { return emrModeActive;}
	}

	PlaySoundResult sfxEMR;

	/// <summary>
	/// Starts the named ambient wait and resets the head selector. Positive locked-ingredient ids
	/// are copied into possibleCrateUnlocks. With ids 0, 5, 0 and 7, possibleCrateUnlocks becomes 5
	/// and 7, and savedCrateUnlocks becomes two zeros. With no positive ids, both arrays keep their
	/// previous contents.
	/// </summary>
	public void OnLiftoff() {
		StartCoroutine("WaitForBG");
		if(TheHeadSelector != null) {
			TheHeadSelector.Reset();
		}
		
		int numPickups = 0;
		foreach(int i in GameManager.LockedIngredients) {
			if(i > 0) {
				numPickups++;
			}
		}
		if(numPickups > 0) {
			GameManager.possibleCrateUnlocks = new int[numPickups];
			GameManager.savedCrateUnlocks = new int[numPickups];
			int ind = 0;
			foreach(int i in GameManager.LockedIngredients) {
				if(i > 0) {
					GameManager.possibleCrateUnlocks[ind] = i;
					ind++;
				}
			}
		}
	}
	
	public GameManager GameManagerRef {
		get { return gameManagerRef;}
		set { gameManagerRef = value;}
	}
	
	public bool InFullFade {
		get { return inFullFade;}
	}
	public bool InFadeState {
		get { return inFadeState;}
	}

	/// <summary>
	/// The state becomes gameOver first, which halts Update's flyingNormal work and the ambient
	/// timers. Saved unlocks are written until the first value of 0 or below. An array holding 5
	/// then 0 saves one ingredient and sets the text to "1 NEW TOPPINGS.". The game-over screens,
	/// ship collider and UI pool are then handled.
	/// </summary>
	public void TriggerGameOver(bool isFailure) {
	    GameManager.GameState = GameManager.GAMESTATES.gameOver;
		GameManager.FollowCam.EndOfLevel();
		
		// Resets everyone so we don't have to wait for them to land to stop their sounds
		goodAlertRef.ResetAll();
		
		// Play our quite chilling game over sound
		GameManager.PlaySound("GameOver");
		int totalNewUnlocks = 0;
		if(GameManager.savedCrateUnlocks != null && GameManager.savedCrateUnlocks.Length > 0) {
			foreach(int c in GameManager.savedCrateUnlocks) {
				if(c <= 0)
					break;
				// Be sure to save them for offline, just in case a glitch occurs
				GameManager.SaveNewIngredient(c, false);
				totalNewUnlocks++;
			}
		}
		if(totalNewUnlocks > 0) {
			crateContentsString = new string[1];
			crateContentsString[0] = totalNewUnlocks.ToString() + " NEW TOPPINGS.";
		}

		GameManager.GameOverManagerRef.Trigger();
		gameOverElement.Activate(isFailure);

		// Disable our StarShip's Collider
		GameManager.StarShip.SetColliderState(false);

		// Clean up any UI objects so they don't linger on the game over screen
		PoolManager.Pools["UI"].DespawnAll(false);
	}

}
