/*
 * Runs the in-level UI: each frame it copies the GameMaster health value into the health bar
 * sprite width and picks which panels show, freezing time with timeScale 0 when paused, failed or
 * completed. The button methods only set flags or load scenes, and Update applies them; scene
 * loads set timeScale back to 1 first, since it carries over between scenes and would otherwise
 * stay 0.
 */
using UnityEngine;

public class FunctionScript : MonoBehaviour {

	public bool isPause;
	public GameObject gamePanel;
	public GameObject pausePanel;
	public GameObject completePanel;
	public GameObject failPanel;
	public bool isGameOver;
	public bool isLevelCompleted;
	public int totalTime;
	public int healthPower;
	public GameObject healthBar;
	public GameObject controls;
	public GameObject next;
	public GameMaster gameMaster;
	// Use this for initialization
	void Start () {
		isPause = false;
	}
	
	// Update is called once per frame
	void Update () {
		healthPower = gameMaster.totalHealthBarLength;
		healthBar.GetComponent<UISprite>().width = healthPower;
		if(Input.GetKeyDown(KeyCode.Escape)){
			isPause = true;
		}
		// Priority is game over, then level complete, then pause, so an Escape press cannot hide a
		// fail or complete panel.
		if(isPause == false && isGameOver == false && isLevelCompleted == false){
			Time.timeScale = 1;
			pausePanel.SetActive(false);
			gamePanel.SetActive(true);
			controls.SetActive(true);
		}else if(isGameOver){
			Time.timeScale = 0;
			gamePanel.SetActive(false);
			failPanel.SetActive(true);	
			controls.SetActive(false);	
		}else if(isLevelCompleted){
			Time.timeScale = 0;
			// Completing build index n from 1 to 5 stores PlayerPrefs key Ln as 1; for example,
			// level 3 sets L3.
			if(Application.loadedLevel == 1){
				PlayerPrefs.SetInt("L1", 1);
			}else if(Application.loadedLevel == 2){
				PlayerPrefs.SetInt("L2", 1);
			}else if(Application.loadedLevel == 3){
				PlayerPrefs.SetInt("L3", 1);
			}else if(Application.loadedLevel == 4){
				PlayerPrefs.SetInt("L4", 1);
			}else if(Application.loadedLevel == 5){
				PlayerPrefs.SetInt("L5", 1);
			}
			gamePanel.SetActive(false);
			completePanel.SetActive(true);
			controls.SetActive(false);
		}else if(isPause){
			Time.timeScale = 0;			
			pausePanel.SetActive(true);
			gamePanel.SetActive(false);
			controls.SetActive(false);
		}
		// The next button shows only for build indices 1 to 5.
		if(Application.loadedLevel == 1 || Application.loadedLevel == 2 || Application.loadedLevel == 3 || Application.loadedLevel == 4 || Application.loadedLevel == 5){
			next.SetActive(true);
		}else{
			next.SetActive(false);
		}
	}
	public void Pause(){
		isPause = true;
	}
	public void Resume(){
		isPause = false;
	}
	public void Restart(){
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}
	public void Menu(){
		Time.timeScale = 1;
		Application.LoadLevel("MainMenu");
	}
	public void Next(){
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel + 1);
	}
	public void Yes(){
		Application.Quit();
	}
	public void No(){
	}
}
