// Replacement of 2D Toolkit (tk2d): tk2dCamera, the component beside the engine's Camera on the object
// "tk2dCamera". It only tells the rectangle the camera sees. No rendering.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    /// <summary>The camera's view in world units: x, y its lower left corner, then width and height.</summary>
    public Rect ScreenExtents
    {
        get
        {
            Camera cam = GetComponent<Camera>();
            Vector3 min = cam.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
            Vector3 max = cam.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
            return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }
    }
}
