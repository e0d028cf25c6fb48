using UnityEngine;
using PathCreation;
using UnityEngine.Events;
using UnityEngine.AI;

/// <summary>
/// Parent class for all targets in the game; data is carried in from the Target Info asset/scriptabkle object whenever instantiated.
/// </summary>
public class Target : MonoBehaviour
{
    
    public static float globalGravity = -23.81f;
    /// <summary>
    /// What kinda target is this?
    /// </summary>
    public enum TargetType
    {
        Destructible, Cop, Citizen, Creep
    };

    [Header("Target Information")]
    public TargetInfo targetInf;
    public Collider targetCollider;
    public Rigidbody targetRB;
    public NavMeshAgent targetAgent;
    private PathFollower pathFollower;

    [Header("Player Refrences")]
    private Player playerInf;
    private Transform playerTarget;
    private Weapon playerWep;
    private CharacterUI charUI;

    [Header("Gravity/Physics")]
    public bool IsGrounded;

    [Header("Target Effects")]
    /// <summary>
    /// This is the Target's model object, which is capable of moving independently from the parent component of the NPC.
    /// </summary>
    public GameObject TargetModel;
    /// <summary>
    /// If not null is present, the corresponding NPC will have the animations for it found upon instantiation.
    /// </summary>
    public  Animator targetAnim;
    /// <summary>
    /// Keeps the NPC billbroading towards the player when aggroed and idling in the game world.
    /// </summary>
    public Billboard targetBill_B;
    public RotateObject targetSpin;
    /// <summary>
    /// For non-billboard NPCs (rotate objects), after aiming towards the player when looking at a new point, this Vector3 is used to adjust the rotation so it's facing away from the player instead of toward the player.
    /// </summary>
    public Vector3 ModelAdjust;
    private ObjectShake targetShake;
    private ParticleSystem blood;
    [Header("Audio")]
    private AudioSource aSrc;
    private float nextSound = 0;
    private bool canSound;

    [Header("Combat Information - Modify for Debugging")]
    /// <summary>
    /// Self explanatory, duh.
    /// </summary>
    public int Health;
    public int Damage;
    public float hurtExperience;
    public float deathExperience;
    public bool isHurt;

    //character progression points
    public float Karma;

    [Header("Death Event")]
    public UnityEvent eventOnDeath;
    [HideInInspector]
    public bool deathInit = true;
    /// <summary>
    /// Runs before Start, so components added here exist before any other script's Start reads
    /// them; stats are copied from targetInf later, in Start.
    /// </summary>
    private void Awake()
    {
        //All of this is just instantiating the information from the target info into the game world.
        pathFollower = GetComponent<PathFollower>();
        if (targetInf.applyNavMeshObstacle)
        {
            gameObject.AddComponent<NavMeshObstacle>();
        }

        // Each target gets its own AudioSource so hurt sounds play from its position; spatialBlend
        // 0.4 keeps them partly 2D and still audible far away.
        aSrc = gameObject.AddComponent<AudioSource>();
        aSrc.spatialBlend = 0.4f;
        aSrc.minDistance = 55f;
        aSrc.maxDistance = 600f;
        

        if (!targetCollider)
        {
            targetCollider = GetComponent<Collider>();
        }

        // The shake component is only added when shakeIntensity is above zero, so every later use
        // of targetShake must check it for null.
        if (targetInf.shakeIntensity > 0)
        {
            targetShake = gameObject.AddComponent<ObjectShake>();
            targetShake.shake_decay = 0.008f;
            targetShake.shake_intensity = targetInf.shakeIntensity;
        }

        // When bloodSprite is unset no particle system is added, and HurtFX and TargetDeath skip
        // blood for the same condition.
        if (targetInf.bloodSprite)
        {
            BloodParticleInit();
        }
    }

    private void Start()
    {
        playerInf = Player.current;
        playerTarget = playerInf.transform;
        charUI = CharacterUI.current;
        playerWep = playerInf.playerWep;

        // Health and rewards are copied per instance, so changing them here never alters the
        // shared TargetInfo asset.
        Health = targetInf.Health;
        hurtExperience = targetInf.onHurtExperience;
        deathExperience = targetInf.onDeathExperience;
        Karma = targetInf.Karma;
        Damage = targetInf.damage;
        
    }

    private void BloodParticleInit()
    {
        // Unity adds a ParticleSystemRenderer together with the ParticleSystem, which is why
        // GetComponent for the renderer below finds one.
        blood = gameObject.AddComponent<ParticleSystem>();
        // Stopped straight away so the freshly added system does not emit until the target is
        // hurt.
        blood.Stop();
        var pmain = blood.main;
        var pshape = blood.shape;
        pshape.shapeType = ParticleSystemShapeType.Sphere;

        pmain.playOnAwake = false;
        pmain.loop = false;
        pmain.duration = targetInf.bloodDuration;
        pmain.startSpeed = new ParticleSystem.MinMaxCurve(targetInf.bloodStartSpeed);
        pmain.gravityModifier = new ParticleSystem.MinMaxCurve(targetInf.bloodGravity);
        pmain.simulationSpeed = targetInf.bloodSimulationSpeed;
        pmain.startSize = new ParticleSystem.MinMaxCurve(targetInf.bloodSpriteSize);
        pshape.scale = new Vector3(targetInf.bloodRadiusScale, targetInf.bloodRadiusScale, targetInf.bloodRadiusScale);

        var emission = blood.emission;
        emission.rateOverTime = targetInf.bloodEmissionRate;

        var rot = blood.rotationOverLifetime;
        rot.enabled = true;
        rot.x = 55;
        rot.y = 55;
        rot.z = 55;

        var size = blood.sizeOverLifetime;
        size.enabled = true;
        size.separateAxes = true;

        // World space keeps emitted blood where it was spilled while the target moves or sinks.
        pmain.simulationSpace = ParticleSystemSimulationSpace.World;
        


        GetComponent<ParticleSystemRenderer>().material = targetInf.bloodSprite;
    }
    
    /// <summary>
    /// The sound gate allows one hurt sound per 0.1 seconds; HurtFX pushes nextSound forward each
    /// time it plays.
    /// </summary>
    private void Update()
    {
        //Anti-annoying effect that prevents multiple sounds from playing at once.

        if(Time.time > nextSound)
        {
            canSound = true;
        }
        else
        {
            canSound = false;
        }



        // TargetDeath runs every frame while Health is zero or less, since sinking moves the
        // target a little each frame; deathInit keeps the one-time rewards from repeating.
        if (Health <= 0)
        {
            TargetDeath();
        }

        // Falling below the reset height counts as death, and TargetDeath picks it up on the next
        // frame.
        if(transform.position.y <= GameManager.instance.FallResetDistance)
        {
            Health = 0;
        }


        if (targetInf.isHazard)
        {
            TargetHazard();
        }
    }

    private void FixedUpdate()
    {
        if (targetInf.hasGravity && targetRB)
        {
            Gravity();
        }
    }
    
    /// <summary>
    /// Custom gravity with globalGravity times GravityScale; with the defaults -23.81 * 15 gives
    /// about -357 units/s² of acceleration while airborne.
    /// </summary>
    private void Gravity()
    {
        Vector3 gravity = globalGravity * targetInf.GravityScale * Vector3.up;

        if (!IsGrounded)
        {
            // A world force, so it pulls down whatever the body's rotation.
            targetRB.AddForce(gravity, ForceMode.Acceleration);
        }


        // The cast reaches half the collider height plus 0.05, so it only reports ground just
        // below the collider's base.
        float height = targetCollider.bounds.extents.y;
        //Declares a collider approximately fitting size of the Target and checks if they are on the ground.
        IsGrounded = Physics.SphereCast(transform.position, 0.2f, Vector3.down, out RaycastHit hit, height + 0.05f);
    }

    private void OnTriggerStay(Collider collision)
    {
        //Normalizes the spinning object's motion for when NPCs enter its collider.
        if (targetSpin && new Vector3(targetSpin.rotX, targetSpin.rotY, targetSpin.rotZ) != Vector3.zero)
        {
            SpinSlowDown();
        }
    }

    /// <summary>
    /// Each physics step while a collider overlaps, every nonzero spin axis moves one unit toward
    /// zero; fractional speeds can overshoot and flip sign.
    /// </summary>
    private void SpinSlowDown()
    {
        if (Mathf.Abs(targetSpin.rotX) > 0)
        {
            targetSpin.rotX += Mathf.Sign(-targetSpin.rotX);
        }

        if (Mathf.Abs(targetSpin.rotY) > 0)
        {
            targetSpin.rotY += Mathf.Sign(-targetSpin.rotY);
        }

        if (Mathf.Abs(targetSpin.rotZ) > 0)
        {
            targetSpin.rotZ += Mathf.Sign(-targetSpin.rotZ);
        }
    }

    /// <summary>
    /// Hazards damage the player every frame while within 7.5 units, with no cooldown here.
    /// </summary>
    private void TargetHazard()
    {
        if (Vector3.Distance(playerTarget.position, transform.position) <= 7.5f)
        {
            DmgPlayer();
        }
    }

    /// <summary>
    /// Script Event: Damages player set amount.
    /// </summary>
    public void DmgPlayer()
    {
        playerInf.RecieveDamage(targetInf.damage, targetInf.knockbackFlag, targetInf.piercesArmor);
    }


    /// <summary>
    /// Script Event: Recieve Damage - Healh is deducted depending on the signed integer that is fed into the damage parameter.
    /// </summary>
    /// <param name="dmg"></param>
    /// <param name="isPlayerDamage"></param>
    public void RecieveDamage(int dmg, bool isPlayerDamage)
    {
        if (isPlayerDamage)
        {
            if (!GameManager.instance.gameSessionStarted && !playerInf.isDead)
            {
                charUI.GameStartEffect();
            }
            playerInf.GainKarma(targetInf.Karma);
            playerWep.GainExp(hurtExperience);

            if (targetInf.FacePlayerOnHurt)
            {
                Vector3 lookPos = playerTarget.position;
                lookPos.y = TargetModel.transform.position.y;
                TargetModel.transform.LookAt(lookPos);
                // ModelAdjust is applied after LookAt so that rotate-object models can be turned
                // away from the player.
                TargetModel.transform.rotation *= Quaternion.Euler(ModelAdjust);
            }

            charUI.TargetNameDisplay(targetInf.TargetName);

            NotorietyManager n = NotorietyManager.instance;

            switch (targetInf.targetType)
            {
                case TargetType.Citizen:
                    n.RecieveInfluence(0.2f);
                    break;
                case TargetType.Cop:
                    // Hitting a cop first lifts negative notoriety to zero, so the influence
                    // always starts from at least zero.
                    if (n.currentNotoreity < 0)
                    {
                        n.currentNotoreity = 0;
                    }
                    n.RecieveInfluence(0.4f);
                    break;
                case TargetType.Destructible:
                    n.RecieveInfluence(0.3f);
                    break;
                case TargetType.Creep:
                    n.RecieveInfluence(0.1f);
                    break;
            }

        }

        // The hurt effects play even when the target is already dead.
        HurtFX(dmg);
        isHurt = true;


        if (Health > 0)
        {
            Health -= dmg;
        }
    }

    /// <summary>
    /// The shake scale is shakeIntensity * dmg * 0.099; for example, 0.05 * 20 * 0.099 gives about
    /// 0.099.
    /// </summary>
    private void HurtFX(float dmgIntensity)
    {
        if (targetAnim)
        {
            targetAnim.SetTrigger("isHurt");
        }

        if (targetInf.bloodSprite)
        {
            GetComponent<ParticleSystem>().Play();
        }

        if (targetShake)
        {
            //dmgIntensity is percentage deducted from total HP
            float scale = targetInf.shakeIntensity * dmgIntensity * 0.099f;
            targetShake.Shake(0, scale);
        }

        if (targetInf.HurtSound.Length != 0 && canSound == true)
        {
            nextSound = Time.time + 0.1f;
            aSrc.PlayOneShot(targetInf.HurtSound[Random.Range(0, targetInf.HurtSound.Length)], 0.18f);
        }
    }

    public void RecieveForce(float force)
    {
        if (targetInf.recievesForce && targetRB)
        {
            // The flattened direction points from the player toward the target, so with a positive
            // force the target is pushed away from the player along the ground.
            Vector3 forceDir = transform.position - playerTarget.position;
            forceDir.y = 0f;
            targetRB.isKinematic = false;
            targetRB.AddForce(forceDir.normalized * force, ForceMode.Impulse);
            
            if (pathFollower)
            {
                // Clearing the path stops path following so that it does not fight the impulse.
                pathFollower.pathCreator = null;
            }
        }
    }

    /// <summary>
    /// Script Event: Recieves upwards force - overrides pathfollowign.
    /// </summary>
    /// <param name="force"></param>
    public void RecieveUpwardsForce(float force)
    {
        if (targetInf.recievesForce && targetRB)
        {

            if (targetAgent)
            {
                targetAgent.enabled = false;
            }

            if (targetSpin)
            {
                if (targetBill_B)
                {
                    targetBill_B.enabled = false;
                    targetSpin.rotZ = Random.Range(-60, 60);
                }
                else
                {
                    targetSpin.rotX = Random.Range(-33, 63);
                    targetSpin.rotY = Random.Range(-33, 63);
                    targetSpin.rotZ = Random.Range(-33, 63);
                }
            }

            // The upward velocity is 1.5 times the force and replaces only the vertical part of
            // the current velocity.
            if (targetInf.hasGravity)
            {
                targetRB.velocity = new Vector3(targetRB.velocity.x, force * 1.5f, targetRB.velocity.z);
            }
        }
    }

    /// <summary>
    /// The blocks under deathInit run only once; deathInit becomes false after the first call,
    /// while sinking and shaking carry on each frame until the object is destroyed.
    /// </summary>
    public void TargetDeath()
    {
        if (targetInf.SinkOnDeath)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y - Random.Range(15.5f, 35.5f) * Time.deltaTime, transform.position.z);
            if (targetInf.bloodSprite)
            {
                blood.Play();
            }

            if (targetShake)
            {
                float scale = targetInf.deathIntensity;
                targetShake.Shake(0, scale);
            }

            if (deathInit)//Inits spawn for THIS object, not all.
            {
                // The dust clouds are spawned at y = 0, not at the target's height.
                Vector3 spawnPos = new Vector3(transform.position.x, 0f, transform.position.z);
                ObjectPool.Spawn("particle_destructibleClouds", spawnPos, Quaternion.Euler(90f, 0, 0));
            }
        }

        if (targetInf.DeathExplosion && deathInit)//Inits spawn for THIS object, not all.
        {
            ParticleSystemRenderer explosionRenderer = ObjectPool.Spawn(targetInf.DeathExplosion.name, transform.position, Quaternion.identity).GetComponent<ParticleSystemRenderer>();
            if (targetInf.deathMaterial)
            {
                explosionRenderer.material = targetInf.deathMaterial;
            }
            else
            {
                // Without deathMaterial, the explosion copies this object's renderer material, so
                // the object must have a Renderer.
                explosionRenderer.material = gameObject.GetComponent<Renderer>().material;
            }
        }

        if (deathInit)
        {
            eventOnDeath.Invoke();

            ScoreManager.current.FormChain();

            NotorietyManager n = NotorietyManager.instance;

            switch (targetInf.targetType)
            {
                case TargetType.Citizen:
                    ScoreManager.current.citizensKilled += 1;
                    n.RecieveInfluence(2f);
                    break;
                case TargetType.Cop:
                    ScoreManager.current.copsKilled += 1;
                    n.RecieveInfluence(5f);
                    n.TalleyAlter();
                    break;
                case TargetType.Destructible:
                    ScoreManager.current.destructiblesKilled += 1;
                    n.RecieveInfluence(3f);
                    break;
                case TargetType.Creep:
                    ScoreManager.current.creepsKilled += 1;
                    n.RecieveInfluence(1f);
                    break;
            }

            if (targetAgent)
            {
                targetAgent.enabled = false;
            }

            if (targetInf.disableColliderOnDeath)
            {
                if (targetCollider)
                {
                    targetCollider.enabled = false;
                }
                else
                {
                    GetComponentInParent<Collider>().enabled = false;
                }
            }

            if (targetInf.DeathSound)
            {
                GameObject sound = Instantiate(Resources.Load<GameObject>("resource_audio/AudioObj"), transform.position, Quaternion.identity);
                sound.GetComponent<AudioSource>().PlayOneShot(targetInf.DeathSound, 0.45f);
                Destroy(sound, 3.5f);
            }

            // The death karma bonus (Karma + 5) is only given while the player is below maxKarma.
            if (playerInf.currentKarma < playerInf.maxKarma)
            {
                playerInf.GainKarma(Karma + 5f);
            }

            playerWep.GainExp(deathExperience);
            // DestroyDelay gives death effects and sinking time to run before removal.
            Destroy(gameObject, targetInf.DestroyDelay);
        }

        deathInit = false;
    }

    public void RemoveObj()
    {
        Destroy(gameObject);
    }
}
