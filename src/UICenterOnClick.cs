using UnityEngine;

/// <summary>
/// Attaching this script to a button makes it do the same thing as its parent panel's CenterOnChild.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Center Scroll View on Click")]
public class UICenterOnClick : MonoBehaviour
{
	public bool ignoreIfOnScreen = true;

	public void ForceTrigger ()
	{
		OnClick();
	}

	void OnClick ()
	{
		if (ignoreIfOnScreen && !OnScreenCheck())
		{
			return;
		}

		// Is there a parent with a "Center On Child"?
		UICenterOnChild centerOnChild = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);

		// A disabled centre-on-child component still takes precedence, so the panel spring is
		// skipped.
		if (centerOnChild != null)
		{
			if (centerOnChild.enabled)
			{
				centerOnChild.CenterOn(transform);
			}
		}
		else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
		{
			UIScrollView sv = panel.GetComponent<UIScrollView>();
			
			// First figure out how far off-center this object is
			Vector3 offset = -panel.cachedTransform.InverseTransformPoint(transform.position);

			// Constrain the dragged position, this will lead to us being positioned closer to the center
			if (!sv.canMoveHorizontally) offset.x = panel.cachedTransform.localPosition.x;
			if (!sv.canMoveVertically) offset.y = panel.cachedTransform.localPosition.y;

			// Apply the determined offset
			SpringPanel.Begin(panel.cachedGameObject, offset, 6f);
			Debug.Log ("Option 2");
		}
	}

	/// <summary>
	/// Returns true only when the widget extends past the left or right edge of its direct parent's
	/// clip region. Returns false if that parent has no panel or this object has no widget.
	/// </summary>
	bool OnScreenCheck() 
	{
		// Check if we are on screen
		UIPanel panel = transform.parent.transform.GetComponent<UIPanel>();
		
		if (panel == null)
		{
			return false;
		}
		
		UIWidget widget = transform.GetComponent<UIWidget>();
		
		if (widget == null) 
		{
			return false;
		}

		Vector4 clipRect = panel.finalClipRegion;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(panel.transform, transform);
		// Half the clip width. Zero falls back to the full screen width. Example: width 400
		// centred at 0 gives edges at -200 and 200.
		float cx = (clipRect.z == 0f) ? Screen.width : clipRect.z * 0.5f;
		float cy = (clipRect.w == 0f) ? Screen.height : clipRect.w * 0.5f;

		if (bounds.min.x < clipRect.x - cx) 
		{
			return true;
		}
		if (bounds.max.x > clipRect.x + cx) 
		{
			return true;
		}
		
		return false;
	}
}
