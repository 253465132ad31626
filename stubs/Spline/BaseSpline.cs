// Replacement of the Bezier spline package: a chain of cubic Bezier segments through control points,
// parameterised by distance along the curve, with an iterator that walks it (Reset, Iterate, GetPosition,
// GetTangent, GetOffset, SetOffset, GetOffsetPercent, SetTransform).
// Each segment runs from one control point to the next; its two inner handles are set from the neighbouring
// points (a third of the way along the Catmull-Rom tangent), so the curve passes through every point smoothly.
// Points, Length and distances are in the spline's own (local) space; an iterator given a transform with
// SetTransform returns positions and tangents mapped through that transform (its world space).
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseSpline
{
    const int SamplesPerSegment = 256;

    readonly Vector3[] points;
    // Per segment: start, handle 1, handle 2, end.
    readonly Vector3[,] segments;
    // Arc-length table: distance from the start at each sample; sample k of segment s is at t = k / SamplesPerSegment.
    readonly float[] distances;

    internal BaseSpline(IList<Vector3> controlPoints)
    {
        points = new Vector3[controlPoints == null ? 0 : controlPoints.Count];
        for (int i = 0; i < points.Length; i++) points[i] = controlPoints[i];

        int count = Math.Max(0, points.Length - 1);
        segments = new Vector3[count, 4];
        for (int i = 0; i < count; i++)
        {
            Vector3 before = points[Math.Max(0, i - 1)];
            Vector3 start = points[i];
            Vector3 end = points[i + 1];
            Vector3 after = points[Math.Min(points.Length - 1, i + 2)];
            segments[i, 0] = start;
            segments[i, 1] = start + (end - before) / 6f;
            segments[i, 2] = end - (after - start) / 6f;
            segments[i, 3] = end;
        }

        distances = new float[count * SamplesPerSegment + 1];
        float total = 0f;
        Vector3 last = count > 0 ? segments[0, 0] : Vector3.zero;
        for (int s = 0; s < count; s++)
            for (int k = 1; k <= SamplesPerSegment; k++)
            {
                Vector3 p = Point(s, (float)k / SamplesPerSegment);
                total += Vector3.Distance(last, p);
                distances[s * SamplesPerSegment + k] = total;
                last = p;
            }
        Length = total;
    }

    /// <summary>The length of the curve, in the spline's own space.</summary>
    public float Length { get; }

    public SplineIterator GetIterator() => new SplineIterator(this);

    Vector3 Point(int s, float t)
    {
        float u = 1f - t;
        return segments[s, 0] * (u * u * u) + segments[s, 1] * (3f * u * u * t) + segments[s, 2] * (3f * u * t * t) + segments[s, 3] * (t * t * t);
    }

    Vector3 Derivative(int s, float t)
    {
        float u = 1f - t;
        return (segments[s, 1] - segments[s, 0]) * (3f * u * u) + (segments[s, 2] - segments[s, 1]) * (6f * u * t) + (segments[s, 3] - segments[s, 2]) * (3f * t * t);
    }

    /// <summary>The segment and its curve parameter at a distance from the start.</summary>
    void Locate(float distance, out int segment, out float t)
    {
        int count = segments.GetLength(0);
        if (count == 0) { segment = -1; t = 0f; return; }
        distance = Mathf.Clamp(distance, 0f, Length);
        // The last sample whose distance is at most the one asked for.
        int lo = 0, hi = distances.Length - 1;
        while (lo < hi)
        {
            int mid = (lo + hi + 1) / 2;
            if (distances[mid] <= distance) lo = mid; else hi = mid - 1;
        }
        if (lo >= distances.Length - 1) { segment = count - 1; t = 1f; return; }
        float d0 = distances[lo], d1 = distances[lo + 1];
        float f = d1 > d0 ? (distance - d0) / (d1 - d0) : 0f;
        segment = lo / SamplesPerSegment;
        t = ((lo % SamplesPerSegment) + f) / SamplesPerSegment;
    }

    /// <summary>The point at a distance from the start, in the spline's own space.</summary>
    internal Vector3 GetPosition(float distance)
    {
        if (points.Length == 0) return Vector3.zero;
        Locate(distance, out int s, out float t);
        return s < 0 ? points[0] : Point(s, t);
    }

    /// <summary>The unit direction of travel at a distance from the start, in the spline's own space.</summary>
    internal Vector3 GetTangent(float distance)
    {
        Locate(distance, out int s, out float t);
        if (s < 0) return Vector3.zero;
        Vector3 d = Derivative(s, t);
        // Where a handle sits on its point the derivative vanishes: use the chord of the segment instead.
        if (d.sqrMagnitude < 1e-12f) d = segments[s, 3] - segments[s, 0];
        return d.normalized;
    }

    /// <summary>Walks a spline by distance: the offset runs from 0 to Length.</summary>
    public class SplineIterator
    {
        readonly BaseSpline spline;
        float offset;
        Transform space;

        internal SplineIterator(BaseSpline spline) { this.spline = spline; }

        /// <summary>Positions and tangents are then given in this transform's world space (the spline's
        /// points being local to it), read afresh at each call so the path moves with the transform.</summary>
        public void SetTransform(Transform transform) { space = transform; }

        public void Reset() { offset = 0f; }

        /// <summary>Moves along the curve by a distance (negative goes back), stopping at either end.</summary>
        public void Iterate(float distance) { offset = Mathf.Clamp(offset + distance, 0f, spline.Length); }

        public float GetOffset() => offset;
        public void SetOffset(float distance) { offset = Mathf.Clamp(distance, 0f, spline.Length); }
        /// <summary>How far along, from 0 at the start to 1 at the end (1 for a spline of no length).</summary>
        public float GetOffsetPercent() => spline.Length > 0f ? offset / spline.Length : 1f;

        public Vector3 GetPosition()
        {
            Vector3 p = spline.GetPosition(offset);
            return space != null ? space.TransformPoint(p) : p;
        }

        public Vector3 GetTangent()
        {
            Vector3 d = spline.GetTangent(offset);
            if (space == null) return d;
            Vector3 p = spline.GetPosition(offset);
            return (space.TransformPoint(p + d) - space.TransformPoint(p)).normalized;
        }
    }
}
