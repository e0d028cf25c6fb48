/*
 * Makes a target wander in cycles. Each run of the Wander coroutine waits, walks along the model's
 * negative forward axis, pauses and sets a random yaw, then lets Update start the next cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WanderAI : MonoBehaviour
{
    public float moveSpeed = 3f;
    public float rotSpeed = 100f;

    Transform TargetModel;
    Animator TargetAnim;

    bool isWandering;
    bool isWalking;

    float TimeCount;

    void Awake()
    {
        TargetModel = GetComponent<Target>().TargetModel.transform;
        TargetAnim = GetComponent<Animator>();
    }

    void Update ()
    {
        Wandernow();
    }

    void Wandernow()
    {
        // isWandering is set at the start of the coroutine, so a new cycle begins only after the
        // previous one clears it.
        if(!isWandering)
        {
            StartCoroutine("Wander");
        }

        if(isWalking)
        {
            transform.position += -TargetModel.forward * moveSpeed * Time.deltaTime;
            TargetAnim.SetBool("isMoving", true);
        }else{
            TargetAnim.SetBool("isMoving", false);
        }
    }

    IEnumerator Wander()
    {    
        // These keep the model's own Euler angles; only the yaw is randomised.
        Quaternion TargetRot = Quaternion.Euler(TargetModel.eulerAngles.x, TargetModel.eulerAngles.y, TargetModel.eulerAngles.z);
        Vector3 RotRandomizer = new Vector3(TargetModel.eulerAngles.x, UnityEngine.Random.Range(0f, 360f), TargetModel.eulerAngles.z);


        // Integer Random.Range excludes the upper bound, so rotTime is 1 or 2, rotate is always 1,
        // the waits are 1 to 3 seconds and walkTime is 1 to 4 seconds.
        int rotTime = UnityEngine.Random.Range(1, 3);
        int rotateWait = UnityEngine.Random.Range(1, 4);
        int rotate = UnityEngine.Random.Range(1, 2);
        int walkWait = UnityEngine.Random.Range(1, 4);
        int walkTime = UnityEngine.Random.Range(1, 5);


        isWandering = true;

        yield return new WaitForSeconds(walkWait);
        isWalking = true;
        yield return new WaitForSeconds(walkTime);
        isWalking = false;
        yield return new WaitForSeconds(rotateWait);
        if (rotate == 1)
        {
            Quaternion AnimalRot = Quaternion.Euler(RotRandomizer);
            // With TimeCount at 0 this sets the random yaw outright. TimeCount grows by one frame
            // time per cycle and is never reset, so later turns blend further toward the starting
            // rotation.
            TargetModel.rotation = Quaternion.Slerp(AnimalRot, TargetRot, TimeCount);
            TimeCount += Time.deltaTime;
        }

        yield return new WaitForSeconds(1);
        isWandering = false;

        yield return null;
    }
}
