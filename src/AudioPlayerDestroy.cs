/*
 * Returns a pooled sound object to ObjectPool once its AudioSource stops playing, first setting
 * spatialBlend back to 0 so the next use starts in 2D.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioPlayerDestroy : MonoBehaviour
{

    AudioSource m_aud;
    void Start()
    {
        m_aud = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_aud.isPlaying)
        {
            m_aud.spatialBlend = 0;
            ObjectPool.Remove(this.gameObject);
        }
    }
}
