/*
 * Each time one is spawned, shifts its local position by a random amount up to RandomizeIntensity
 * on each axis, ±2.25 units by default.
 */
using UnityEngine;

public class DmgNum : MonoBehaviour {
	Vector3 Offset = new Vector3 (0, 6.5f, 0);
    public Vector3 RandomizeIntensity = new Vector3(2.25f, 2.25f, 2.25f);

	void Start () {
		
		//Adjust local position to move away from others {random}
		transform.localPosition += new Vector3(Random.Range(-RandomizeIntensity.x, RandomizeIntensity.x), 
            Random.Range(-RandomizeIntensity.y, RandomizeIntensity.y), 
            Random.Range(-RandomizeIntensity.z, RandomizeIntensity.z));
	}

}
