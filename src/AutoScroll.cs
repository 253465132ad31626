/*
 * Scrolls ticker text sideways using chained copies of one segment. The first segment records the
 * home position in MenuManager and asks it to fill the ticker. ResetAutoScroll sets new text and,
 * when the text is wider than the background, clones a follower behind it. A moving segment whose
 * end anchor passes the home x spawns a follower for its own follower, hands that segment to
 * MenuManager and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoScroll : MonoBehaviour
{
	public bool first = true;
	public float buffer = 20f;
	public float speed = 0.2f;
	public float delayToMove = 1.5f;
	public UILabel label;
	public Transform anchorRef;
	public UISprite bgRef;
	private GameObject _thisObject;
	private AutoScroll _nextScroll;
	private bool _canMove = true;

	private void Awake()
	{
		_thisObject = gameObject;
	}

	private void Start()
	{
		if(first)
		{
			MenuManager.PizzaCreatorDefaultScrollPositionLocal = transform.localPosition;
			MenuManager.PizzaCreatorDefaultScrollPositionGlobal = transform.position;
			MenuManager.PizzaCreatorAutoScrollRef = this;
			MenuManager.RefreshBonusTicker();
		}
	}

	public void StartDelay()
	{
		StartCoroutine(Delay());
	}

	private IEnumerator Delay()
	{
		_canMove = false;
		yield return new WaitForSeconds(delayToMove);
		_canMove = true;
	}

	private void Update()
	{
		if(_canMove)
		{
			// The speed is in units per second along the object's own left axis, so it does not
			// depend on frame rate.
			transform.Translate(Vector3.left * speed * Time.deltaTime);
			if(anchorRef.transform.position.x < MenuManager.PizzaCreatorDefaultScrollPositionGlobal.x)
			{
				CreateNextScroller();
			}
		}
	}

	public void ResetAutoScroll(string newLabel)
	{
		// The follower of the old text goes, whichever segment this is.
		if(_nextScroll != null)
		{
			Destroy(_nextScroll.gameObject);
		}
		// The first segment skips this branch, so it does not rewind to the stored position here.
		if(!first)
		{
			transform.localPosition = MenuManager.PizzaCreatorDefaultScrollPositionLocal;
			MenuManager.PizzaCreatorAutoScrollRef = this;
			first = false;
			_canMove = false;
		}
		label.text = newLabel;
		label.AssumeNaturalSize();
		// Puts the anchor at the label's right end, because extents.x * 2 is the full text width.
		anchorRef.localPosition = new Vector3(label.CalculateBounds().extents.x * 2, label.CalculateBounds().center.y, anchorRef.position.z);
		// Text that ends inside the background does not need to scroll, so the segment stays
		// still.
		if(anchorRef.localPosition.x < bgRef.CalculateBounds().max.x)
		{
			_canMove = false;
		}
		else
		{
			var nextObj = Instantiate(_thisObject, anchorRef.localPosition, Quaternion.identity) as GameObject;
			_nextScroll = nextObj.GetComponent<AutoScroll>();
			_nextScroll.first = false;
			nextObj.transform.parent = transform.parent;
			nextObj.transform.localScale = Vector3.one;
			// The follower starts buffer units past this segment's end. With the anchor at x 300
			// and a buffer of 20 it sits at 320. Both segments then pause for delayToMove seconds.
			nextObj.transform.position = new Vector3(anchorRef.position.x + buffer, transform.position.y, transform.position.z);
			StartDelay();
			_nextScroll.StartDelay();
		}
	}

	private void CreateNextScroller()
	{
		// MenuManager is handed the follower before this segment destroys itself.
		MenuManager.PizzaCreatorAutoScrollRef = _nextScroll;
		var nextObj = Instantiate(_nextScroll.ThisObject, _nextScroll.anchorRef.localPosition, Quaternion.identity) as GameObject;
		_nextScroll._nextScroll = nextObj.GetComponent<AutoScroll>();
		_nextScroll._nextScroll.first = false;
		nextObj.transform.parent = transform.parent;
		nextObj.transform.localScale = Vector3.one;
		Vector3 myPos = new Vector3(_nextScroll.anchorRef.position.x + buffer, _nextScroll.transform.position.y, _nextScroll.transform.position.z);
		nextObj.transform.position = myPos;
		Destroy(gameObject);
	}

	public GameObject ThisObject { get { return _thisObject; }}
	
}
