/*
 * Carries this object along a Rail node by node. transition goes from 0 to 1 across a segment,
 * advancing by deltaTime / 2.5 × accel, while accel ramps by accelRate per frame up to speed; at
 * accel 2 a segment takes 1.25 s, at 15.5 about 0.16 s. Reaching the last node re-enables Player,
 * applies endBoost and drops the rail.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
    public float speed = 15.5f;
    public Rail rail;
    int currentSeg;
    float transition;
    public float accelRate = 0.8f;
    float accel = 2;
    public float endBoost = 2000;
    bool isCompleted;
    void Update()
    {
        if (!rail is true) { return; }
        // After a finish, the next Update with a rail set resets accel to 2 before moving again.
        if (!isCompleted) { Play(); } else { isCompleted = false; accel = 2; }
    }
    void Play()
    {
        if (accel < speed) { accel += accelRate; }
        transition += (Time.deltaTime * 1 / 2.5f)*accel;
        if (transition > 1f)
        {
            transition = 0;
            currentSeg++;
        }
        else if (transition < 0)
        {
            transition = 1;
            currentSeg--;
        }
        if (currentSeg == rail.nodes.Length - 1 || currentSeg == rail.nodes.Length + 1)
        {
            Player playerInf = GetComponent<Player>();
            playerInf.enabled = true;
            playerInf.SpeedBoost(endBoost); 
            isCompleted = true;
            currentSeg = 0;
            rail = null;
        }

        if (rail != null)
        {
            transform.position = rail.LinearPosition(currentSeg, transition);
            transform.rotation = rail.Orientation(currentSeg, transition);
        }
    }
}
