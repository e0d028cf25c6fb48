/*
 * Holds one character's tunable data as a Unity asset, created from the asset menu and filled in
 * through the Inspector: display text, model and offsets, menu art, combat and movement numbers,
 * and audio clips. Other components read these fields. CharacterSound plays the footstep and thud
 * clips from it. The game manager sorts characters into locked and unlocked lists by startLocked,
 * and it keys each character's saved unlock state by CharacterName.
 */
using UnityEngine;

/// <summary>
/// A class that defines each character in Terra Firma to package up their stats,
/// unique special abilities, and sound data.
/// </summary>
[CreateAssetMenu(fileName = "CharacterInfo_Untitled", menuName = "ScriptableObjects/Character", order = 1)]
public class CharacterInfo : ScriptableObject
{
    [Header("Character Display")]
    public string CharacterName = "New Character";       
    [TextArea] public string CharacterDescription = "It's a chang!";

    [Header("Character Visuals")]
    public GameObject PlayerModel;
    public float GroundOffset;                  
    public float HoverOffset;

    [Header("UI Assets")]
    [Tooltip("Assign a number pertaining to the character.")] public int AvatarFlag;
    public Sprite MenuPotrait;             

    [Header("Combat Stats")]
    public int StartingHealth = 99;      
    public int StartingArmor = 15;       
    public int MaxHealth = 99;
    public int MaxArmor = 100;       

    /// <summary>
    /// When true, the game manager puts the character in the locked list and adds it to the
    /// unlocked list only if the saved value under CharacterName is 2. When false, the character is
    /// unlocked from the start.
    /// </summary>
    public bool startLocked;             
    [Header("Player Gravity")]
    public float GravityScale = 1f;              
    [Tooltip("Jump strength when on foot.")] public int ftJumpStrength = 10;
    [Tooltip("Jump strength when on hoverboard.")] public int HovJumpStrength = 10;            
    public int MaxJumps = 1;                     
    public float jumpHold = 48;          

    [Header("Ground Movement")]
    public float RunSpeed = 45.5f;               
    public float RunDrag = 4f;           
    public float RunTurnDrag = 48f;              
    public float sprintStamina = 30;    

    [Header("Hoverboard Movement")]
    public float MaxSpeed = 1f;          
    public int AccelerationRate = 1;             
    public float HoverDrag = 3;                
    public float HoverTurnDrag = 1f; 

    [Header("Hoverboard Drifting")]
    public float TimeBeforeDrift = 0.5f;
    public int DriftTurnDrag = 1;
    public float DriftAccelDamp = 3f;
    public float DriftBoostRate = 1f;            
    public float DriftBoostMax = 1f;

    [Header("Hoverboard Sprint")]
    public float HoverSprintSpeed = 2f; 
    public float SprintRechargeTime = 5f;

    [Header("Audio - General")]
    public AudioClip footstep;           
    public AudioClip thud;               
    public AudioClip cheer;      
    public AudioClip[] jumpSFX;         
    public AudioClip[] hurtSFX;         
    public AudioClip deathSFX;           

    [Header("Audio - Hoverboard")]
    public AudioClip HoverInit;          
    public AudioClip HoverDisable;       
    public AudioClip HoverSprint;        
}
