/*
 * Drives a ranged enemy. While its follower AI has detected the player, the torso turns toward the
 * player and a burst coroutine fires pooled projectiles, and inside the mover's stopping radius
 * the enemy strafes sideways. Start gathers the body, animator and navigation references from its
 * Target and TargetFollowerAI components. Losing detection stops every coroutine and clears
 * isShooting, so the next detection begins a fresh burst.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShooterBehavior : MonoBehaviour
{
	[Header ("Target Info")]
	public Transform Torso;

	Target target;
	TargetInfo targetInf;
	UnityEngine.AI.NavMeshAgent targetAgent;
	Rigidbody targetRB;

	[Header ("Player Info")]
	Player playerInf;
	Transform playerTarget;

	[Header ("Target FX")]
	public ParticleSystem muzzleFlash;

	Animator targetAnim;

	[Header ("Audio")]
	public AudioSource aSrc;
	public AudioClip shootSFX;

	[Header ("Projectiles")]
	public GameObject projectile;
	public Transform gunEnd;
	bool isShooting;

	[Header ("Behavior Settings")]
	TargetFollowerAI targetAI;
	public float fireRate = 0.5f;
	public float reloadTime = 3.5f;
	[Range (6, 18)]
	public int maxShots = 10;

	public float strafeVelocity = 50f;
	public float strafeLength = 2.5f;

	TargetMover targetMov;
	bool isStrafing;
	int setShots;
	float strafeCountDown;

	// Use this for initialization
	void Start ()
	{
		TargetParams ();
		PlayerParams ();

		void TargetParams()
		{
			target = GetComponent<Target> ();
			targetInf = target.targetInf;
			targetAnim = target.targetAnim;
			targetRB = target.targetRB;
			targetAgent = target.targetAgent;
			targetAI = GetComponent<TargetFollowerAI> ();
			targetMov = targetAI.targetMov;
		}

		void PlayerParams()
		{
			playerInf = Player.current;
			playerTarget = playerInf.transform;
		}
	}

	void LateUpdate ()
	{

		if(playerInf.isDead || target.Health <= 0)
		{
			StopAllCoroutines ();
			return;
		}

		if(targetAI.detectedPlayer)
		{
			Vector3 LookPosition = Player.current.transform.position - transform.position;
			Quaternion rot = Quaternion.LookRotation (LookPosition);
			// A Slerp factor of 0.9 each frame turns the torso almost fully toward the player.
			Torso.rotation = Quaternion.Slerp (Torso.rotation, rot, .9f);
			
			LookPosition.y = 0;
			
			if(!isShooting)
			{
				// Integer Random.Range excludes the upper bound, so a burst has maxShots to
				// maxShots + 2 shots, for example 10 to 12.
				StartCoroutine ("ShootProj", Random.Range (maxShots, maxShots + 3));
				isShooting = true;
			}
			
			targetAnim.SetBool ("isRunning", true);
		}
		else
		{
			isShooting = false;
			// This also ends a running strafe without clearing isStrafing; ShooterStrafe's random
			// stop, or leaving the stopping radius, clears it.
			StopAllCoroutines ();
			
			if (targetRB.velocity.magnitude > 5 || targetAgent.velocity.magnitude > 5)
			{
				targetAnim.SetBool ("isRunning", true);
			}
			else
			{
				targetAnim.SetBool ("isRunning", false);
			}
		}
	}

	// Update is called once per frame
	void FixedUpdate ()
	{
		if (target.Health <= 0)
		{
			targetAnim.SetBool ("isDead", true);
			return;
		}

		if(targetAI.detectedPlayer)
		{
			if(Vector3.Distance (transform.position, playerTarget.position) > targetMov.stoppingPointRadius)
			{
				isStrafing = false;
			}
			else
			{
				ShooterStrafe ();
			}
		}

		if(target.IsGrounded)
		{
			targetMov.isJumping = false;
		}

	}

	public IEnumerator ShootProj(int shots)
	{
		// There is a random 0.9 to 1.5 second delay before each burst, and isShooting stays true
		// through the reload wait, so bursts do not overlap.
		yield return new WaitForSeconds (Random.Range (0.9f, 1.5f));

		setShots = shots;

		while (setShots > 0) {
			aSrc.PlayOneShot (shootSFX, .5f);
		
			GameObject bullet = ObjectPool.Spawn (projectile.name, gunEnd.position, Quaternion.identity);
			bullet.GetComponent<EnemyProjectile> ().SetLookRotation (gunEnd);
			setShots--;

			yield return new WaitForSeconds (fireRate);
		}

		yield return new WaitForSeconds (reloadTime);
		isShooting = false;
	}

	void ShooterStrafe()
	{
		// Rolls 0 to 499 on each call; a roll of 150 makes a back-jump with the nav agent
		// disabled, a one-in-500 chance per physics step.
		int longStrafe = Random.Range (0, 500);

		if(longStrafe == 150)
		{
			targetAI.canNavSwitch = false;
			targetAgent.enabled = false;
			targetRB.velocity = new Vector3 (targetRB.velocity.x, targetMov.jumpVelocity, targetRB.velocity.z);
			targetRB.AddRelativeForce (0, 0, -(12000), ForceMode.Acceleration);
			targetAI.StopAllCoroutines ();
			targetAI.StartCoroutine ("RefreshNav");
		}

		if(!isStrafing)
		{
			
			if(longStrafe == 50)
			{
				// Multiplying by 1 keeps the direction on a roll of 50, and any other roll flips
				// it, so consecutive strafes usually alternate sides.
				strafeVelocity *= 1;
			}else{
				strafeVelocity = -strafeVelocity;
			}

			StartCoroutine ("StrafeMe", strafeVelocity);
			isStrafing = true;
		}

		if(Random.Range(0, 100) == 50 && isStrafing)
		{
			StopCoroutine ("StrafeMe");
			isStrafing = false;
		}
	}

	IEnumerator StrafeMe(float velocity)
	{
		strafeCountDown = strafeLength;

		while(strafeCountDown > 0)
		{
			yield return new WaitForSeconds (0.01f);
			// Each 0.01 second step adds strafeVelocity as a sideways velocity change, and the
			// countdown takes about 250 steps for a strafeLength of 2.5.
			targetRB.AddRelativeForce (strafeVelocity, 0, 0, ForceMode.VelocityChange);
			strafeCountDown -= 0.01f;
		}
	}
}
