using UnityEngine;
using System.Collections;

/// <summary>
/// Runs in the editor too, so Update keeps snapping the widget while it is resized in the Scene
/// view.
/// </summary>
[ExecuteInEditMode]
public class SetMinimumWidth : MonoBehaviour 
{
	public int cornerWidth;
	public int cornerHeight;

	public int sideWidth;
	public int sideHeight;

	private float _halfSide;
	private float _halfTall;

	public bool favorLarger;

	public int manualHeightAdjust; //manual adjusting of Height/Width if forcing positive or negative overrides your tweaking. Use 2 if going to a tweaked amount above base
	public int manualWidthAdjust; //^^

    private UIWidget _widgetRef;

	private void Awake()
	{
		_widgetRef = GetComponent<UIWidget>();
		// Disabling here stops Start and Update from reaching the missing widget.
		if (_widgetRef == null) { enabled = false; }
	}

	private void Start()
	{
		_halfSide = sideWidth * 0.5f; //cached in case number get's unwieldy
		_halfTall = sideHeight * 0.5f;

		// Snapping runs one frame after Start rather than in it.
		StartCoroutine(Delay());
	}

	private void Update()
	{
		if (Application.isEditor)
		{
			CheckWidth();
			CheckHeight();
		}
	}

	private IEnumerator Delay()
	{
        yield return null;

		CheckWidth();
		CheckHeight();
	}

	/// <summary>
	/// Snaps the width so the space between the two corners holds whole side tiles. With corners
	/// 10, side 20 and width 95: 75 % 20 = 15, above 10, so the width becomes 100 before
	/// manualWidthAdjust is added. sideWidth must not be zero, or % throws.
	/// </summary>
	private void CheckWidth()
	{
		//calc min Width
		int minWidthSides = _widgetRef.width - (cornerWidth * 2);

		//check for remainder of side fit
		int remainder = minWidthSides % sideWidth;

		//if good, return
		if (remainder == 0) { return; }

		//if it's below, change to min (decrease)
		if (remainder < _halfSide) { _widgetRef.width -= remainder; }

		//if it's above, change to min (increase)
		else if (remainder > _halfSide) { _widgetRef.width += (sideWidth - remainder); }

		else
		{
			//if it's equal (which it shouldn't), favor larger or smaller
			if (favorLarger) { _widgetRef.width += (sideWidth - remainder); }
			else { _widgetRef.width -= remainder; }
		}

		//manual adjust to correct negative or positive overrides
		_widgetRef.width += manualWidthAdjust;
	}

	/// <summary>
	/// Same rounding for the height against sideHeight, e.g. height 58, corners 10, side 20:
	/// remainder 18 rounds up to 60.
	/// </summary>
	private void CheckHeight()
	{
		//calc min Height
		int minHeightSides = _widgetRef.height - (cornerHeight * 2);

		//check for remainder of side fit
		int remainder = minHeightSides % sideHeight;

		//if good, return
		if (remainder == 0) { return; }

		//if it's below, change to min (decrease)
		if (remainder < _halfTall) { _widgetRef.height -= remainder; }

		//if it's above, change to min (increase)
		else if (remainder > _halfTall) { _widgetRef.height += (sideHeight - remainder); }

		else
		{
			//if it's equal (which it shouldn't), favor larger or smaller
			if (favorLarger) { _widgetRef.height += (sideHeight - remainder); }
			else { _widgetRef.height -= remainder; }
		}

		//manual adjust to correct negative or positive overrides
		_widgetRef.height += manualHeightAdjust;
	}
}
