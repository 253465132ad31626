/*
 * At every pool spawn, puts the Animator into the named state instead of whichever state the last
 * use ended in.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SetAnimatorDefaultState : MonoBehaviour {
    public string defaultAnimState;
    private Animator _animator;

	void Awake () {
	    _animator = GetComponent<Animator>();
	}
	
    void OnSpawned()
    {
        _animator.Play(defaultAnimState);
    }
}
