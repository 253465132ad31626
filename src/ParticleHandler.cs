/*
 * Plays a sprite animation on pooled particle objects and returns each to the Particles pool when
 * its clip completes, if destroyOnComplete is set. Each spawn can also get a random z rotation.
 */
using UnityEngine;
using PathologicalGames;

public class ParticleHandler : MonoBehaviour {

    tk2dSpriteAnimator anim;

    public bool destroyOnComplete = true;
    public bool randomRotation = true;
	// Use this for initialization
    void Awake() {
        anim = GetComponent<tk2dSpriteAnimator>();
    }

	void Start () {
        // The callback is set once here and is kept for later reuses, which replay the clip from
        // OnSpawned.
        anim.AnimationCompleted = Complete;
        anim.Play();
	}

    void Complete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
        if (destroyOnComplete) {
            PoolManager.Pools["Particles"].Despawn(transform);
        }
    }

    void OnSpawned() {
        if (anim != null) {
            anim.Play();
        }
        if (randomRotation) {
            transform.eulerAngles = new Vector3(0.0f, 0.0f, Random.Range(0.0f, 360.0f));
        }
    }
}
