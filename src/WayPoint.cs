/*
 * Draws the WayPoint.png gizmo icon at this object's position in the editor Scene view.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour
{
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon (transform.position, "WayPoint.png", true);
	}
}
