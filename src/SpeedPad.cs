/*
 * Spawns BurstTrigger as a child of anything entering the trigger and destroys it after six
 * seconds. It also calls SpeedBoost with BoostPower on the player every physics step the player
 * stays inside.
 */
using UnityEngine;

public class SpeedPad : MonoBehaviour
{
	[Header ("Effects")]
	public GameObject BurstTrigger;
	public AudioClip TriggerClip;
	public AudioClip TriggerExit;
	[Range (1, 200)]
	public int BoostPower = 50;

	void OnTriggerEnter(Collider other)
	{
		if(BurstTrigger)
		{
			GameObject burst = Instantiate (BurstTrigger, other.transform.position, Quaternion.identity, other.transform);
			Destroy (burst, 6f);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if(other.CompareTag ("Player"))
		{
			other.GetComponent<Player> ().SpeedBoost (BoostPower);
		}
	}
}
