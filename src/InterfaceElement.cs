using UnityEngine;

public class InterfaceElement : MonoBehaviour
{

	protected Vector3 _startPosition;
	
	public bool disableOnStart = false;

	private bool _disableCheck;

	public virtual void Start ()
	{

		//Storing this item's original position
		_startPosition = transform.position;	
	}
	
	public virtual void LateUpdate(){

		//Sometimes we need to start off the interface element disabled.
		if (disableOnStart && (!_disableCheck)) {
			// Hiding here, not in Start, lets Start record the position first.
			gameObject.SetActive (false);
			// The flag makes this one-shot, so a later SetAsActive is not undone.
			_disableCheck = true;
		}
	}

	public virtual void Deactivate ()
	{

		//Disabling this menu
		gameObject.SetActive (false);

	}

	public virtual void SetAsActive ()
	{
		//Enabling this menu
		gameObject.SetActive (true);
	
	}

	public virtual void Activate ()
	{

	}

}
