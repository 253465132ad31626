/*
 * Turns device tilt into a horizontal target for the ship and banks its sprite toward it. Rotate
 * and PizzaRotate low-pass the accelerometer x axis, clamp it to ±0.25, scale it by realTiltFactor
 * around a center and return x lerped toward that target, then pass the target to FrameCheck.
 * FrameCheck either swaps the frame at once or starts the FarToC or MidToMid coroutines. Liftoff
 * must run first, because it builds the skin prefix for every frame name and starts the tilt delay
 * and ramp that Update drives.
 */
using UnityEngine;
using System.Collections;

public class TiltControl : MonoBehaviour 
{
	/// <summary>
	/// Target offset per unit of clamped tilt. At full tilt 0.25 and the default 450, the target
	/// sits 112.5 units from center.
	/// </summary>
	public float tiltFactor = 450f;
	/// <summary>
	/// Seconds after Liftoff before the tilt factor begins ramping, followed by the ramp length.
	/// </summary>
	public float tiltFactorDelayTime = 1.35f;
	public float tiltFactorRampTime = 2f;
	
	private Starship starShip;
	/// <summary>
	/// The factor actually used. It stays zero through the delay, rises to tiltFactor during the
	/// ramp and returns to zero in ResetSpeed.
	/// </summary>
	private float realTiltFactor;
	private Vector3 dir = Vector3.zero;
	private Vector3 defaultDir = Vector3.zero;
	private float exactMiddle;
	
	public float AccelUpdateInterval;
	/// <summary>
	/// Larger widths smooth more. At 1 the filter factor is 1/60, so each read moves the filtered
	/// value 1/60 of the way to the raw reading. Runtime edits are picked up in Update.
	/// </summary>
	public float LowPassKernelWidthInSeconds = 1f;
	private float defaultLowPass;
	private float lowPassFilterFactor;
	private Vector3 lowPassValue = Vector3.zero;

	public float deliveryMidRange = 0.1f;
	
	public float barrelRollRange;
	/// <summary>
	/// Offsets beyond midFrameRange select a mid frame, and beyond farFrameRange a far frame.
	/// </summary>
	public float midFrameRange = 25f;
	public float farFrameRange = 150f;
	public float frameTime = 0.09f;
	
	/// <summary>
	/// After a direct swap between center and a mid frame, further such swaps wait this long. This
	/// stops a target hovering near midFrameRange from flipping the frame every call.
	/// </summary>
	public float frameDelayTime = 0.5f;
	/// <summary>
	/// Center uses the "00" sprite, mid poses "01" and far poses "02". Left poses are the right
	/// ones mirrored with a negative x scale.
	/// </summary>
	private enum FRAME
	{
		farLeft,
		midLeft,
		center,
		midRight,
		farRight
	}
	
	/// <summary>
	/// frame is the pose shown now. targetFrame is where a running turn will end, and it keeps a
	/// turn already heading that way from being restarted.
	/// </summary>
	private FRAME frame = FRAME.center; 
	private FRAME targetFrame = FRAME.center; 
	
	private string skinPrefix;
	private tk2dBaseSprite sprite;
	private float spriteScale;
	private Vector3 positiveScale;
	private Vector3 negativeScale;
	private Vector3 positiveShrinkScale;
	private Vector3 negativeShrinkScale;
	
	private bool executingTurn;
	
	private bool frameChangeDelay;
	private float currentFrameChangeTime;
	
	private bool delayTiltFactor;
	private bool rampTiltFactor;
	private float elapsedTiltFactorTime;

	private void Start()
	{
		starShip = GameManager.StarShip;
		
		AccelUpdateInterval = 1.0f / 60.0f;
		
		lowPassFilterFactor = AccelUpdateInterval / LowPassKernelWidthInSeconds;
		lowPassValue = Input.acceleration;
		
		sprite = GetComponent<tk2dBaseSprite>();
		spriteScale = sprite.scale.x;
		
		positiveScale = new Vector3(spriteScale, sprite.scale.y, sprite.scale.z);
		negativeScale = new Vector3(-spriteScale, sprite.scale.y, sprite.scale.z);
		
		positiveShrinkScale = new Vector3(spriteScale*starShip.phaseScale, spriteScale*starShip.phaseScale, 1f);
		negativeShrinkScale = new Vector3(-spriteScale*starShip.phaseScale, spriteScale*starShip.phaseScale, 1f);
		exactMiddle = GameManager.ExactMidPoint;
		
		defaultLowPass = LowPassKernelWidthInSeconds;

		transform.position = new Vector3(GameManager.ExactMidPoint, transform.position.y, transform.position.z);
	}
	
	public void Liftoff()
	{
		// Drops the last two characters of the shown sprite's name so suffixes can be appended. A
		// name shorter than two characters makes Substring throw.
		skinPrefix = sprite.CurrentSprite.name;
		skinPrefix = skinPrefix.Substring(0, skinPrefix.Length-2);
		delayTiltFactor = true;
	}

	private void Update()
	{
		if(delayTiltFactor)
		{
			elapsedTiltFactorTime += Time.deltaTime;
			
			if(elapsedTiltFactorTime >= tiltFactorDelayTime)
			{
				delayTiltFactor = false;
				elapsedTiltFactorTime = 0f;
				rampTiltFactor = true;
			}
		}
		else if(rampTiltFactor)
		{
			elapsedTiltFactorTime += Time.deltaTime;

			// Lerp clamps t. E.g. with a 2 s ramp and 450, at 0.5 s the factor is 112.5, and the
			// last step snaps it to exactly tiltFactor.
			realTiltFactor = Mathf.Lerp(0f, tiltFactor, elapsedTiltFactorTime/tiltFactorRampTime);
			
			if(elapsedTiltFactorTime >= tiltFactorRampTime)
			{
				realTiltFactor = tiltFactor;
				elapsedTiltFactorTime = 0f;
				rampTiltFactor = false;
			}
		}
		if(frameChangeDelay)
		{
			currentFrameChangeTime += Time.deltaTime;
			
			if(currentFrameChangeTime >= frameDelayTime)
			{
				currentFrameChangeTime = 0f;
				frameChangeDelay = false;
			}
		}
		
		// When the kernel width changed, rebuilds the factor and reseeds with the raw reading, so
		// the filtered value jumps to the current tilt.
		if(LowPassKernelWidthInSeconds != defaultLowPass)
		{
			AccelUpdateInterval = 1.0f / 60.0f;
			lowPassFilterFactor = AccelUpdateInterval / LowPassKernelWidthInSeconds;
			lowPassValue = Input.acceleration;
			defaultLowPass = LowPassKernelWidthInSeconds;
		}
	}
	
	/// <summary>
	/// Plays two frames on the leftSide side: mid then far when fromCenter, otherwise mid then
	/// center. continueToEdge chains a FarToC on the other side with fromCenter inverted, so a run
	/// that ended on center carries on out to the far frame. continueToMid ends on the opposite mid
	/// frame. When chaining, executingTurn is left for the chained run to clear.
	/// </summary>
	IEnumerator FarToC(bool leftSide, bool fromCenter, bool continueToEdge, bool continueToMid)
	{ 
		for(int i = 0; i < 2; i++)
		{
			if(fromCenter)
			{
				if(i == 0)
				{
					sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "01");
					
					if(leftSide)
					{
						sprite.scale = NegativeScale;
						frame = FRAME.midLeft;
					}
					else
					{
						sprite.scale = PositiveScale;
						frame = FRAME.midRight;
					}
				}
				else
				{
					sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "02");
					
					if(leftSide)
					{
						sprite.scale = NegativeScale;
						frame = FRAME.farLeft;
					}
					else
					{
						sprite.scale = PositiveScale;
						frame = FRAME.farRight;
					}
				}
			}
			else
			{
				if(i == 0)
				{
					sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "01");
					
					if(leftSide)
					{
						sprite.scale = NegativeScale;
						frame = FRAME.midLeft;
					}
					else
					{
						sprite.scale = PositiveScale;
						frame = FRAME.midRight;
					}
				}
				else
				{
					sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "00");
					sprite.scale = PositiveScale;
					frame = FRAME.center;
				}
			}
			
			yield return new WaitForSeconds(frameTime);
		}
		
		bool left = false;
		bool fromC = false;
		
		if(!leftSide)
		{
			left = true;
		}
		
		if(!fromCenter)
		{
			fromC = true;
		}
		
		if(continueToEdge)
		{
			StartCoroutine(FarToC(left, fromC, false, false));
		}
		else if(continueToMid)
		{
			sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "01");
			
			if(leftSide)
			{
				sprite.scale = PositiveScale;
				frame = FRAME.midRight;
			}
			else
			{
				sprite.scale = NegativeScale;
				frame = FRAME.midLeft;
			}
			
			executingTurn = false;
		}
		else
		{
			executingTurn = false;
		}
		
	}
	
	/// <summary>
	/// Crosses from a mid frame through center to the other side's mid frame; fromLeft true ends on
	/// the right. With continueToEdge it then shows that side's far frame at once, with no further
	/// wait.
	/// </summary>
	IEnumerator MidToMid(bool fromLeft, bool continueToEdge)
	{
		for(int i = 0; i < 2; i++)
		{
			if(i == 0)
			{
				sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "00");
				sprite.scale = PositiveScale;
				frame = FRAME.center;
			}
			else
			{
				sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "01");
				
				if(fromLeft)
				{
					sprite.scale = PositiveScale;
					frame = FRAME.midRight;
				}
				else
				{
					sprite.scale = NegativeScale;
					frame = FRAME.midLeft;
				}
			}
			
			yield return new WaitForSeconds(frameTime);
		}
		
		if(continueToEdge)
		{
			sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "02");
			
			if(fromLeft)
			{
				sprite.scale = PositiveScale;
				frame = FRAME.farRight;
			}
			else
			{
				sprite.scale = NegativeScale;
				frame = FRAME.farLeft;
			}
		}
		
		executingTurn = false;
	}

	/// <summary>
	/// Like Rotate, but centered on mid with the target clamped to [min, max], pizzaRotateSpeed and
	/// no barrel roll. E.g. tilt 0.1, factor 450, mid 0 and max 40 give 45, clamped to 40.
	/// </summary>
	public float PizzaRotate(float min, float mid, float max)
	{
		dir = defaultDir;
		
		float accLP = LowPassFilterAccelerometer().x;
		
		if(accLP > 0.25f)
		{
			accLP = 0.25f;
		}
		else if(accLP < -0.25f)
		{
			accLP = -0.25f;
		}
		
		float tiltFactorAdjust = accLP*realTiltFactor+mid;
		
		if(tiltFactorAdjust > max)
		{
			tiltFactorAdjust = max;
		}
		else if(tiltFactorAdjust < min)
		{
			tiltFactorAdjust = min;
		}
		
		// With t = speed × deltaTime, each frame covers that fraction of the remaining gap, and
		// the target is reached outright once t ≥ 1.
		dir.x = Mathf.Lerp(transform.position.x, tiltFactorAdjust, starShip.pizzaRotateSpeed*Time.deltaTime);
		
		FrameCheck(tiltFactorAdjust);
		return dir.x;
	}
	
	public float Rotate()
	{
		dir = defaultDir;
		
		float accLP = LowPassFilterAccelerometer().x;

		if(accLP > 0.25f)
		{
			accLP = 0.25f;
		}
		else if(accLP < -0.25f)
		{
			accLP = -0.25f;
		}
		
		float nonClampedTiltFactorAdjust = accLP*realTiltFactor+exactMiddle;
		
		dir.x = Mathf.Lerp(transform.position.x, nonClampedTiltFactorAdjust, starShip.rotateSpeed*Time.deltaTime);
		
		// A roll needs the sprite more than barrelRollRange from the target. left is chosen when
		// the sprite is right of the target.
		if(transform.position.x - nonClampedTiltFactorAdjust > barrelRollRange || transform.position.x - nonClampedTiltFactorAdjust < barrelRollRange*-1f)
		{
			if(GameManager.BarrelRollModule && !GameManager.StarShip.FlightActionActive && GameManager.GameState != GameManager.GAMESTATES.flyingPause)
			{	
				bool left = false;
				
				if(transform.position.x - nonClampedTiltFactorAdjust > barrelRollRange)
				{
					left = true;
				}
				GameManager.StarShip.ExecuteBarrelRoll(left);
			}
		}
		
		if(!GameManager.StarShip.ExecutingBarrelRoll)
		{
			FrameCheck(nonClampedTiltFactorAdjust);
		}
		
		return dir.x;
	}
	
	/// <summary>
	/// The offset is sprite x minus target x, so a positive offset means the target lies left.
	/// mid+far means far left, mid+center mid left, far alone far right, center alone mid right,
	/// and none means inside midFrameRange. E.g. with ranges 25 and 150, offset 60 gives mid left
	/// and -200 gives far right. Neighbouring poses swap directly, and longer trips use coroutines.
	/// </summary>
	public void FrameCheck(float tiltFactorAdjust)
	{
		bool mid = false;
		bool far = false;
		bool center = false;
		
		if(transform.position.x - tiltFactorAdjust > farFrameRange)
		{
			mid = true;
			far = true;
		}
		else if(transform.position.x - tiltFactorAdjust > midFrameRange)
		{
			mid = true;
			center = true;
		}
		else if(transform.position.x - tiltFactorAdjust < farFrameRange*-1f)
		{
			far = true;
		}
		else if(transform.position.x - tiltFactorAdjust < midFrameRange*-1f)
		{
			center = true;
		}
		
		switch(frame)
		{
		case FRAME.farLeft:
			// Target on the right: walk back through center and on to the right far or mid frame.
			if(!mid && (far || center))
			{
				StopAllCoroutines();
				StartCoroutine(FarToC(true, false, far, center));
				
				if(far)
				{
					targetFrame = FRAME.farRight;
				}
				else
				{
					targetFrame = FRAME.midRight;
				}
				
				executingTurn = true;
			}
			else if(mid && center)
			{
				StopAllCoroutines();
				sprite.scale = NegativeScale;
				sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "01");
				frame = FRAME.midLeft;
				executingTurn = false;
			}
			else if(!center && !far)
			{
				StartCoroutine(FarToC(true, false, false, false));
				targetFrame = FRAME.center;
				executingTurn = true;	
			}
			break;
		case FRAME.midLeft:
			if(mid && far && (!executingTurn || (executingTurn && targetFrame != FRAME.farLeft)))
			{
				if(executingTurn)
				{
					StopAllCoroutines();
					executingTurn = false;
				}

					sprite.scale = NegativeScale;
					sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "02");
					frame = FRAME.farLeft;

			}
			else if(!mid && center && !executingTurn)
			{
				StartCoroutine(MidToMid(true, false));
				targetFrame = FRAME.midRight;
				executingTurn = true;	
			}
			else if(!mid && far && !executingTurn)
			{
				StartCoroutine(MidToMid(true, true));
				targetFrame = FRAME.farRight;
				executingTurn = true;	
			}
			else if(!far && !center && !executingTurn && !frameChangeDelay)
			{
				sprite.scale = PositiveScale;
				sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "00");
				frameChangeDelay = true;
				frame = FRAME.center;
			}
			break;
		case FRAME.center:
			if(mid)
			{
				if(far)
				{
					if(!executingTurn || (executingTurn && (targetFrame != FRAME.farLeft && targetFrame != FRAME.midLeft)))
					{
						if(executingTurn)
						{
							StopAllCoroutines();
						}
						
						StartCoroutine(FarToC(true, true, false, false	));
						targetFrame = FRAME.farLeft;
						executingTurn = true;	
					}
				}
				else if(center)
				{
					if(!executingTurn || (executingTurn && targetFrame != FRAME.midLeft))
					{
						if(!frameChangeDelay)
						{
							if(executingTurn)
							{
								StopAllCoroutines();
								executingTurn = false;
							}
							
							sprite.scale = NegativeScale;
							sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "01");
							frameChangeDelay = true;
							frame = FRAME.midLeft;
						}
					}
				}
			}
			else
			{
				if(far)
				{
					if(!executingTurn || (executingTurn && (targetFrame != FRAME.farRight && targetFrame != FRAME.midRight)))
					{
						if(executingTurn)
						{
							StopAllCoroutines();
						}
						
						StartCoroutine(FarToC(false, true, false, false	));
						targetFrame = FRAME.farRight;
						executingTurn = true;	
					}
				}
				else if(center)
				{
					if(!executingTurn || (executingTurn && targetFrame != FRAME.midRight))
					{
						if(!frameChangeDelay)
						{
							if(executingTurn)
							{
								StopAllCoroutines();
								executingTurn = false;
							}
							
							sprite.scale = PositiveScale;
							sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "01");
							frameChangeDelay = true;
							frame = FRAME.midRight;
						}
					}
				}
			}
			break;
		case FRAME.midRight:
			if(!mid && far && (!executingTurn || (executingTurn && targetFrame != FRAME.farRight)))
			{
				if(executingTurn)
				{
					StopAllCoroutines();
					executingTurn = false;
				}
				sprite.scale = PositiveScale;
				sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "02");
				frame = FRAME.farRight;
			}
			else if(mid && center && !executingTurn)
			{
				StartCoroutine(MidToMid(false, false));
				targetFrame = FRAME.midLeft;
				executingTurn = true;	
			}
			else if(mid && far && !executingTurn)
			{
				StartCoroutine(MidToMid(false, true));
				targetFrame = FRAME.farLeft;
				executingTurn = true;	
			}
			else if(!far && !center && !executingTurn && !frameChangeDelay)
			{
				sprite.scale = PositiveScale;
				sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "00");
				frameChangeDelay = true;
				frame = FRAME.center;
			}
			break;
		case FRAME.farRight:
			if(mid && (far || center))
			{
				StopAllCoroutines();
				StartCoroutine(FarToC(false, false, far, center));
				
				if(far)
				{
					targetFrame = FRAME.farLeft;
				}
				else
				{
					targetFrame = FRAME.midLeft;
				}
				
				executingTurn = true;
			}
			else if(!mid && center)
			{
				StopAllCoroutines();
				sprite.scale = PositiveScale;
				sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "01");
				frame = FRAME.midRight;
				executingTurn = false;
			}
			else if(!center && !far)
			{
				StartCoroutine(FarToC(false, false, false, false));
				targetFrame = FRAME.center;
				executingTurn = true;	
			}
			break;
		}
	}
	
	/// <summary>
	/// Shows the "00" sprite unmirrored and clears turn, lockout and target state. It does not stop
	/// coroutines.
	/// </summary>
	public void ResetSprite()
	{
		sprite.scale = PositiveScale;
		sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + "00");
		frame = FRAME.midRight;
		executingTurn = false;
		
		currentFrameChangeTime = 0f;
		frameChangeDelay = false;
		targetFrame = FRAME.center;
	}
	
	/// <summary>
	/// Sets a sprite by suffix and mirroring without updating frame, so FrameCheck still works from
	/// the recorded pose.
	/// </summary>
	public void ForceSprite(string suffix, bool left)
	{
		if(left)
		{
			sprite.scale = NegativeScale;
		}
		else
		{
			sprite.scale = PositiveScale;
		}
		
		sprite.spriteId = sprite.GetSpriteIdByName(skinPrefix + suffix);
	}

	private Vector3 NegativeScale
	{
		get
		{ 
			if(starShip.PhaseShifting)
			{
				return negativeShrinkScale;
			}
			else
			{
				return negativeScale;
			}
		}
	}
	
	private Vector3 PositiveScale
	{
		get
		{ 
			if(starShip.PhaseShifting)
			{
				return positiveShrinkScale;
			}
			else
			{
				return positiveScale;
			}
		}
	}
	
	/// <summary>
	/// Stops turn coroutines and zeroes the factor, so targets sit at their center value until
	/// Liftoff restarts the delay.
	/// </summary>
	public void ResetSpeed()
	{
		StopAllCoroutines();
		realTiltFactor = 0f;
		delayTiltFactor = false;
		rampTiltFactor = false;
		elapsedTiltFactorTime = 0f;
	}
	
	/// <summary>
	/// Moves the stored value lowPassFilterFactor of the way toward the raw x reading and drops y
	/// and z. E.g. stored 0, reading 0.6 and factor 1/60 give 0.01.
	/// </summary>
	Vector3 LowPassFilterAccelerometer()
	{
		float x = Mathf.Lerp(lowPassValue.x, Input.acceleration.x, lowPassFilterFactor);
		lowPassValue = new Vector3(x, 0, 0);
		
		return lowPassValue;
	}
}
