using UnityEngine;


public class RetainTag : MonoBehaviour {
	private float timer = 0;

	// Update is called once per frame
	void Update () {
		// Set again every frame; bullets and enemies find the player by this tag.
		gameObject.tag = "Player";
	}
}
