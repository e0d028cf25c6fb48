// Replacement for the Path Creator asset: the PathCreator component holding a BezierPath and its VertexPath.
using UnityEngine;

namespace PathCreation
{
    /// <summary>
    /// Holds a BezierPath (points local to this transform) and the VertexPath built from it. The
    /// vertex path is rebuilt whenever bezierPath is assigned or its settings change.
    /// </summary>
    public class PathCreator : MonoBehaviour
    {
        BezierPath _bezierPath;
        VertexPath _path;
        BezierPath builtFrom;
        int builtVersion = -1;

        public BezierPath bezierPath
        {
            get
            {
                // Like the asset, a creator with no path gets a default one (a short line along x).
                if (_bezierPath == null)
                    _bezierPath = new BezierPath(new[] { new Vector3(-2, 0, 0), new Vector3(2, 0, 0) }, false, PathSpace.xyz);
                return _bezierPath;
            }
            set
            {
                _bezierPath = value;
                builtFrom = null;
            }
        }

        /// <summary>The sampled path in world space (through this transform).</summary>
        public VertexPath path
        {
            get
            {
                BezierPath b = bezierPath;
                if (_path == null || builtFrom != b || builtVersion != b.version)
                {
                    _path = new VertexPath(b, transform);
                    builtFrom = b;
                    builtVersion = b.version;
                }
                return _path;
            }
        }
    }
}
