/*
 * Instantiates a given prefab at this object's pose, gives it an impulse of appliedForce and
 * records it in spawnedNpcs. isSpawning lets one spawn through per spawnRate seconds, and extra
 * calls in that window are dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NpcSpawner : MonoBehaviour
{
	Player playerInf;
	public float spawnRate = 5f;

	public List <GameObject> spawnedNpcs = new List<GameObject>();
	public Vector3 appliedForce;
	bool isSpawning = false;

    // Use this for initialization
    void Start ()
	{
		playerInf = Player.current;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The loop runs over a copy so that entries can be removed inside it; a destroyed object
		// compares false.
		foreach(GameObject npc in spawnedNpcs.ToArray())
		{
			if(!npc)
			{
				spawnedNpcs.Remove (npc);
			}
		}
	}

	public void EmitSpawnSession(GameObject npcObject)
	{
		if(!isSpawning)
		{
			StartCoroutine ("SpawnSession", npcObject);
		}
		isSpawning = true;
	}

	IEnumerator SpawnSession (GameObject npcObject) {

		GameObject spawnObject = Instantiate (npcObject, transform.position, transform.rotation);
		spawnedNpcs.Add (spawnObject);

		spawnObject.GetComponent<Rigidbody>().AddRelativeForce (appliedForce, ForceMode.Impulse);

		yield return new WaitForSeconds (spawnRate);
		isSpawning = false;
	}

}
