// Replacement for the Path Creator asset: BezierPath, a smooth cubic Bezier curve through anchor points.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    /// <summary>
    /// Cubic Bezier curve through the given anchors (local to the owning PathCreator). Control points
    /// are set automatically: each anchor's tangent bisects its neighbours, with handles
    /// AutoControlLength times the distance to each neighbour.
    /// </summary>
    [Serializable]
    public class BezierPath
    {
        List<Vector3> anchors;
        bool isClosed;
        float globalNormalsAngle;
        float autoControlLength = 0.3f;
        // Bumped on every change so a PathCreator knows to rebuild its VertexPath.
        internal int version;

        public BezierPath(IEnumerable<Vector3> points, bool isClosed = false, PathSpace space = PathSpace.xyz)
        {
            anchors = new List<Vector3>();
            anchors.AddRange(points);
            if (anchors.Count == 0) throw new ArgumentException("BezierPath needs at least one point");
            this.isClosed = isClosed;
        }

        public bool IsClosed => isClosed;

        /// <summary>Roll of the path normals about the tangent, in degrees.</summary>
        public float GlobalNormalsAngle
        {
            get => globalNormalsAngle;
            set { globalNormalsAngle = value; version++; }
        }

        /// <summary>Handle length as a fraction of the distance to the neighbouring anchor (min 0.01).</summary>
        public float AutoControlLength
        {
            get => autoControlLength;
            set { autoControlLength = Mathf.Max(value, 0.01f); version++; }
        }

        internal int NumSegments => anchors.Count < 2 ? 0 : (isClosed ? anchors.Count : anchors.Count - 1);

        Vector3 Anchor(int i)
        {
            int n = anchors.Count;
            return anchors[((i % n) + n) % n];
        }

        // Unit tangent direction at anchor i (from previous toward next neighbour).
        Vector3 AnchorDir(int i)
        {
            int n = anchors.Count;
            Vector3 a = anchors[i];
            Vector3 dir = Vector3.zero;
            bool hasPrev = isClosed || i > 0, hasNext = isClosed || i < n - 1;
            if (hasPrev) dir += (a - Anchor(i - 1)).normalized;
            if (hasNext) dir += (Anchor(i + 1) - a).normalized;
            if (dir.sqrMagnitude < 1e-12f)
                dir = hasNext ? (Anchor(i + 1) - a).normalized : (hasPrev ? (a - Anchor(i - 1)).normalized : Vector3.zero);
            return dir.normalized;
        }

        /// <summary>The four points of segment s: anchor, handle, handle, next anchor.</summary>
        internal void GetSegment(int s, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3)
        {
            p0 = Anchor(s);
            p3 = Anchor(s + 1);
            float d = (p3 - p0).magnitude * autoControlLength;
            p1 = p0 + AnchorDir(s % anchors.Count) * d;
            p2 = p3 - AnchorDir((s + 1) % anchors.Count) * d;
        }

        internal static Vector3 Evaluate(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float u = 1 - t;
            return p0 * (u * u * u) + p1 * (3 * u * u * t) + p2 * (3 * u * t * t) + p3 * (t * t * t);
        }

        internal Vector3 FirstAnchor => anchors[0];
    }
}
