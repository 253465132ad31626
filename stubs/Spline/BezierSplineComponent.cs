// Replacement of the Bezier spline package: the component that holds a spline's control points in a scene.
// The points are local to this object: the listed positions (controlPoints), or, when none are listed, the
// local positions of this object's child transforms in child order. Scene builders set them with
// SetControlPoints(...) or by adding child objects. .Spline gives the curve through the current points.
using System.Collections.Generic;
using UnityEngine;

public class BezierSplineComponent : MonoBehaviour
{
    /// <summary>Control points in this object's local space (serialized, copied by Instantiate).</summary>
    public Vector3[] controlPoints = new Vector3[0];

    /// <summary>For scene builders: the control points, in this object's local space.</summary>
    public void SetControlPoints(params Vector3[] localPoints)
    {
        controlPoints = localPoints == null ? new Vector3[0] : (Vector3[])localPoints.Clone();
    }

    /// <summary>The curve through the current control points.</summary>
    public BaseSpline Spline
    {
        get
        {
            var list = new List<Vector3>();
            if (controlPoints != null && controlPoints.Length > 0) list.AddRange(controlPoints);
            else
                for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i).localPosition);
            return new BaseSpline(list);
        }
    }
}
