/*
 * A trigger that acts while the player stays inside it. It either resets the stage or, for a
 * StopTimeScale portal, freezes time, stops looping audio and zeroes the player's velocity, then
 * after one real second restores the time scale and loads the results scene.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour
{
	[Header ("Portal Settings")]
	public Transform Spawnpoint;
	public Vector3 SetRot;
	public bool useSetRot;
	public bool StopTimeScale;
	public bool ResetStage;
	bool endStage;

	[Header ("Sound Effects")]
	public AudioClip PortalSFX;

	void OnTriggerStay(Collider other)
	{
		// endStage is set only when the player enters a StopTimeScale portal; a ResetStage portal
		// resets for the player alone.
		if(!endStage)
		{
			if(ResetStage && other.CompareTag ("Player"))
			{
				GameManager.instance.ResetStage ();
			}

			if(StopTimeScale && other.CompareTag ("Player"))
			{
				if(PortalSFX)
				{
					ObjectPool.PlaySound(PortalSFX);
				}
				CharacterUI.current.PortalSwirl.SetTrigger ("enable");
				StartCoroutine ("PortEm", other.transform);
				endStage = true;
			}
		}
	}

	IEnumerator PortEm(Transform target)
	{
		Time.timeScale = 0;
		target.GetComponent<Rigidbody>().velocity = Vector3.zero;

		AudioManager.instance.StopAllLoops ();
		// The realtime wait is needed because timeScale is 0, which would stall a scaled
		// WaitForSeconds.
		yield return new WaitForSecondsRealtime (1f);
		Time.timeScale = 1f;

		ObjectPool.LoadScene ("Scene_ResultsScreen");
	}
}
