/*
 * Plays child flame animations from random frames so that copies run out of step. It can force the
 * main sprite black, and setting a flag plays one explosion sound. OnSpawned restores the white,
 * unblackened state and restarts every child animator at a random frame. OnTriggered replays the
 * legacy Animation from the start.
 */
using UnityEngine;

public class BurningMan : MonoBehaviour {
	
	public tk2dBaseSprite manItself;
	public bool isBlack;
	public bool triggerExplosion;
	
	private tk2dSpriteAnimator[] _anims;
	private Animation _realAnim;
	
	public tk2dSpriteAnimator[] flameAnims;
	
	// Use this for initialization
	void Awake () {
		_anims = GetComponentsInChildren<tk2dSpriteAnimator>();
		_realAnim = GetComponent<Animation>();
	}

	void Start()
	{
		foreach(tk2dSpriteAnimator animSprite in flameAnims)
		{
			animSprite.PlayFromFrame(Random.Range(0, animSprite.DefaultClip.frames.Length));
		}
	}
	
	void Update () {
	    if (isBlack && manItself.color != Color.black) {
			manItself.color = Color.black;
		}
		
		if (triggerExplosion){
			GameManager.PlaySound("DestroyRock", manItself.transform, false, 1.0f);
			// Clearing the flag makes the sound play only once for each time the flag is set.
			triggerExplosion = false;
		}
	}
	
	void OnSpawned() {
		manItself.color = Color.white;
		isBlack = false;
		
		foreach(tk2dSpriteAnimator animSprite in _anims){
			animSprite.StopAndResetFrame();
			animSprite.PlayFromFrame(Random.Range(0, animSprite.DefaultClip.frames.Length));
		}				
	}

	public void OnTriggered()
	{
		_realAnim.Rewind();
		_realAnim.Play();
	}
}
