/*
 * In each frame where the global notoriety has reached neededNotoriety and the spawner holds fewer
 * than maxSpawns NPCs, triggers the hatch animation and asks the spawner to emit one random prefab
 * from npcsToSpawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class CopFortressBehavior : MonoBehaviour
{
    Player playerInf;
    public Animator fortAnim;
    public NotorietyManager.NotorietySet neededNotoriety;
    int currentNotoreity;

    public NpcSpawner spawner;
    List<GameObject> spawnedNpcs = new List<GameObject>();
    public GameObject[] npcsToSpawn;
    public int maxSpawns = 5;

    private void Start()
    {
        playerInf = Player.current;
        spawnedNpcs = spawner.spawnedNpcs;

    }
    private void Update()
    {
        currentNotoreity = NotorietyManager.instance.currentNotoreity;
        // The enum is compared by its integer value, so the order of NotorietySet's members
        // decides which levels pass.
        if (currentNotoreity >= (int)neededNotoriety && spawner && spawnedNpcs.Count < maxSpawns) // If enough notoriety is reached, spawn cop(s)
        {
            fortAnim.SetTrigger("openHatch");
            spawner.EmitSpawnSession(npcsToSpawn[Random.Range(0, npcsToSpawn.Length)]);
        }
    }

}
