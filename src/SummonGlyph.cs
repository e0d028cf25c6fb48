/*
 * Plays the glyph's exit animation, then spawns one weapon pickup for each non-null entry of the
 * given array. Each pickup appears above the matching summon spot and is launched upward with its
 * world model attached. weaponQueue is not reset, so a later call continues from where the
 * previous queue stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq.Expressions;

public class SummonGlyph : MonoBehaviour
{
    public static SummonGlyph current;
    public Transform[] summonSpots = new Transform[4];
    public WeaponType[] setWeapons = new WeaponType[4];
    public WeaponSpecs[] setWepSpecs = new WeaponSpecs[4];
    public GameObject weaponPickupEntity;

    [Header ("Visuals")]
    public Animator glyphAnim;
    public int weaponQueue;
    public int maxQueue;
    
    void Awake()
    {
       // current points to the most recently awoken instance for other scripts.
       current = this;
    }
    public void InitSummonSpots(WeaponType[] weapons)
    {
        setWeapons = weapons;
        maxQueue = weapons.Length;

        glyphAnim.SetTrigger("exitGlyph");

        if (weaponQueue < maxQueue)
        {
            StartCoroutine("InitSummon");
        }
    }

    IEnumerator InitSummon()
    {
        while (weaponQueue < maxQueue)
        {
            if (setWeapons[weaponQueue] != null)
            {
                // summonSpots must have at least as many entries as weapons; the default size is
                // four.
                GameObject spawnedWep = Instantiate(weaponPickupEntity, summonSpots[weaponQueue].transform.position + new Vector3(0, 4f, 0), Quaternion.identity);
                WeaponPickup pickupInf = spawnedWep.GetComponent<WeaponPickup>();
                pickupInf.PickupInit(setWeapons[weaponQueue]);
                pickupInf.pickupRB.velocity = new Vector3(0, 15f, 0f);
                pickupInf.isSummoned = true;

                Instantiate(setWeapons[weaponQueue].WorldModel, spawnedWep.transform.position, Quaternion.Euler(pickupInf.RotAdjust), spawnedWep.transform);
                yield return new WaitForSeconds(0.05f);
            }
            // Empty slots still advance the queue and cost the 0.25 second wait.
            weaponQueue++;
            yield return new WaitForSeconds(0.25f);
        }
    }
}
