using UnityEngine;

public class GameMaster : MonoBehaviour {
	// The player's health, and the health bar's width in pixels; set in the scene.
	public int totalHealthBarLength;
}
