/*
 * Drives one path-following car. Start picks one of four random presets that set its cruise speed
 * and how wide and how far it looks ahead. Each frame, BehaveCar sphere-casts along CarSight's
 * right axis and reacts to the player, citizens or bullets by changing currentSpeed, which feeds
 * both the PathFollower and the wheel spin. AggroCoolDown restores cruising once the cast sees
 * nothing. A stopped car honks at random intervals, and below 300 health the car catches fire and
 * dies five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarBehavior : MonoBehaviour
{

    enum DriverBehavior
    {
        Normal, //0
        Pissed, //1
        Happy,  //2
        Anxious //3
    }
    PathFollower CarPath;
    Transform InstantiateParent;
    Target target;
    TargetInfo targetInf;
    GameObject flame;

    public Transform CarSight;
    public AudioSource CarHonk;
    public AudioClip CarScreech;
    bool HonkBuffer;
    bool ScreechIt = true;

    //SetBehaviors
    int SetBehavior;

    float behaviorFlag;

    float currentSpeed;
    public List<RotateObject> wheels;

    //SetValues
    float speed;
    float AggroRadius;
    float AggroRange;
    float AggroSpeed;

    bool enableCollision;
    bool isAggro;
    bool setOnFire;
    // Start is called before the first frame update
    void Start()
    {
        CarPath = GetComponent<PathFollower>();
        // The collider stays off while the car follows a path; Update turns it on once, when
        // PathFollower has no pathCreator.
        GetComponent<BoxCollider>().enabled = false;

        target = GetComponent<Target>();
        targetInf = target.targetInf;

        InstantiateParent = GameObject.Find("---Instantiated").transform;

        // Random.Range with ints excludes the upper bound, so the result is 0 to 3, one per case
        // below.
        SetBehavior = Random.Range(0, 4);
        switch (SetBehavior)
        {
            case 0:
                speed = 65;
                AggroSpeed = 0;
                AggroRadius = 10;
                AggroRange = 40;
                break;

            case 1:
                speed = 150;
                AggroSpeed = 0;
                AggroRadius = 20;
                AggroRange = 40;
                break;

            case 2:
                speed = 50;
                AggroSpeed = 0;
                AggroRadius = 10;
                AggroRange = 100;
                break;

            case 3:
                speed = 30;
                // Only this preset has a nonzero AggroSpeed, so spotting the player makes it speed
                // up from 30 to 160 instead of stopping.
                AggroSpeed = 160;
                AggroRadius = 10;
                AggroRange = 70;
                break;

            default:
                break;
        }

        currentSpeed = speed;
    }

    // Update is called once per frame
    void Update()
    {
        if(CarPath.pathCreator != null)
        {
            BehaveCar();
        }

        else
        {
            if(enableCollision == false)
            {
                GetComponent<BoxCollider>().enabled = true;
                enableCollision = true;
            }
        }

        if (setOnFire) { StartCoroutine("Denonate"); }
        // The flame is spawned once and follows the car through PositionSet; setting setOnFire is
        // what leads Update to start Denonate.
        if(target.Health < 300 && !setOnFire)
        {
            var setflame = Instantiate(Resources.Load("resource_effects/particles/particle_flame") as GameObject, transform.position, Quaternion.Euler(0, 0, 0), InstantiateParent);
            setflame.GetComponent<PositionSet>().target = this.gameObject.transform;
            this.flame = setflame;
            setOnFire = true;
        }
    }

    void BehaveCar()
    {
        CarPath.speed = currentSpeed;
        RaycastHit hit;
        // Both tag checks below test this one hit, so a frame reacts to the player or to a citizen
        // or bullet, never both.
        if(Physics.SphereCast(transform.position, AggroRadius, CarSight.right, out hit, AggroRange))
        {
            if (hit.collider.gameObject.CompareTag("Player") )
            {
                currentSpeed = AggroSpeed;
                // Stopping a running cooldown means each new sighting restarts the wait from zero.
                StopCoroutine("AggroCoolDown");
                isAggro = true;

                if(SetBehavior == 1)
                {
                    behaviorFlag = 1;
                    // A zero range makes the next casts miss, so the else branch starts the
                    // cooldown. With flag 1 the cooldown waits 3.5 s and then 6.5 s more,
                    // restoring range 40 and cruise speed after 10 s.
                    AggroRange = 0;
                }

                if(ScreechIt)
                {
                    ObjectPool.PlaySound(CarScreech, .5f);
                    ScreechIt = false;
                }
                
            }

            if(hit.collider.gameObject.CompareTag("citizen") || hit.collider.gameObject.CompareTag("bullet"))
            {
                currentSpeed = 0;
                StopCoroutine("AggroCoolDown");
                behaviorFlag = 2;
                isAggro = true;
            }
        }

        else
        {
            // isAggro makes the cooldown start once, on the first frame nothing is seen, rather
            // than every frame.
            if(isAggro == true)
            {
                isAggro = false;
                StartCoroutine("AggroCoolDown");
            }
        }
       
            
        foreach(RotateObject wheel in wheels)
        {
            // Wheels spin opposite to the speed and stand still when the car stops.
            wheel.rotX = currentSpeed * -1;
        }

        // HonkBuffer allows one pending honk, and HonkAtEm clears it after honking, so a car that
        // stays stopped honks again every 1.2 to 6.5 s. Preset 2 never honks.
        if (HonkBuffer == false && currentSpeed == 0 && SetBehavior != 2)
        {
            StartCoroutine("HonkAtEm");
            HonkBuffer = true;
        }

    }

    /// <summary>
    /// A stop for citizens or bullets (flag 2) waits 0.8 to 2.5 s and any other sighting 3.5 s.
    /// After that, cruise speed returns and the car can screech and honk again.
    /// </summary>
    IEnumerator AggroCoolDown()
    {
        if(behaviorFlag == 2)
        {
            yield return new WaitForSeconds(Random.Range(.8f,2.5f));
            behaviorFlag = 0;
        }

        else
        {
            yield return new WaitForSeconds(3.5f);
        }

        if(SetBehavior == 1 && behaviorFlag == 1)
        {
            yield return new WaitForSeconds(6.5f);
            AggroRange = 40;
            behaviorFlag = 0;
        }
        currentSpeed = speed;
        // Cancels a pending honk and lets the car honk again.
        StopCoroutine("HonkAtEm");
        HonkBuffer = false;
        ScreechIt = true;
        isAggro = false;
        yield return null;
    }

    IEnumerator HonkAtEm()
    {
        yield return new WaitForSeconds(Random.Range(1.2f,6.5f));
        CarHonk.Play();
        HonkBuffer = false;
        yield return null;
    }

    /// <summary>
    /// Five seconds after the fire starts, the flame is destroyed and the Target's death handling
    /// runs.
    /// </summary>
    IEnumerator Denonate()
    {
        yield return new WaitForSeconds(5);
        Destroy(flame);
        target.TargetDeath();
        yield return null;
    }


}
