/*
 * Pushes a spawned bullet forward and removes it after five seconds; hitting a Player-tagged
 * object spawns blood and lowers the GameMaster health bar.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {

	public GameObject Bloodparticle;

	// Use this for initialization
	void Start () {
		GetComponent<Rigidbody>().AddForce(transform.TransformDirection(Vector3.forward * 4000), ForceMode.Acceleration);
		Destroy(gameObject, 5);	
	}

	void OnCollisionEnter(Collision col){
		if(col.gameObject.tag == "Player"){
			Instantiate(Bloodparticle, transform.position, Quaternion.identity);
			Destroy(gameObject, .2f);
			// Each player hit shrinks the shared health bar width by 13.
			GameObject.FindGameObjectWithTag("GameMaster").GetComponent<GameMaster>().totalHealthBarLength -= 13;
			Debug.Log("hitttttttt");
		}

		if(col.gameObject.tag == "Enviroment"){
			Destroy(gameObject);
		}
	}
}
