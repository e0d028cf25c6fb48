/*
 * Grants health and armor when the player is within 12.5 units and the pickup visual is active,
 * shows a floating text, and hides the visual. If canRespawn is set, a coroutine reactivates the
 * visual after respawnTime seconds, and the active visual is what allows the next pickup.
 */
using UnityEngine;
using System.Collections;

public class PlayerStatPickup : MonoBehaviour
{
	[Header ("Player Info")]
	Player playerInf;
	[Header ("Pickup Visuals")]
	public GameObject pickUpVisual;
	public Animator pickupAnim;
	[Header ("Pickup Audio")]
	public AudioClip pickupSFX;
	[Header ("Pickup Attributes")]
	public int health;
	public int armor;
	public bool canRespawn;
	public float respawnTime;
	private bool isRespawning;

    // Use this for initialization
    void Start ()
	{
		playerInf = Player.current;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Vector3.Distance (playerInf.transform.position, transform.position) <= 12.5f)
		{
			if (pickUpVisual.activeInHierarchy)
			{
				ObjectPool.PlaySound (pickupSFX, 2.5f);

					// Health is added only while it is below maxHealth, and the sum is not capped
					// here; armor is added either way.
					if(playerInf.Health < playerInf.maxHealth)
					{
						playerInf.Health += health;
					}
					playerInf.Armor += armor;
							

				pickUpVisual.SetActive (false);
				pickupAnim.SetTrigger ("onPickup");

				GameObject textDisp = Instantiate (Resources.Load<GameObject> ("resource_textMesh/3DtextDisp"),
					transform.position,
					Quaternion.identity);

				if(armor != 0)
				{
					textDisp.GetComponent<TextMesh> ().text = "ARMOR + " + armor;
				}

				// When both values are nonzero, the health text overwrites the armor text.
				if(health != 0)
				{
					textDisp.GetComponent<TextMesh> ().text = "HEALTH + " + health;
				}

				Destroy (textDisp, 2f);


				if(canRespawn && !isRespawning)
				{
					StartCoroutine ("RespawnArmor", respawnTime);
					isRespawning = true;
				}
			}
		}
	}

	IEnumerator RespawnArmor(float time)
	{
		yield return new WaitForSeconds (time);
		pickUpVisual.SetActive (true);
		pickupAnim.SetTrigger ("onRespawn");
		isRespawning = false;
	}
}
