// Replacement for the Path Creator asset: VertexPath, the sampled curve that followers query by distance.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    /// <summary>
    /// A BezierPath sampled into vertices (local space) with cumulative lengths. Queries return world
    /// values through the owning transform, read live, so a moved PathCreator moves its path.
    /// Distances are measured along the local curve.
    /// </summary>
    [Serializable]
    public class VertexPath
    {
        const float Spacing = 0.1f;      // target vertex spacing, local units
        const int MaxPerSegment = 2000;

        Vector3[] points;
        Vector3[] tangents;
        Vector3[] normals;
        float[] cumulative;
        bool isClosed;
        Transform transform;

        public VertexPath(BezierPath bezierPath, Transform transform)
        {
            this.transform = transform;
            isClosed = bezierPath.IsClosed;
            var pts = new List<Vector3>();
            int segs = bezierPath.NumSegments;
            if (segs == 0) pts.Add(bezierPath.FirstAnchor);
            for (int s = 0; s < segs; s++)
            {
                bezierPath.GetSegment(s, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3);
                float approx = (p1 - p0).magnitude + (p2 - p1).magnitude + (p3 - p2).magnitude;
                int n = Mathf.Clamp(Mathf.CeilToInt(approx / Spacing), 1, MaxPerSegment);
                for (int k = (s == 0 ? 0 : 1); k <= n; k++)
                {
                    // A closed path's last sample equals the first; drop it, the wrap closes the loop.
                    if (isClosed && s == segs - 1 && k == n) break;
                    pts.Add(BezierPath.Evaluate(p0, p1, p2, p3, k / (float)n));
                }
            }
            points = pts.ToArray();
            int count = points.Length;
            cumulative = new float[count + 1];
            for (int i = 1; i < count; i++) cumulative[i] = cumulative[i - 1] + (points[i] - points[i - 1]).magnitude;
            // Entry [count] closes the loop back to vertex 0 (unused when open).
            cumulative[count] = cumulative[count - 1] + (isClosed ? (points[0] - points[count - 1]).magnitude : 0);

            tangents = new Vector3[count];
            normals = new Vector3[count];
            Vector3 lastTangent = Vector3.forward;
            for (int i = 0; i < count; i++)
            {
                Vector3 prev = i > 0 ? points[i - 1] : (isClosed ? points[count - 1] : points[i]);
                Vector3 next = i < count - 1 ? points[i + 1] : (isClosed ? points[0] : points[i]);
                Vector3 t = next - prev;
                t = t.sqrMagnitude > 1e-12f ? t.normalized : lastTangent;
                lastTangent = t;
                tangents[i] = t;
                // Normal: the up axis made perpendicular to the tangent, then rolled by the global angle.
                Vector3 up = Vector3.up - t * Vector3.Dot(Vector3.up, t);
                if (up.sqrMagnitude < 1e-8f) up = Vector3.forward - t * Vector3.Dot(Vector3.forward, t);
                normals[i] = Quaternion.AngleAxis(bezierPath.GlobalNormalsAngle, t) * up.normalized;
            }
        }

        /// <summary>Total length along the curve (including the closing stretch of a closed path).</summary>
        public float length => isClosed ? cumulative[points.Length] : cumulative[points.Length - 1];

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            Locate(dst, endOfPathInstruction, out int a, out int b, out float f);
            return ToWorldPoint(points[a] + (points[b] - points[a]) * f);
        }

        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            Locate(dst, endOfPathInstruction, out int a, out int b, out float f);
            Vector3 dir = ToWorldDir(Vector3.Lerp(tangents[a], tangents[b], f));
            Vector3 normal = ToWorldDir(Vector3.Lerp(normals[a], normals[b], f));
            return Quaternion.LookRotation(dir, normal);
        }

        Vector3 ToWorldPoint(Vector3 p) => transform != null ? transform.TransformPoint(p) : p;
        Vector3 ToWorldDir(Vector3 d) => transform != null ? transform.TransformDirection(d) : d;

        // Maps a distance (after Loop / Reverse / Stop) to the vertices around it and the blend between them.
        void Locate(float dst, EndOfPathInstruction end, out int a, out int b, out float f)
        {
            int count = points.Length;
            float len = length;
            if (count == 1 || len <= 0f) { a = b = 0; f = 0; return; }
            if (float.IsNaN(dst) || float.IsInfinity(dst)) dst = 0;
            if (end == EndOfPathInstruction.Loop)
            {
                dst %= len;
                if (dst < 0) dst += len;
            }
            else if (end == EndOfPathInstruction.Reverse)
            {
                float m = dst % (2 * len);
                if (m < 0) m += 2 * len;
                dst = m > len ? 2 * len - m : m;
            }
            else dst = Mathf.Clamp(dst, 0, len);

            int segCount = isClosed ? count : count - 1;
            // Binary search for the last vertex whose cumulative length is <= dst.
            int lo = 0, hi = segCount - 1;
            while (lo < hi)
            {
                int mid = (lo + hi + 1) / 2;
                if (cumulative[mid] <= dst) lo = mid; else hi = mid - 1;
            }
            a = lo;
            b = (lo + 1) % count;
            float span = cumulative[lo + 1] - cumulative[lo];
            f = span > 0 ? Mathf.Clamp01((dst - cumulative[lo]) / span) : 0;
        }
    }
}
