/*
 * Plays a one-shot sprite animation, and optionally a sound, when the ship or a visible weapon
 * object enters its trigger. It hides the renderer when the clip completes. Ship hits are ignored
 * while the ship is phase shifting or barrel rolling. OnDespawned shows the renderer again and
 * resets the animator for reuse.
 */
using UnityEngine;

public class CollisionAnimator : MonoBehaviour {
	private tk2dSpriteAnimator _animator;
	public int resetFrame;
	public string clipName;
	public string audioClip;
	public bool playOnStarshipCollide = true;
	public bool playOnWeaponCollide = true;
	
	// Use this for initialization
	void Awake () {
		_animator = GetComponent<tk2dSpriteAnimator>();

		// An empty clipName falls back to the name of the animator's default clip.
		if (clipName == string.Empty) {
			clipName = _animator.DefaultClip.name;
		}
	}
	
	void Update() {
		if (_animator.IsPlaying(clipName)) {
			_animator.AnimationCompleted = CompleteDelegate;
		}
	}
	
	private void CompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		renderer.enabled = false;
	}
	
	void OnTriggerEnter(Collider other) {
		Renderer[] allRends = other.gameObject.GetComponentsInChildren<Renderer>();
		bool renderVisible = false;
		if (allRends != null) {
			foreach(Renderer rend in allRends) {
				if (rend.isVisible) {
					renderVisible = true;
					break;
				}
			}
		}
		
		if (other.gameObject == GameManager.StarShipObject && playOnStarshipCollide && !GameManager.StarShip.PhaseShifting && !GameManager.StarShip.ExecutingBarrelRoll) {
			TriggerAnim();
		}
		else if (other.gameObject.tag == "UserWeapon" && renderVisible && playOnWeaponCollide) {
			TriggerAnim();
		}
	}
	
	private void TriggerAnim() {
		// The clip starts one frame past resetFrame, and it doesn't restart while already playing
		// or while this object is off screen; the sound plays either way.
		if (!_animator.Playing && renderer.isVisible)
			_animator.PlayFromFrame(clipName, resetFrame + 1);
			
		if (audioClip != string.Empty) {
			GameManager.PlaySound(audioClip, transform, false, 1.0f);
		}
	}
	
	void OnDespawned() {
		renderer.enabled = true;
		_animator.StopAndResetFrame();
	}
	
}
