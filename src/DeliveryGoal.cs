/*
 * Pins a delivery-order tag to a world target and shows the order count on the side of the screen
 * where the target sits. Assign points the follow component at the target. One frame later,
 * Enabler picks the left or right element set. RefreshLabel, AddCashText and CompleteOrder use
 * that chosen set, so they need Enabler to have run first.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class DeliveryGoal : InterfaceElement
{
	private const int edgePadding = 10;
	public Elements leftSideElement;
	public Elements rightSideElement;

	[System.Serializable]
	public class Elements
	{
		public UILabel label;
		public UISprite background;
		public HUDText hudText;
	}

	private UILabel _orderLabel;
	private UISprite _orderBG;
	private HUDText _hudText;
	private UIFollowTarget followTarget;

	private void Awake()
	{
		followTarget = GetComponent<UIFollowTarget>();
	}

	public override void Start()
	{
		base.Start();
		followTarget.gameCamera = Camera.main;
	}

	public void Assign(Transform target, int totalOrder)
	{
		followTarget.target = target;
		followTarget.enabled = true;
		StartCoroutine(Enabler(totalOrder));
	}

	private IEnumerator Enabler(int totalOrder)
	{
		// Waits one frame so the follow component has moved this widget to the target before its x
		// is compared with the UI camera.
		yield return null;
		if(transform.position.x >= GameManager.UICameraPosition.x)
		{
			rightSideElement.label.enabled = true;
			rightSideElement.background.enabled = true;
			rightSideElement.hudText.enabled = true;
			leftSideElement.label.enabled = false;
			leftSideElement.background.enabled = false;
			leftSideElement.hudText.enabled = false;
			_orderLabel = rightSideElement.label;
			_orderBG = rightSideElement.background;
			_hudText = rightSideElement.hudText;
		}
		else
		{
			rightSideElement.label.enabled = false;
			rightSideElement.background.enabled = false;
			rightSideElement.hudText.enabled = false;
			leftSideElement.label.enabled = true;
			leftSideElement.background.enabled = true;
			leftSideElement.hudText.enabled = true;
			_orderLabel = leftSideElement.label;
			_orderBG = leftSideElement.background;
			_hudText = leftSideElement.hudText;
		}
		// The total is wrapped in an NGUI color tag, so 5 gives "0 / [fd9ca8]5[-]".
		_orderLabel.text = "0 / " + "[fd9ca8]" + totalOrder + "[-]";
	}

	public void RefreshLabel(string label)
	{
		_orderLabel.text = label;
	}

	public void AddCashText(int moneyToAdd)
	{
		string label = "+$" + moneyToAdd;
		_hudText.Add(label, Color.white, 0f);
	}

	public void CompleteOrder()
	{
		_orderLabel.text = "[d7fe00]" + GameManager.LevelManagerRef.OrderCompleteText();
		// Widens the background to the new text width plus 20 units.
		_orderBG.width = _orderLabel.width + 20;
	}

	private void OnSpawned()
	{
	}

	private void ResetActiveChildren()
	{
		if(!_orderLabel.enabled)
		{
			_orderLabel.enabled = true;
		}
	}
	
}
