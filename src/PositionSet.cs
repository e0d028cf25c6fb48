/*
 * Each frame moves this object to target plus positionAdjust. It can also turn toward
 * LookDirection or the player, or copy the target's rotation.
 */
using UnityEngine;

public class PositionSet : MonoBehaviour
{
	[Header ("Transform Key")]
	public Transform target;
	public Transform LookDirection;
	public Vector3 positionAdjust;
	public bool SetRotation;
	public bool SetToPlayer;
	public bool lookAtPlayer;

	void Start()
	{
		if(SetToPlayer)
		{
			target = Player.current.transform;
		}
	}

	void Update ()
	{
		if(target != null)
		{

			transform.position = target.position + positionAdjust; 
		}else if(!lookAtPlayer)
		{
			// With no target the object destroys itself unless lookAtPlayer is set; a destroyed
			// target also counts as null here.
			Destroy (gameObject);
		}

		if(LookDirection)
		{
			Vector3 dir = LookDirection.position - transform.position;
			transform.rotation = Quaternion.LookRotation (dir.normalized);
		}
		else if(lookAtPlayer)
		{
			Vector3 dir = Player.current.transform.position - transform.position;
			transform.rotation = Quaternion.LookRotation (dir.normalized);
		}

		// Overrides any look rotation above while there is a target.
		if(SetRotation && target != null)
		{
			transform.rotation = target.rotation;
		}
	}
}
