using System.Collections.Generic;
using UnityEngine;
using PathCreation;

/// <summary>
/// Builds a PathCreator path from the waypoints' local positions at startup.
/// </summary>
public class BezierPathGenerator : MonoBehaviour
{
    public bool isClosedLoop;
    public float controlSpacing = 0.01f;
    public Transform[] waypoints;
    public List<Vector3> setPoints;
    PathCreator setPath;
    BezierPath bezier;
    public LineRenderer lineRend;

    private void Awake() {
        // The component is added in Awake so it exists before any Start that reads it.
        setPath = this.gameObject.AddComponent<PathCreator>();

        lineRend = this.GetComponent<LineRenderer>();

        foreach(Transform waypoint in waypoints)
        {
            setPoints.Add(waypoint.localPosition);
        }

        if(lineRend != null) { LineRendInit(); }
    }

    void LineRendInit()
    {
        // Sized and filled from setPoints, which the path is built from.
        lineRend.positionCount = setPoints.Count;

        for(int i = 0; i < setPoints.Count; i++)
        {
            var point = setPoints[i];
            lineRend.SetPosition(i, point);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // With no points there is no path to build or set up.
        if(setPoints.Count != 0)
        {

            bezier = new BezierPath(setPoints, isClosedLoop, PathSpace.xyz);
            setPath.bezierPath = bezier;

            // Settings applied after the path is assigned to the creator.
            bezier.GlobalNormalsAngle = 90;
            bezier.AutoControlLength = controlSpacing;
        }
    }
}
