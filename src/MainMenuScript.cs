/*
 * Controls the main menu: button handlers set isExit or isOption, and Update turns those flags
 * into panel visibility each frame, with the exit prompt taking priority over options. It also
 * loads level selection, opens external store and policy pages, and stores the sound choice in
 * PlayerPrefs.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	public GameObject MainPanel;
	public GameObject ExitPanel;
	public GameObject soundOffButton;
	public GameObject soundOnButton;
	public bool isExit;
	public bool isOption;
	// Use this for initialization
	void Start () {
		isExit = false;
		isOption = false;
		// A Sound value of 1 shows the on button; any other value, including an unset key read as
		// 0, shows the off button.
		if(PlayerPrefs.GetInt("Sound") == 1){
			soundOffButton.SetActive(false);
			soundOnButton.SetActive(true);
		}else{
			soundOffButton.SetActive(true);
			soundOnButton.SetActive(false);
		}
	 }
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			isExit = true;
		}
		if(isExit){
			MainPanel.SetActive(false);
			ExitPanel.SetActive(true);
		}else if(isOption){
			MainPanel.SetActive(false);
			ExitPanel.SetActive(false);			
		}else if(isExit == false && isOption == false){
			MainPanel.SetActive(true);
			ExitPanel.SetActive(false);
		}
	}
	public void Play(){
		Application.LoadLevel("LevelSelection");
	}

	public void moreGames(){
		Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
	}

	public void Rate(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.shootergame");
	}

	public void PrivacyPolicy(){
		Application.OpenURL("http://www.studio.example/privacy-policy.php");
	}
	
	public void ExitButton(){
		isExit = true;
	}

	public void SoundOff(){
		// Stored as 1 so the next Start shows the same button state.
		PlayerPrefs.SetInt("Sound", 1);
		soundOffButton.SetActive(false);
		soundOnButton.SetActive(true);
	}

	public void SoundOn(){
		PlayerPrefs.SetInt("Sound", 0);
		soundOffButton.SetActive(true);
		soundOnButton.SetActive(false);
	}

	public void ExitYes(){
		Application.Quit();
	}

	public void ExitNo(){
		isExit = false;
	}

	public void OptionButton(){
		isOption = true;
	}

	public void OptionCross(){
		isOption = false;
	}
}
