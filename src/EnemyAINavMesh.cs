/*
 * Drives an enemy through three modes picked each frame by distance to the Player-tagged object:
 * patrolling waypoints, chasing with the NavMeshAgent, or standing still and firing. Awake loads
 * the bullet, ragdoll and sound from Resources and picks a random start waypoint, so waypoints
 * must be filled in before Awake runs. When isDead reaches 3, the enemy is swapped for a ragdoll.
 */
using System;
using UnityEngine;

public class EnemyAINavMesh : MonoBehaviour {
	public GameObject player;
	public GameObject[] waypoints;
	public int totalWaypoints;
	public int currentWayPoint;
	public float currentWaypointDistance;
	public float rotationSpeed;
	public float accelerate;
	public bool isFollowing;
	public bool isFiring;
	public float distance;
	public float AttackingDistance;
	public float FiringDistance;
	public GameObject bullet;
	public GameObject muzzleFlash;
	public float totaltime;
	public int totaltimeInt;
	public GameObject bulletPoint;
	public AudioClip fireSound;
	public int isDead;
	public GameObject deadRagdoll;
	public int ragdollInt;
	
	void Awake () {
		player = GameObject.FindGameObjectWithTag("Player");
		bullet = Resources.Load("Bullet", typeof(GameObject)) as GameObject;
		deadRagdoll = Resources.Load("HumanRagdoll", typeof(GameObject)) as GameObject;
		fireSound = Resources.Load("FireSound", typeof(AudioClip)) as AudioClip;
		totalWaypoints = waypoints.Length;
		// The int overload excludes the upper bound, so the start index runs from 0 to
		// totalWaypoints minus 1.
		currentWayPoint = UnityEngine.Random.Range(0, totalWaypoints);
		rotationSpeed = 3;
		accelerate = 1;
		isDead = 0;
		ragdollInt = 1;
	}
	void Start () {
		totaltime = .8f;
		totaltimeInt = 1;
		isFollowing = false;
		isFiring = false;
	}
	void Update () {
		if(isDead < 3){
			distance = Vector3.Distance(this.transform.position, player.transform.position);
			// A distance exactly equal to either threshold matches no branch and keeps the
			// previous frame's flags.
			if(distance > AttackingDistance){
				this.isFollowing = false;
				this.isFiring = false;
			}else if(distance < AttackingDistance && distance > FiringDistance){
				this.isFollowing = true;
				this.isFiring = false;
			}else if(distance < FiringDistance){
				this.isFiring = true;
				this.isFollowing = false;
			}
			if(this.isFollowing){
				this.GetComponent<NavMeshAgent>().Resume();
				transform.LookAt(new Vector3(player.transform.position.x, this.gameObject.transform.position.y,player.transform.position.z));
				this.GetComponent<NavMeshAgent>().SetDestination(player.transform.position);
				this.GetComponent<Animation>().CrossFade("RunForward");
			} else if(this.isFiring){
				transform.LookAt(new Vector3(player.transform.position.x, this.gameObject.transform.position.y,player.transform.position.z));
				this.GetComponent<NavMeshAgent>().Stop();
				this.GetComponent<Animation>().CrossFade("ShootStraight");
				BulletSpawning();
			} else if(this.isFollowing == false && this.isFiring == false){
				currentWaypointDistance = Vector3.Distance(this.transform.position, waypoints[currentWayPoint].transform.position);
				// Within 2 units the next waypoint becomes the target, wrapping to 0 after the
				// last one.
				if(currentWaypointDistance < 2){
					currentWayPoint++;
					if(currentWayPoint >= totalWaypoints){
						currentWayPoint = 0;
					}
				}
				// Patrol moves by Translate in walk, so the agent is stopped to keep it from
				// steering as well.
				GetComponent<NavMeshAgent>().Stop();
				walk();
				this.GetComponent<Animation>().CrossFade("WalkForward");
			}
		}else{
			// ragdollInt limits the ragdoll to one spawn during the 0.1 s before destruction.
			if(ragdollInt == 1){
				ragdollInt = 2;
				Instantiate(deadRagdoll, this.gameObject.transform.position, this.gameObject.transform.rotation);
				Destroy(this.gameObject, .1f);
			}
		}
	}

	/// <summary>
	/// Allows one shot per 0.8 s cycle: the countdown drops each frame, the first frame with
	/// totaltime between 0 and 0.1 fires, totaltimeInt blocks repeats, and below 0 the cycle
	/// resets, so starting from 0.8 the shot comes about 0.7 s in.
	/// </summary>
	void BulletSpawning(){
		totaltime -= Time.deltaTime;
		if(totaltime < .1f && totaltime > 0){
			if(totaltimeInt == 1){
				totaltimeInt = 2;
				Instantiate(bullet, bulletPoint.transform.position, bulletPoint.transform.rotation);
				muzzleFlash.SetActive(true);
				GetComponent<AudioSource>().PlayOneShot(fireSound);
			}
		}else{
			muzzleFlash.SetActive(false);
		}
		if(totaltime < 0){
			totaltime = .8f;
			totaltimeInt = 1;
		}
	}
	void walk(){
		Quaternion rotation = Quaternion.LookRotation(waypoints[currentWayPoint].transform.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeed);

		Vector3 offset = waypoints[currentWayPoint].transform.position - transform.position;
		float dot = Vector3.Dot(offset.normalized, transform.forward);
		// With accelerate 1, speed is 0 when facing away from the waypoint and 2 when facing
		// straight at it.
		float speed = accelerate + dot;
		
		transform.Translate(0, 0, Time.deltaTime * speed);
	}
}
