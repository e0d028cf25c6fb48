/*
 * Returns its object to ObjectPool after time seconds. OnEnable restarts the countdown, so each
 * reuse from the pool gets the full time.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimedDestruction : MonoBehaviour
{

    public float time;

    float m_time;

    void OnEnable()
    {
        m_time = time;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_time > 0)
        {
            m_time -= Time.deltaTime;
        }

        else
        {
            ObjectPool.Remove(this.gameObject);
        }
    }
}
