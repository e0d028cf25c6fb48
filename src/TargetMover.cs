using UnityEngine;
using PathCreation;

/// <summary>
/// Data that controls how fast/far an NPC moves when roaming; insantiated as a non-static class in the PathFollower.cs script.
/// </summary>

[System.Serializable]
public class TargetMover
{
    [Header("Aggro Radius")]
    public float radius = 45f;
    public float aggroRadius = 55f;
    public float stoppingPointRadius = 40f;

    [Tooltip("How much notoriety does the player need for this NPC to endlessly chase them?")]
    public NotorietyManager.NotorietySet notorietyToHunt;
    [Header("Movement - RigidBody")]
    public float runSpeed = 35.5f;
    public float hoverChaseSpeed = 65.5f;
    public float angularSpeed;
    [Header("Movement - NavAgent")]
    public float navPatrolSpeed = 35.5f;
    public float navRunSpeed = 45.5f;
    public float hoverChaseNavSpeed = 85.5f;
    public float navAcceleration = 5f;
    public bool isAutoBraking = true;
    [Header("Jumping")]
    public float jumpVelocity = 40f;
    [HideInInspector]
    public bool isJumping = false;

    /// <summary>
    /// Not given a value in this class; it is hidden from the Inspector and left for other scripts
    /// to set.
    /// </summary>
    [HideInInspector]
    public float tempRadius;
}
