/*
 * Drives a Target's detection, chase and patrol toward the current Player. Far from the player the
 * body is steered by the NavMeshAgent with a kinematic rigidbody; inside navSwitchRadius it is
 * moved by rigidbody forces instead. Update handles detection and grows or shrinks the shared
 * targetMov.tempRadius between radius and aggroRadius. LateUpdate faces the player, and
 * FixedUpdate pushes forward and hops obstacles. Being hurt suspends nav switching until
 * RefreshNav ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
public class TargetFollowerAI : MonoBehaviour
{
	/// <summary>
	/// Closer than this to the player, NavSwitch hands movement to physics; farther, to the
	/// NavMeshAgent.
	/// </summary>
	public float navSwitchRadius = 80.5f;

	public bool canNavSwitch = true;

	[Header("Target Info")]
	private Target target;

	private TargetInfo targetInf;

	private Rigidbody targetRB;

	private NavMeshAgent targetAgent;

	private Animator targetAnim;

	[Header("Player Info")]
	private Player playerInf;

	private Transform playerTarget;

	[Header("Follower AI Data")]
	public TargetMover targetMov;

	public bool detectedPlayer;

	public bool isHuntingPlayer;

	[Header("Patrol Attributes")]
	public Transform[] waypoints;

	public Transform setPoint;

	private bool isPatrolling;

	private bool patrolRest;

	private int currentPoint;

	public bool disableRBFollow;

	private void Start()
	{
		void TargetParams()
		{
			target = GetComponent<Target>();
			targetInf = target.targetInf;
			targetAnim = target.targetAnim;
			targetRB = target.targetRB;
			targetAgent = target.targetAgent;
			targetAgent.speed = targetMov.navRunSpeed;
			targetAgent.acceleration = targetMov.navAcceleration;
			targetAgent.angularSpeed = targetMov.angularSpeed;
			targetAgent.autoBraking = targetMov.isAutoBraking;
			// tempRadius is the live detection range and starts at the base radius.
			targetMov.tempRadius = targetMov.radius;
			detectedPlayer = false;
		}
		void PlayerParams()
		{
			playerInf = Player.current;
			playerTarget = playerInf.transform;
		}
		TargetParams();
		PlayerParams();
	}

	private void Update()
	{
		void DetectFX()
		{
			if (targetInf.sighted)
			{
				ObjectPool.PlaySound(targetInf.sighted, 0.2f);
			}
			if (targetAnim)
			{
				targetAnim.SetTrigger("Sighted");
			}
			// The agent is disabled and the rigidbody made non-kinematic so the upward speed of 40
			// takes effect as a hop.
			targetAgent.enabled = false;
			targetRB.isKinematic = false;
			targetRB.velocity = new Vector3(targetRB.velocity.x, 40f, targetRB.velocity.z);
		}
		void NavSwitch()
		{
			if (Vector3.Distance(transform.position, playerTarget.position) < navSwitchRadius)
			{
				targetRB.isKinematic = false;
				targetAgent.enabled = false;
			}
			else
			{
				targetRB.isKinematic = true;
				targetAgent.enabled = true;
			}
			// SetDestination is only called on an enabled agent that sits on the nav mesh.
			if (targetAgent.enabled && targetAgent.isOnNavMesh)
			{
				if (detectedPlayer)
				{
					targetAgent.SetDestination(playerTarget.position);
				}
				targetAgent.speed = targetMov.navRunSpeed;
			}
		}
		if (target.Health <= 0)
		{
			return;
		}
		Vector3 toPlayer = playerTarget.position - transform.position;
		toPlayer.y = 0f;
		Vector3 lookDir = toPlayer.normalized;
		if (waypoints.Length != 0)
		{
			PatrolAI();
		}
		if (playerInf.isDead)
		{
			StopAllCoroutines();
			targetAnim.SetTrigger("isCheering");
			transform.rotation = Quaternion.LookRotation(lookDir);
		}
		else
		{
			// Cops detect the player outright once notoriety reaches notorietyToHunt, with no
			// distance check.
			if (targetInf.targetType == Target.TargetType.Cop && NotorietyManager.instance.currentNotoreity >= (int)targetMov.notorietyToHunt && !detectedPlayer)
			{
				DetectFX();
				detectedPlayer = true;
				isHuntingPlayer = true;
			}
			if (targetInf.targetType != Target.TargetType.Cop || NotorietyManager.instance.currentNotoreity >= 0)
			{
				if (Vector3.Distance(transform.position, playerTarget.position) < targetMov.tempRadius)
				{
					if (!detectedPlayer)
					{
						DetectFX();
						detectedPlayer = true;
					}
					else
					{
						if (targetInf.targetType == Target.TargetType.Cop)
						{
							isHuntingPlayer = true;
						}
						targetMov.tempRadius = targetMov.aggroRadius;
					}
					// This runs only on the first frame in range, since later frames set
					// tempRadius to aggroRadius. With radius 10 and aggroRadius 30, the first
					// frame gives 11 and the second frame gives 30.
					if (targetMov.tempRadius < targetMov.aggroRadius)
					{
						targetMov.tempRadius += 1f;
					}
				}
				else if (!isHuntingPlayer)
				{
					// Outside range and not hunting, the range shrinks by 1 per frame. Going from
					// 30 back to 10 takes 20 frames. A hunting cop never loses detection here.
					if (targetMov.tempRadius > targetMov.radius)
					{
						targetMov.tempRadius -= 1f;
					}
					detectedPlayer = false;
					if (targetAnim)
					{
						targetAnim.SetBool("isRunning", false);
					}
				}
				if (canNavSwitch)
				{
					NavSwitch();
				}
			}
		}
	}

	public void PatrolAI()
	{
		// isPatrolling is only set at the end of this method, so movement starts on the call after
		// detection is lost.
		if (targetAgent.enabled && isPatrolling)
		{
			if (currentPoint < waypoints.Length)
			{
				setPoint = waypoints[currentPoint];
			}
			// PatrolCycle can push currentPoint up to waypoints.Length, and it is wrapped to 0
			// here. On that frame setPoint still holds the last waypoint.
			if (currentPoint == waypoints.Length)
			{
				currentPoint = 0;
			}
			if (Vector3.Distance(waypoints[currentPoint].position, transform.position) < 20.5f && !patrolRest)
			{
				// The coroutine is started by name so StopCoroutine("PatrolCycle") can cancel it.
				StartCoroutine("PatrolCycle");
			}
			targetAgent.speed = targetMov.navPatrolSpeed;
			targetAgent.angularSpeed = 9999f;
			if (targetAgent.isOnNavMesh)
			{
				targetAgent.SetDestination(setPoint.position);
			}
		}
		if (detectedPlayer)
		{
			isPatrolling = false;
			StopCoroutine("PatrolCycle");
			patrolRest = false;
		}
		else
		{
			isPatrolling = true;
		}
	}

	private IEnumerator PatrolCycle()
	{
		// patrolRest stops new cycles from starting during the 1.5 s pause at a waypoint.
		patrolRest = true;
		yield return new WaitForSeconds(1.5f);
		if (currentPoint < waypoints.Length)
		{
			currentPoint++;
		}
		patrolRest = false;
	}

	private void LateUpdate()
	{
		if (playerInf.isDead || target.Health <= 0)
		{
			return;
		}
		Vector3 toPlayer = playerTarget.position - transform.position;
		toPlayer.y = 0f;
		Vector3 lookDir = toPlayer.normalized;
		float playerDistance = Vector3.Distance(playerTarget.position, transform.position);
		// A cop detects the player inside tempRadius when the player holds a weapon index above 0
		// and either has it active or is within 7.5 units. Negative notoriety is then lifted to 0.
		if (playerDistance < targetMov.tempRadius && targetInf.targetType == Target.TargetType.Cop && playerInf.playerWep.currentWeapon > 0 && (playerInf.playerWep.isWeaponActive || playerDistance <= 7.5f))
		{
			detectedPlayer = true;
			if (NotorietyManager.instance.currentNotoreity < 0)
			{
				NotorietyManager.instance.currentNotoreity = 0;
			}
		}
		if (detectedPlayer || (targetInf.targetType == Target.TargetType.Cop && playerDistance < 8.5f))
		{
			transform.rotation = Quaternion.LookRotation(lookDir);
			// The model is turned flat toward the player and then offset by ModelAdjust.
			target.TargetModel.transform.rotation = Quaternion.LookRotation(lookDir);
			target.TargetModel.transform.rotation *= Quaternion.Euler(target.ModelAdjust);
		}
	}

	private void FixedUpdate()
	{
		if (playerInf.isDead || target.Health <= 0)
		{
			return;
		}
		if (detectedPlayer)
		{
			RaycastHit hitInfo;
			Vector3 origin = new Vector3(transform.position.x, transform.position.y - 0.8f, transform.position.z);
			// Casts a sphere of radius 3.5 from 0.8 below the pivot, 3 units ahead. Only static
			// objects or NavMeshObstacles count as blockers.
			if (Physics.SphereCast(origin, 3.5f, transform.forward, out hitInfo, 3f) && (hitInfo.collider.gameObject.isStatic || hitInfo.collider.gameObject.GetComponent<NavMeshObstacle>()))
			{
				targetRB.velocity = new Vector3(targetRB.velocity.x, 100f, targetRB.velocity.z);
				targetRB.AddRelativeForce(0f, 0f, 9000f, ForceMode.Impulse);
				// Sidesteps toward whichever side is clear, checking right first; the speed is set
				// along the body's own right axis.
				if (!Physics.SphereCast(origin, 3.5f, transform.right, out hitInfo, 3.5f))
				{
					// Subtracting the dot product cancels the current sideways speed. With
					// sideways speed 10 this adds -80, leaving exactly -70.
					targetRB.velocity += transform.right * (-70f - Vector3.Dot(targetRB.velocity, transform.right));
				}
				else if (!Physics.SphereCast(origin, 3.5f, -transform.right, out hitInfo, 3.5f))
				{
					targetRB.velocity += transform.right * (70f - Vector3.Dot(targetRB.velocity, transform.right));
				}
			}
			if (!disableRBFollow)
			{
				if (!playerInf.EnableHBoard)
				{
					// The forward push is ten times runSpeed, or ten times hoverChaseSpeed while
					// playerInf.EnableHBoard is set.
					targetRB.AddRelativeForce(0f, 0f, targetMov.runSpeed * 10f);
				}
				else
				{
					targetRB.AddRelativeForce(0f, 0f, targetMov.hoverChaseSpeed * 10f);
				}
			}
		}
		if (target.isHurt)
		{
			targetMov.tempRadius = targetMov.aggroRadius;
		}
		if (target.isHurt)
		{
			// Physics takes over and patrol state is cleared. isHurt is reset so each hit is
			// handled once. StopAllCoroutines also cancels a running RefreshNav, so each hit
			// restarts the timer.
			targetAgent.enabled = false;
			targetRB.isKinematic = false;
			canNavSwitch = false;
			StopAllCoroutines();
			patrolRest = false;
			StartCoroutine("RefreshNav");
			target.isHurt = false;
		}
	}

	private IEnumerator RefreshNav()
	{
		// Nav switching returns after 3.5 s, or 4 s if the target is airborne at that point. The
		// extra wait happens only once.
		yield return new WaitForSeconds(3.5f);
		if (!target.IsGrounded)
		{
			yield return new WaitForSeconds(0.5f);
		}
		canNavSwitch = true;
	}
}
