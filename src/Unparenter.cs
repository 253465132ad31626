/*
 * Keeps the last registered child and has it unparent itself when this object is despawned.
 */
using UnityEngine;

public class Unparenter : MonoBehaviour 
{
	private UnparentOnDestroy _unparented;

	private void Start()
	{

	}

	public void Assign(UnparentOnDestroy unparented)
	{
		_unparented = unparented;
	}

	private void OnDespawned()
	{
		if (_unparented != null) { _unparented.Unparent(); }
	}

}
