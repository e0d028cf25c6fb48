/*
 * Keeps up to MaxCars cars alive, spawning one at a time after a random delay, each from a random
 * prefab and put on a random path through its PathFollower. SpawnCar clears canSpawn before its
 * first wait, so Update never starts a second pending spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathCreation;

public class CarSpawner : MonoBehaviour
{
    public Transform InstantiateParent;
    public GameObject[] carsToSpawn;
    public PathCreator[] paths;
    public List<GameObject> Cars = new List<GameObject>();
    public float MinSpawnRate;
    public float MaxSpawnRate;
    public int MaxCars;
    float cooldown;
    bool canSpawn = true;
    void Awake()
    {
        if (carsToSpawn.Length is 0) { Debug.Log("There are zero cars to spawn. Please correct in inspector."); }
    }
    void Update()
    {
        if (Cars.Count < MaxCars && canSpawn is true) { StartCoroutine("SpawnCar"); }
        if (Cars.Count >= MaxCars) { StopAllCoroutines(); }

        // Remove cars of of the list so that it can remove prefabs and spawn new ones
        for (int i = 0; i < Cars.Count; i++)
        {
            GameObject car = Cars[i];
            // Destroyed cars compare equal to null in Unity, so pruning them frees slots for new
            // spawns.
            if (car == null) { Cars.Remove(car); }
        }
    }

    IEnumerator SpawnCar()
    {
        canSpawn = false;
        // The delay is MinSpawnRate to MaxSpawnRate seconds.
        yield return new WaitForSeconds(Random.Range(MinSpawnRate, MaxSpawnRate));
        if (Cars.Count < MaxCars)
        {
            // Integer Random.Range excludes its top, so the index runs from 0 to Length - 1.
            GameObject Instant = Instantiate(carsToSpawn[Random.Range(0, carsToSpawn.Length)], transform.position, Quaternion.identity, InstantiateParent);
            Instant.GetComponent<PathFollower>().pathCreator = paths[Random.Range(0, paths.Length)];
            Cars.Add(Instant);
        }
        canSpawn = true;
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "carspawner_ico.png", true);
    }
}
