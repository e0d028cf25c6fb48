/*
 * Builds a node list from its children and interpolates position and rotation between consecutive
 * nodes. Entering its trigger hands this rail to the player's Mover and disables hovering.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Rail : MonoBehaviour
{
	public Transform[] nodes;

	// Use this for initialization
	void Start ()
	{
		// GetComponentsInChildren includes this object's own transform, so nodes[0] is the rail
		// itself.
		nodes = GetComponentsInChildren<Transform> ();
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag ("Player"))
		{
			other.GetComponent<Mover> ().rail = GetComponent<Rail> ();
			other.GetComponent<PlayerHoverBoard> ().enabled = false;
		}
	}

	public Vector3 LinearPosition(int seg, float ratio)
	{
		Vector3 p0 = nodes [seg].position;
		Vector3 p1 = nodes [seg + 1].position;

		return Vector3.Lerp (p0, p1, ratio);
	}

	public Quaternion Orientation(int seg, float ratio)
	{
		Quaternion p0 = nodes [seg].rotation;
		Quaternion p1 = nodes [seg + 1].rotation;

		return Quaternion.Lerp (p0, p1, ratio);
	}

	void OnDrawGizmos()
	{
		for(int i = 0; i < nodes.Length - 1; i++)
		{
		}
	}
}
