/*
 * Picks a directional sprite for a billboard from the yaw difference between the main camera and
 * this object, then animates it by cycling that direction's frames over time. SpriteMatrix holds
 * one frame array per facing plus the playback rate, and targetAnimation selects the matrix.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteMatrix
{
    public Sprite[] away;
    public Sprite[] right;
    public Sprite[] towards;
    public Sprite[] left;
    public float animationRate = 1f;
    public int defaultFrame = -1;
}

public class SpriteAlignmentAnimator : MonoBehaviour
{
    public float m_angle;
    public SpriteRenderer target;
    public SpriteMatrix[] animations;
    public int targetAnimation;

    void Start()
    {
        this.Calculate();
    }

    void Update()
    {
        this.Calculate();
    }

    public void Calculate()
    {
        this.m_angle = Camera.main.transform.rotation.eulerAngles.y - transform.rotation.eulerAngles.y;

        // eulerAngles lie in 0 to 360, so the difference lies in -360 to 360; negatives are
        // wrapped, for example -30 becomes 330.
        if (this.m_angle < 0.0f)
        {
            this.m_angle = 360.0f - Mathf.Abs(this.m_angle);
        }
        if (this.m_angle > 360.0f)
        {
            this.m_angle = Mathf.Abs(this.m_angle) - 360.0f;
        }

        // Rounds to the nearest quarter turn: 330 / 90 = 3.67 rounds to 4, which wraps to 0
        // (away), and 44 rounds to 0.
        int index = Mathf.RoundToInt((this.m_angle / 90.0f));
        if (index >= 4)
        {
            index = 0;
        }
        switch (index)
        {
            case 0:
                // The frame index is round(time * rate) modulo the array length, so at rate 1 each
                // frame shows for one second.
                target.sprite = animations[targetAnimation].away[Mathf.RoundToInt(Time.time * animations[targetAnimation].animationRate) % animations[targetAnimation].away.Length];
                break;
            case 1:
                target.sprite = animations[targetAnimation].right[Mathf.RoundToInt(Time.time * animations[targetAnimation].animationRate) % animations[targetAnimation].right.Length];
                break;
            case 2:
                target.sprite = animations[targetAnimation].towards[Mathf.RoundToInt(Time.time * animations[targetAnimation].animationRate) % animations[targetAnimation].towards.Length];
                break;
            case 3:
                target.sprite = animations[targetAnimation].left[Mathf.RoundToInt(Time.time * animations[targetAnimation].animationRate) % animations[targetAnimation].left.Length];
                break;
        }
        
    }
}
