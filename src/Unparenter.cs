using UnityEngine;

public class Unparenter : MonoBehaviour 
{
	private UnparentOnDestroy _toDestroy;

	private void Start()
	{

	}

	public void Assign(UnparentOnDestroy unparented)
	{
		_toDestroy = unparented;
	}

	/// <summary>
	/// On despawn, detaches the child from the latest Assign call.
	/// </summary>
	private void OnDespawned()
	{
		if (_toDestroy != null) { _toDestroy.Unparent(); }
	}

}
