using UnityEngine;
using System.Collections;

/// <summary>
/// The player ship. After Liftoff it climbs by itself at VertSpeed (plus the freeway bonus), steered
/// in x by TiltControl, through delivery lanes, warps and the level end. Heat is its hit points in
/// Kelvin: shields take hits first, heat goes when none are left, and at zero heat the run ends (or
/// the emergency matter reconstitutor starts EMR mode). Fuel feeds the equipped flight action.
/// </summary>
public class Starship : MonoBehaviour
{
	public enum SPEEDSTATE { normal, moveToPizza, moveFromPizza, moveToWarp, inWarp, moveFromWarp, levelEnd }

	/// <summary>
	/// An active ability the ship can carry: equipped when its abilityID is GameManager.ActiveStarshipAbility.
	/// </summary>
	[System.Serializable]
	public class FlightAction {
		public int abilityID;
		public StarshipPower power;
		public bool phaseShift;			// the ship shrinks and passes through obstacles while it runs
		public float rateOfFire = 0.15f;
		public float fuelPerSecond = 20f;
	}

	// One starting speed per starting sector: index GameManager.SectorSkipActive (0 = from the ground).
	public float[] startingVertSpeed = { 400f, 500f, 600f };
	public float acceleration = 300f;	// units/s² toward the speed the state asks for
	public float rotateSpeed = 6f;
	public float pizzaRotateSpeed = 4f;
	public float phaseScale = 0.5f;

	public float startingHeat = 1000f;
	public float shieldedTime = 1f;		// immunity after a hit
	public int shieldAmount;
	public bool screenClearingShield;
	public float startingFuel;			// copied from GameManager.StartingFuel
	public float reserveFuel = 100f;	// pickups may fill this far above a full tank (FuelTracker's overflow tank)
	public FlightAction[] flightActions;

	public int emrNumEnemiesRequired = 3;
	public float emrTime = 5f;

	public float barrelRollTime = 0.5f;
	public float barrelRollCooldown = 3f;

	// Holding x within standstillRange for standstillTime spawns the standstill enemy above the ship.
	public float standstillTime = 5f;
	public float standstillRange = 40f;

	public float cloudShakeTime = 0.5f;
	public float cloudShakeMagnitude = 3f;

	// Past this height the level asks for the mega-reset chunk, whose trigger shifts the world down 150000.
	public float megaResetHeight = 160000f;

	public ShieldUI shieldUI;
	public BarrelRollIndicator barrelRollIndicator;

	// Set each frame by a homing fuel pickup; shows the magnet effect for that frame.
	[HideInInspector]
	public bool attracting;

	public SPEEDSTATE speedState { get; private set; }
	public float VertSpeed { get; private set; }
	public float FullVertSpeed { get; private set; }
	public float CurrentFreewayModifier { get; private set; }
	public float YHeight { get; set; }
	// The run's distance flown (units climbed, freeway included), which sector endTimes and warp targets measure.
	public float AttemptTime { get; private set; }
	public float CurrentFuel { get; private set; }
	public float CurrentHeat { get; private set; }
	public int CurrentShields { get; private set; }
	public float ZoneDamageAmount { get; private set; }
	public bool PhaseShifting { get; private set; }
	public bool ExecutingBarrelRoll { get; private set; }
	public bool FlightActionActive { get; private set; }
	public bool HitThisFrame { get; private set; }
	public bool FrameImmune { get { return _frameImmuneTime > 0f; } }
	public bool ShieldImmune { get { return _shieldImmuneTime > 0f; } }
	public bool PizzaAnimReady { get { return speedState == SPEEDSTATE.moveToPizza; } }
	public bool IsLiftedOff { get; private set; }
	public bool StandstillPaused { get; set; }
	public tk2dBaseSprite ShipSprite { get; private set; }
	public TiltControl TiltControlRef { get; private set; }
	public RadialWarningMeter WarningMeter { get; set; }
	public TemperatureText TempTextRef { get; set; }

	public StarshipPower ActiveFlightAction {
		get {
			FlightAction action = EquippedAction();
			return action != null ? action.power : null;
		}
	}

	private BarrelRoll _barrelRoll;
	private HyperShield _hyperShield;
	private FuelMagnetEffect _magnet;
	private Brakelight _brakelight;
	private Starmaker _starmaker;
	private Vector3 _padPosition;

	private float _frameImmuneTime;
	private float _shieldImmuneTime;
	private bool _inZone;
	private bool _zoneThisFrame;
	private float _zoneEntryHeat;

	private Vector3 _lane;
	private float _laneWidth;
	private float _pizzaSpeed;
	private float _warpSpeed;
	private bool _overrideVert;
	private float _overrideSpeed;
	private float _freewayTarget;
	private float _freewayRate;
	private bool _brakeOn;
	private bool _barrelRollCooling;
	private int _actionPressFrame;
	private float _standstillX;
	private float _standstillElapsed;

	private void Awake() {
		ShipSprite = GetComponent<tk2dBaseSprite>();
		TiltControlRef = GetComponent<TiltControl>();
		_barrelRoll = Child<BarrelRoll>();
		_hyperShield = Child<HyperShield>();
		_magnet = Child<FuelMagnetEffect>();
		_brakelight = Child<Brakelight>();
		CurrentHeat = startingHeat;
	}

	private void Start() {
		// GameManager has computed the tank (upgrades and pizza boost) by now; nothing else reads it.
		startingFuel = GameManager.StartingFuel;
		_starmaker = FindObjectOfType(typeof(Starmaker)) as Starmaker;
		_padPosition = new Vector3(GameManager.ExactMidPoint, transform.position.y, transform.position.z);
		YHeight = _padPosition.y;
		FullVertSpeed = StartingSpeed();
		CurrentHeat = startingHeat;
		CurrentFuel = startingFuel;
		CurrentShields = shieldAmount;
	}

	private T Child<T>() where T : Component {
		T[] found = GetComponentsInChildren<T>(true);
		return found.Length > 0 ? found[0] : null;
	}

	private float StartingSpeed() {
		if(startingVertSpeed == null || startingVertSpeed.Length == 0)
			return FullVertSpeed;
		return startingVertSpeed[Mathf.Clamp(GameManager.SectorSkipActive, 0, startingVertSpeed.Length - 1)];
	}

	private FlightAction EquippedAction() {
		if(flightActions != null && GameManager.ActiveStarshipAbility != 0) {
			foreach(FlightAction action in flightActions) {
				if(action.abilityID == GameManager.ActiveStarshipAbility && action.power != null)
					return action;
			}
		}
		return null;
	}

	/// <summary>
	/// Starts the run (both start handlers only do their UI): flying state, the level's liftoff
	/// setup, tilt, and the climb from standstill up to the starting speed.
	/// </summary>
	public void Liftoff() {
		if(IsLiftedOff)
			return;
		IsLiftedOff = true;
		GameManager.GameState = GameManager.GAMESTATES.flyingNormal;
		GameManager.LevelManagerRef.OnLiftoff();
		TiltControlRef.Liftoff();
		FullVertSpeed = StartingSpeed();
		// The run starts with the shields set now (the debug +/- buttons change shieldAmount on the pad).
		CurrentShields = shieldAmount;
		VertSpeed = 0f;
		speedState = SPEEDSTATE.normal;
		_standstillX = transform.position.x;
		_standstillElapsed = 0f;
		// The HUD was switched on by the liftoff button this frame; its Start runs before it is filled.
		StartCoroutine(ShowShieldsNextFrame());
		if(GameManager.BarrelRollModule && barrelRollIndicator != null)
			barrelRollIndicator.Trigger();
	}

	private void Update() {
		GameManager.GAMESTATES state = GameManager.GameState;
		bool flying = state == GameManager.GAMESTATES.flyingNormal || state == GameManager.GAMESTATES.flyingDelivery
			|| state == GameManager.GAMESTATES.levelComplete;
		if(!IsLiftedOff || (!flying && !_overrideVert))
			return;
		float dt = Time.deltaTime;

		_frameImmuneTime -= dt;
		_shieldImmuneTime -= dt;

		if(FlightActionActive) {
			CurrentFuel -= EquippedAction().fuelPerSecond * dt;
			if(CurrentFuel <= 0f) {
				CurrentFuel = 0f;
				EndFlightAction();
			}
		}

		UpdateSpeed(dt);
		CurrentFreewayModifier = Mathf.MoveTowards(CurrentFreewayModifier, _freewayTarget, _freewayRate * dt);

		float x;
		if(speedState == SPEEDSTATE.moveToPizza)
			x = TiltControlRef.PizzaRotate(_lane.x - _laneWidth, _lane.x, _lane.x + _laneWidth);
		else if(speedState == SPEEDSTATE.levelEnd)
			x = Mathf.Lerp(transform.position.x, GameManager.ExactMidPoint, rotateSpeed * dt);
		else
			x = TiltControlRef.Rotate();

		StandstillCheck(x, dt);

		// The tutorial's pauses hold the world still (as Parallax does), so the ship holds too.
		if(GameManager.TutorialManagerRef == null || !GameManager.TutorialManagerRef.TutorialPaused) {
			float climb = VertSpeed * (1f + CurrentFreewayModifier) * dt;
			YHeight += climb;
			AttemptTime += climb;
		}
		// Far up, the level sends the mega-reset chunk, which shifts the world down.
		if(YHeight > megaResetHeight)
			GameManager.LevelManagerRef.PrepForMega = true;
		transform.position = new Vector3(x, YHeight, transform.position.z);
	}

	private void UpdateSpeed(float dt) {
		if(_overrideVert) {
			VertSpeed = _overrideSpeed;
			return;
		}
		if(speedState == SPEEDSTATE.moveToWarp || speedState == SPEEDSTATE.inWarp || speedState == SPEEDSTATE.moveFromWarp) {
			VertSpeed = _warpSpeed;
			return;
		}
		float target = FullVertSpeed;
		if(speedState == SPEEDSTATE.moveToPizza)
			target = _pizzaSpeed;
		else if(speedState == SPEEDSTATE.levelEnd)
			target = 0f;
		SetBrakelight(VertSpeed > target);
		VertSpeed = Mathf.MoveTowards(VertSpeed, target, acceleration * dt);
		if(speedState == SPEEDSTATE.moveFromPizza && VertSpeed == FullVertSpeed)
			speedState = SPEEDSTATE.normal;
	}

	private void SetBrakelight(bool on) {
		if(_brakelight != null && on != _brakeOn) {
			_brakeOn = on;
			_brakelight.Toggle(on);
		}
	}

	private void StandstillCheck(float x, float dt) {
		LevelManager level = GameManager.LevelManagerRef;
		if(StandstillPaused || GameManager.GameState != GameManager.GAMESTATES.flyingNormal || speedState != SPEEDSTATE.normal
		   || Mathf.Abs(x - _standstillX) > standstillRange || level.standstillEnemies == null || level.standstillEnemies.Length == 0) {
			_standstillX = x;
			_standstillElapsed = 0f;
			return;
		}
		_standstillElapsed += dt;
		if(_standstillElapsed >= standstillTime) {
			_standstillElapsed = 0f;
			level.SpawnStandstillPrevention();
		}
	}

	private void LateUpdate() {
		HitThisFrame = false;
		// A damage zone calls HitShip every frame the ship is inside; a frame without one ends it.
		if(!_zoneThisFrame)
			ZoneDamageAmount = 0f;
		_inZone = _zoneThisFrame;
		_zoneThisFrame = false;

		if(_magnet != null && _magnet.gameObject.activeSelf != attracting)
			_magnet.gameObject.SetActive(attracting);
		attracting = false;
	}

	/// <summary>
	/// Damage intake. Only normal flight hurts (a delivery, pause or game over does not). A per-second
	/// zone drains heatLoss and slowDown per second and fills ZoneDamageAmount with the share of the
	/// heat it has taken since the ship entered it. Any other hit, unless immune, takes a shield (then
	/// shieldedTime of ShieldImmune) or else heatLoss of heat (then shieldedTime of FrameImmune), and
	/// slows the ship by the fraction slowDown. During EMR mode hits fill hearts instead.
	/// </summary>
	public void HitShip(float heatLoss, float slowDown, bool heatLossPerSecond, string name, bool isHumanoid, int cashOnDemolish) {
		if(!IsLiftedOff || GameManager.GameState != GameManager.GAMESTATES.flyingNormal)
			return;
		LevelManager level = GameManager.LevelManagerRef;
		bool passThrough = ExecutingBarrelRoll || PhaseShifting || (FlightActionActive && ActiveFlightAction.damageImmune);

		if(heatLossPerSecond) {
			if(!_inZone && !_zoneThisFrame) {
				_zoneEntryHeat = CurrentHeat;
				if(WarningMeter != null)
					WarningMeter.Trigger();
			}
			_zoneThisFrame = true;
			if(passThrough || FrameImmune || ShieldImmune || level.EmrModeActive)
				return;
			VertSpeed -= VertSpeed * slowDown * Time.deltaTime;
			LoseHeat(heatLoss * Time.deltaTime);
			ZoneDamageAmount = _zoneEntryHeat > 0f ? Mathf.Clamp01(1f - CurrentHeat / _zoneEntryHeat) : 1f;
			return;
		}

		if(HitThisFrame)
			return;
		if(level.EmrModeActive) {
			// Each thing hit fills a heart; LevelManager ends the mode when enough are filled.
			if(level.EmrHitCount < emrNumEnemiesRequired) {
				HitThisFrame = true;
				level.EmrHitCount++;
				level.emrHandler.TriggerHeart();
				GameManager.EMRMicropause();
			}
			return;
		}
		if(passThrough || FrameImmune || ShieldImmune)
			return;

		HitThisFrame = true;
		// A hit during the flight tutorial's dodging lesson starts its count over.
		if(GameManager.TutorialManagerRef.Phase == 2)
			GameManager.TutorialManagerRef.ResetPhase2();
		VertSpeed -= VertSpeed * slowDown;
		if(isHumanoid && level.TheHeadSelector != null)
			level.TheHeadSelector.SetRandomHead(true);
		if(CurrentShields > 0) {
			LoseShield();
			_shieldImmuneTime = shieldedTime;
		} else {
			_frameImmuneTime = shieldedTime;
			LoseHeat(heatLoss);
		}
	}

	private void LoseShield() {
		CurrentShields--;
		if(shieldUI != null && shieldUI.gameObject.activeInHierarchy)
			shieldUI.LoseShield();
		if(screenClearingShield) {
			// The hyper shield pulses out from the ship, and every visible obstacle is cleared.
			if(_hyperShield != null) {
				_hyperShield.gameObject.SetActive(false);
				_hyperShield.gameObject.SetActive(true);
			}
			GameManager.EnemyPool.gameObject.BroadcastMessage("ScreenClearDestroy", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void LoseHeat(float amount) {
		CurrentHeat -= amount;
		if(TempTextRef != null)
			TempTextRef.Hit();
		if(CurrentHeat > 0f)
			return;
		CurrentHeat = 0f;
		if(GameManager.EmergencyMatterReconstitutor) {
			// LevelManager keeps the count of a won EMR, so a new one starts from zero.
			GameManager.LevelManagerRef.EmrHitCount = 0;
			GameManager.LevelManagerRef.ActivateEMRMode(emrTime);
		} else {
			GameOverActions();
			GameManager.LevelManagerRef.TriggerGameOver(true);
		}
	}

	/// <summary>
	/// The reward for winning EMR mode: one more shield.
	/// </summary>
	public void ForceEnableDamageShield() {
		CurrentShields++;
		ShowShields();
	}

	private IEnumerator ShowShieldsNextFrame() {
		yield return null;
		ShowShields();
	}

	private void ShowShields() {
		if(shieldUI == null || !shieldUI.gameObject.activeInHierarchy)
			return;
		shieldUI.Reset();
		if(CurrentShields > 0)
			shieldUI.Enable(CurrentShields);
	}

	public void GiveFuel(float fuel) {
		CurrentFuel = Mathf.Min(CurrentFuel + fuel, startingFuel + reserveFuel);
	}

	/// <summary>
	/// Press: starts the equipped ability if the ship flies normally and has fuel; it burns
	/// fuelPerSecond until released or empty. A press released before a frame has run (a tap)
	/// still fires one volley, for one rateOfFire's worth of fuel.
	/// </summary>
	public void FlightActionActivate(bool isDown) {
		FlightAction action = EquippedAction();
		if(action == null)
			return;
		if(isDown) {
			if(FlightActionActive || !IsLiftedOff || GameManager.GameState != GameManager.GAMESTATES.flyingNormal
			   || CurrentFuel <= 0f || ExecutingBarrelRoll)
				return;
			FlightActionActive = true;
			_actionPressFrame = Time.frameCount;
			action.power.Activate(CurrentFuel > 0f, action.rateOfFire);
			if(action.phaseShift) {
				PhaseShifting = true;
				TiltControlRef.ResetSprite();
			}
		} else if(FlightActionActive) {
			bool tap = Time.frameCount == _actionPressFrame;
			EndFlightAction();
			if(tap && !action.phaseShift) {
				action.power.SemiautoFire();
				CurrentFuel = Mathf.Max(0f, CurrentFuel - action.fuelPerSecond * action.rateOfFire);
			}
		}
	}

	private void EndFlightAction() {
		if(!FlightActionActive)
			return;
		FlightActionActive = false;
		FlightAction action = EquippedAction();
		if(action != null)
			action.power.Deactivate();
		if(PhaseShifting) {
			PhaseShifting = false;
			TiltControlRef.ResetSprite();
		}
	}

	/// <summary>
	/// TiltControl asks for a roll every frame the ship is far from its target; one runs for
	/// barrelRollTime, then the next is ready after barrelRollCooldown.
	/// </summary>
	public void ExecuteBarrelRoll(bool left) {
		if(ExecutingBarrelRoll || _barrelRollCooling || _barrelRoll == null || GameManager.GameState != GameManager.GAMESTATES.flyingNormal)
			return;
		ExecutingBarrelRoll = true;
		_barrelRollCooling = true;
		_barrelRoll.Trigger(left);
		// The first roll brings up the barrel-roll tip (shown once; it holds the run until dismissed).
		GameManager.TutorialManagerRef.CheckTutorialState(6005);
		if(barrelRollIndicator != null)
			barrelRollIndicator.Deactivate();
		StartCoroutine(BarrelRollTimer());
	}

	private IEnumerator BarrelRollTimer() {
		yield return new WaitForSeconds(barrelRollTime);
		EndBarrelRoll();
		yield return new WaitForSeconds(barrelRollCooldown);
		_barrelRollCooling = false;
		if(barrelRollIndicator != null)
			barrelRollIndicator.Trigger();
	}

	private void EndBarrelRoll() {
		if(!ExecutingBarrelRoll)
			return;
		ExecutingBarrelRoll = false;
		_barrelRoll.Untrigger();
		ShipSprite.color = ShipSprite.color.WithAlpha(1f);
		TiltControlRef.ResetSprite();
	}

	public void UpdateRealSpeed(float speed) {
		FullVertSpeed = speed;
	}

	/// <summary>
	/// Ramps CurrentFreewayModifier to modifier (or back to 0) over rampTime; stars come faster too.
	/// </summary>
	public void ActivateFreeway(bool isStart, float modifier, float rampTime) {
		_freewayTarget = isStart ? modifier : 0f;
		_freewayRate = rampTime > 0f ? Mathf.Abs(_freewayTarget - CurrentFreewayModifier) / rampTime : float.MaxValue;
		if(_starmaker != null)
			_starmaker.Modifier(isStart, modifier);
	}

	/// <summary>
	/// Holds VertSpeed at speed while on (the tutorial's fly-off), whatever the state.
	/// </summary>
	public void OverrideVert(float speed, bool on) {
		_overrideVert = on;
		_overrideSpeed = speed;
	}

	/// <summary>
	/// Turbulence while the ship goes through a cloud bank.
	/// </summary>
	public void Cloud() {
		GameManager.CameraShake(cloudShakeTime, cloudShakeMagnitude);
	}

	/// <summary>
	/// Delivery lane: slow to the lane's speed and steer within its half-width around its centre.
	/// </summary>
	public void MoveToPizza(Vector3 laneCentre, float width, float speed) {
		EndFlightAction();
		_lane = laneCentre;
		_laneWidth = width;
		_pizzaSpeed = speed;
		speedState = SPEEDSTATE.moveToPizza;
		// With the multi-delivery charger the first lane brings up its tip.
		if(GameManager.MultiDeliveryCharger)
			GameManager.TutorialManagerRef.CheckTutorialState(6007);
	}

	/// <summary>
	/// Lane end: back to normal flight (a held cannon charge goes off, a suspended EMR timer runs
	/// again) and speed up to FullVertSpeed.
	/// </summary>
	public void MoveFromPizza() {
		speedState = SPEEDSTATE.moveFromPizza;
		if(GameManager.GameState == GameManager.GAMESTATES.flyingDelivery)
			GameManager.GameState = GameManager.GAMESTATES.flyingNormal;
		GameManager.Cannon.Autolaunch();
		LevelManager level = GameManager.LevelManagerRef;
		if(level.EmrSuspended) {
			level.EmrSuspended = false;
			level.emrHandler.panelAlpha.PlayReverse();
		}
	}

	/// <summary>
	/// Sector skip from the launch chunk: the ship leaves the chunk (distToChunkTop) in toWarpTime,
	/// flies the rest of the way to sectorStartTime on the run's distance in warpTime, and slows
	/// back to FullVertSpeed in fromWarpTime.
	/// </summary>
	public void Warp(float sectorStartTime, float toWarpTime, float warpTime, float fromWarpTime, float distToChunkTop) {
		_warpSpeed = VertSpeed;
		speedState = SPEEDSTATE.moveToWarp;
		StartCoroutine(WarpRoutine(sectorStartTime, toWarpTime, warpTime, fromWarpTime, distToChunkTop));
	}

	private IEnumerator WarpRoutine(float sectorStartTime, float toWarpTime, float warpTime, float fromWarpTime, float distToChunkTop) {
		float fromSpeed = VertSpeed;
		// A linear ramp covers distToChunkTop when its average speed is distToChunkTop / toWarpTime.
		float toSpeed = Mathf.Max(fromSpeed, 2f * distToChunkTop / toWarpTime - fromSpeed);
		float elapsed = 0f;
		while(elapsed < toWarpTime) {
			elapsed += Time.deltaTime;
			_warpSpeed = Mathf.Lerp(fromSpeed, toSpeed, elapsed / toWarpTime);
			yield return null;
		}
		float warpSpeed = Mathf.Max(toSpeed, (sectorStartTime - AttemptTime) / warpTime);
		_warpSpeed = warpSpeed;
		speedState = SPEEDSTATE.inWarp;
		yield return new WaitForSeconds(warpTime);
		speedState = SPEEDSTATE.moveFromWarp;
		elapsed = 0f;
		while(elapsed < fromWarpTime) {
			elapsed += Time.deltaTime;
			_warpSpeed = Mathf.Lerp(warpSpeed, FullVertSpeed, elapsed / fromWarpTime);
			yield return null;
		}
		speedState = SPEEDSTATE.normal;
	}

	/// <summary>
	/// Level complete: the flight action stops, the ship eases to the centre and brakes to a halt.
	/// </summary>
	public void MoveToLevelEnd() {
		EndFlightAction();
		ActivateFreeway(false, 0f, 0f);
		speedState = SPEEDSTATE.levelEnd;
	}

	public void SetSprite(string prefix) {
		ShipSprite.spriteId = ShipSprite.GetSpriteIdByName(prefix + "00");
	}

	public void SetColliderState(bool on) {
		foreach(Collider c in GetComponents<Collider>())
			c.enabled = on;
	}

	/// <summary>
	/// The ship stops: no flight action, roll, warp, freeway or zone, and no speed.
	/// </summary>
	public void GameOverActions() {
		EndFlightAction();
		EndBarrelRoll();
		StopAllCoroutines();
		_barrelRollCooling = false;
		_overrideVert = false;
		VertSpeed = 0f;
		ActivateFreeway(false, 0f, 0f);
		CurrentFreewayModifier = 0f;
		speedState = SPEEDSTATE.normal;
		ZoneDamageAmount = 0f;
		if(WarningMeter != null)
			WarningMeter.Reset();
		SetBrakelight(false);
	}

	/// <summary>
	/// Back on the launch pad for the next run, with full heat, fuel and shields.
	/// </summary>
	public void Reset() {
		GameOverActions();
		IsLiftedOff = false;
		GameManager.GameState = GameManager.GAMESTATES.onGround;
		transform.position = _padPosition;
		YHeight = _padPosition.y;
		AttemptTime = 0f;
		FullVertSpeed = StartingSpeed();
		CurrentHeat = startingHeat;
		CurrentFuel = startingFuel;
		CurrentShields = shieldAmount;
		_frameImmuneTime = 0f;
		_shieldImmuneTime = 0f;
		HitThisFrame = false;
		StandstillPaused = false;
		SetColliderState(true);
		ShipSprite.color = Color.white;
		TiltControlRef.ResetSpeed();
		TiltControlRef.ResetSprite();
		GameManager.Cannon.Reset();
		GameManager.Cannon.MaxEnergy();
		if(shieldUI != null && shieldUI.gameObject.activeInHierarchy)
			shieldUI.Reset();
		if(barrelRollIndicator != null)
			barrelRollIndicator.DisableAll();
		if(_hyperShield != null)
			_hyperShield.gameObject.SetActive(false);
		GameManager.LevelManagerRef.Reset();
	}
}
