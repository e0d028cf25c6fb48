/*
 * Asset holding one stage's name, description, images and rules, created from the
 * ScriptableObjects/Stage menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StageInfo_Untitled", menuName = "ScriptableObjects/Stage", order = 1)]
public class StageInfo : ScriptableObject
{
    [Header("Stage Information")]
    public string StageName = "Untitled Stage";
    [TextArea]
    public string StageDescription;
    public bool DisplayLogo = true;
    public bool isLocked;

    [Header("UI Visuals")]
    public Sprite StageLogo;
    public Sprite StageIcon;

    [Header("Gameplay Information")]
    [Tooltip("Determines how long of a fall before resetting the stage.")]
    public int FallReset = -10;
    [Tooltip("Sets the amount of Karma needed to complete the stage.")]
    public float KarmaNeeded = 100;

    /// <summary>
    /// When set, stageTime is the countdown length in seconds; otherwise the timer counts up.
    /// </summary>
    public bool isCountDown;
    [Header("Time Limit")]
    public float stageTime = 5;
}
