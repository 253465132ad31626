/*
 * Draws a wire rectangle of the tk2d camera's screen extents in the scene view. It shows always,
 * or only while selected when drawOnSelectedOnly is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TwoDCameraDraw : MonoBehaviour 
{
	public bool drawOnSelectedOnly;

	private tk2dCamera _camera;
	private Rect extents;
	
	// Use this for initialization
	void Start () 
	{
	}

	private void OnEnable()
	{
		// Extents are read only on enable outside play mode, so later changes to the camera show
		// only after it is re-enabled.
		if(!Application.isPlaying)
		{
			_camera = GetComponent<tk2dCamera>();
			extents = _camera.ScreenExtents;
		}
	}

	private void OnDrawGizmos()
	{
		if(!drawOnSelectedOnly)
		{
			Gizmo();
		}
	}

	private void OnDrawGizmosSelected()
	{
		if(drawOnSelectedOnly)
		{
			Gizmo();
		}
	}

	private void Gizmo()
	{
		// The two-argument Vector3 constructor leaves z at zero, so the box is flat.
		Gizmos.DrawWireCube(new Vector3(extents.center.x, extents.center.y), new Vector3(extents.width,
		                                                                                 extents.height));
	}
}
