/*
 * Makes the camera follow the starship. In each LateUpdate while following, CameraUpdate keeps the
 * vertical gap to the ship seen at start, locks x to the start position unless a shake is running,
 * and pins z at -70. When the tutorial manager stops the camera, vertical motion eases out
 * instead. Shake jitters the camera around where the shake began and then restores it; the shaking
 * flag blocks overlapping shakes, and EndOfLevel, Reset and CancelShake stop the coroutines and
 * clear the flag.
 */
using UnityEngine;
using System.Collections;

public class QuickFollow : MonoBehaviour
{
	public CC_PhotoFilter photoFilterRef;
	Vector3 camPos;
	
	float yOffset;
	Vector3 defaultPos;
	public float gameOverSpeed = 50;

    public Transform follower;
    private bool followingPlayer = true;
	bool shaking = false;
	private const float decelRate = 0.4f;
	private float decelPct = 1.0f;
	Vector3 unshakenPosition;
	
	public Vector3 UnshakenPosition {
		get { return unshakenPosition; }
	}
	
    void Start()
    {
        if (follower == null)
        {
            follower = GameObject.Find("Starship").GetComponent<Transform>();
        }
		// The gap is captured once; for example, a ship at y 10 and a camera at y 4 keep a gap of
		// 6.
		yOffset = follower.position.y - transform.position.y;
		defaultPos = transform.position;
    }

    void LateUpdate()
    {
        if (followingPlayer)
        {
			CameraUpdate();
        }
    }

    public void CameraUpdate()
    {
        camPos = transform.position;

        // Make sure we haven't drifted off binding.
        if (camPos.x != defaultPos.x || camPos.z != defaultPos.z)
        {
			// Unless we're shaking, in which case we want the drift to continue until it's over.
			if(!shaking) {
	            camPos.x = defaultPos.x;
	            camPos.z = defaultPos.z;
			}
        }
		
		// When stopped, y keeps moving at the ship's vertical speed times decelPct, which drops by
		// 0.4 per second and reaches zero after 2.5 seconds; nothing here resets it.
		if(!GameManager.TutorialManagerRef.StopCamera)
	        camPos.y = follower.position.y - yOffset;
		else {
			if(decelPct > 0) {
				decelPct -= decelRate * Time.deltaTime;
				camPos.y += (GameManager.StarShip.VertSpeed * Time.deltaTime) * decelPct;	
			}
		}
		
		// Z is forced to -70 whatever the start position was.
		camPos.z = -70;
		
		transform.position = camPos;
		// Records the position set by following, before any shake offset is applied.
		unshakenPosition = camPos;
    }

    public void TriggerShake(float duration, float magnitude)
    {
        // A shake asked for while another is running is dropped, not queued.
        if (!shaking)
        {
            StartCoroutine(Shake(duration, magnitude));
        }
    }

    public void EndOfLevel()
    {
        StopAllCoroutines();
        shaking = false;
    }

    public void Reset()
    {
        StopAllCoroutines();
        shaking = false;
    }

	private IEnumerator GameOverMove()
	{
		// As long as the starship is below the heatmark, keep going.
		float heightPos;
		// Target screen height is half the UI camera's pixel height times 1.199, plus 23; at 720
		// pixels that is 454.64. The camera moves down by gameOverSpeed per second until the
		// ship's screen y reaches it.
		heightPos = GameManager.UICamera.pixelHeight / 2 * 1.199f;
		heightPos += 23;
		
		while(Camera.main.WorldToScreenPoint(GameManager.StarShipPosition).y < heightPos) {
			Vector3 dir;
			dir = new Vector3(transform.position.x, transform.position.y - gameOverSpeed * Time.deltaTime, transform.position.z);
			transform.position = dir;
			yield return null;
		}
	}
	
	IEnumerator Shake(float duration, float shakeMagnitude)
	{
		shaking = true;
		float elapsed = 0.0f;
		
		Vector3 originalCamPos = transform.position;
		
		while (elapsed < duration) {
			
			elapsed += Time.deltaTime;			
			
			float percentComplete = elapsed / duration;			
			// The damper stays at 1 for the first three quarters of the shake, then falls in a
			// straight line to 0; at 0.875 complete it is 0.5.
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
			// map value to [-1, 1]
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= shakeMagnitude * damper;
			y *= shakeMagnitude * damper;

			// The random offset is added to the position the shake started from.
			transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
		
			yield return null;
		}
		
		transform.position = originalCamPos;
		shaking = false;
	}
	
	public void CancelShake() {
		StopAllCoroutines();
		shaking = false;
	}
}
