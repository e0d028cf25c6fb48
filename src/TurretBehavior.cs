/*
 * Runs a turret that wakes, aims and fires at the player inside Radius, and powers down after the
 * player leaves. Entering range enlarges Radius by 100 so the lock holds farther out, cancels a
 * pending shutdown, and starts ShootEm, which charges for chargeTime and then calls ShootProj
 * every timeBetweenShots. Leaving range calls ResetTurret, which cancels firing, restores the idle
 * spin and starts a timeBeforeDisable countdown.
 */
using UnityEngine;
using System.Collections;

public class TurretBehavior : MonoBehaviour
{
	[Header ("Target Info")]
	Target target;
	TargetInfo targetInf;
	RotateObject rotObj;

	[Header ("Turret Info")]
	public Transform turretBarrel;
	public Transform gunEnd;
	public GameObject projectile;
	public GameObject lockonReticle;
	public Animator turretAnim;
	public float Radius;
	float orgRadius;
	public float timeBetweenShots;
	public int maxProjectiles;
	public float chargeTime;
	public bool isShooting;
	public bool isLockedOn;
	public bool isDisabled;
	bool isDisabling;
	public float timeBeforeDisable = 5f;
	public ParticleSystem muzzleFlash;

	[Header ("Behaviors")]
	public bool facePlayer = true;
	public bool clampRotY;


	[Header ("Audio")]
	public AudioSource aSrc;
	public AudioClip shootSFX;
	public AudioClip searchSFX;


	[Header ("Player Info")]
	Player playerInf;
	Transform playerTarget;


	// Use this for initialization
	void Start ()
	{
		playerInf = Player.current;
		playerTarget = playerInf.transform;

		target = GetComponent<Target> ();
		targetInf = target.targetInf;
		rotObj = target.targetSpin;
		orgRadius = Radius;
		aSrc.Stop ();
		// A zero wait disables the turret right away, so it starts in its disabled state.
		StartCoroutine ("DisableTurret", 0);
	}

	// Update is called once per frame
	void Update ()
	{
		if(playerInf.isDead)
		{
			StopAllCoroutines ();
			ResetTurret ();
			return;
		}

		if (Vector3.Distance (transform.position, playerTarget.position) < Radius)
		{
			Target.TargetType targetType = targetInf.targetType;

			// Cop turrets stay inactive while notoriety is below zero.
			if(targetType == Target.TargetType.Cop && NotorietyManager.instance.currentNotoreity < 0)
			{
				return;
			}

			if(turretAnim.GetBool ("isDisabled"))
			{
				turretAnim.SetTrigger ("enableTurret");
				turretAnim.SetBool ("isDisabled", false);
			}

			isDisabled = false;
			isDisabling = false;
			StopCoroutine ("DisableTurret");

			if(facePlayer)
			{
				Vector3 dir = playerTarget.position - turretBarrel.position;

				if(clampRotY)
				{
					dir.y = 0;
				}

				turretBarrel.rotation = Quaternion.LookRotation (dir.normalized);
				turretBarrel.rotation = turretBarrel.rotation * Quaternion.Euler (0, 90, 0);
			}
			rotObj.enabled = false;

			if (!isLockedOn)
			{
				// For example, a Radius of 30 becomes 130 once locked, and ResetTurret restores
				// the value saved in Start.
				Radius += 100;
				isLockedOn = true;
			}

			if (!isShooting)
			{
				// isShooting stays true while firing repeats, so ShootEm restarts only after
				// ResetTurret clears the flag.
				StopCoroutine ("ShootEm");
				StartCoroutine ("ShootEm", chargeTime);
				isShooting = true;
				return;
			}
		}
		else
		{
			ResetTurret ();
		}
	}

	void ResetTurret()
	{
		Radius = orgRadius;
		isLockedOn = false;
		isShooting = false;
		rotObj.enabled = true;
		CancelInvoke ("ShootProj");

		// The search loop plays only on calls after the shutdown countdown has begun, because
		// isDisabling is set below on the first call.
		if(!aSrc.isPlaying && isDisabling)
		{
			aSrc.Play ();
		}

		if(!isDisabling)
		{
			StartCoroutine ("DisableTurret", timeBeforeDisable);
			isDisabling = true;
		}
	}

	IEnumerator DisableTurret(float time)
	{
		// The looping search clip set here is cleared when the countdown ends.
		aSrc.clip = searchSFX;
		aSrc.loop = true;

		yield return new WaitForSeconds (time);

		turretAnim.SetBool ("isDisabled", true);
		isDisabled = true;
		aSrc.clip = null;
	}

	IEnumerator ShootEm(float time)
	{
		turretAnim.SetBool ("isCharging", true);
		

		ObjectPool.PlaySound (targetInf.sighted, 0.5f);

		yield return new WaitForSeconds (time);
		turretAnim.SetBool ("isCharging", false);
		InvokeRepeating ("ShootProj", 0, timeBetweenShots);
	}

	void ShootProj()
	{
		aSrc.PlayOneShot (shootSFX, .5f);
		muzzleFlash.Play ();
		turretAnim.SetTrigger ("shoot");
		GameObject projShot = ObjectPool.Spawn (projectile.name, gunEnd.position, Quaternion.identity);

		if(!facePlayer)
		{
			// Projectiles are aimed along gunEnd only when the turret does not face the player.
			projShot.GetComponent<EnemyProjectile> ().SetLookRotation (gunEnd);
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere (transform.position, Radius);
	}

}
