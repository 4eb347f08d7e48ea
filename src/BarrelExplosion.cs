/*
 * Spawns the Explosion prefab at this object's position, then destroys this object 0.2 seconds
 * later.
 */
using UnityEngine;

using UnityEngine.UI;

public class BarrelExplosion : MonoBehaviour {
	public GameObject Explosion;
	
	
	public void Explode(){
		Instantiate(Explosion, transform.position, Quaternion.identity);
		Destroy(this.gameObject, 0.2f);
	}
}
