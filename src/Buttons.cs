/*
 * Handles NGUI buttons, each identified by its GameObject name. On the menu scene, Start shows a
 * level's saved score on its button, locks a level whose previous level has no score, and fills
 * the shared total-score label. OnPress acts on release and switches on the name to drive the
 * lift, change scenes, pause, reset the forklift, toggle sound or swap the camera.
 */
using UnityEngine;

public class Buttons : MonoBehaviour {
	UILabel label;

	public static bool liftUp;
	protected static UILabel scorelbl = null;
	void Start () {
		if(Application.loadedLevelName=="menu"){
		label = transform.Find("Label").GetComponent<UILabel>();
		// Scores are stored in PlayerPrefs under the button's name, such as "Level3".
		int pref = PlayerPrefs.GetInt(name);
		if(pref > 0){
			label.transform.rotation = Quaternion.Euler(Vector3.zero);
			label.fontSize = 4;
			label.text = ""+pref;
			label.transform.localScale = new Vector3(10,10,0);
			}
		else
			{
			// The number comes after "Level", so "Level3" gives 3. Level1 is never locked because
			// num must be above 1.
			int num =  System.Convert.ToInt32(name.Substring("Level".Length));
			if (num>1&&PlayerPrefs.GetInt("Level"+(num-1))<=0)
				{
				gameObject.GetComponentInChildren<UISprite>().alpha = 0.5f;
				Destroy(gameObject.GetComponent<UIButton>());
				Destroy(gameObject.GetComponent<Buttons>());
				}
            }
		// The label is static, so the total is summed once and shared by all buttons. Unity's null
		// check treats a destroyed label as missing, so it is looked up again after the scene
		// reloads.
		if (!scorelbl) {
			scorelbl = GameObject.Find ("ScoreLabel").GetComponent<UILabel> ();
			if (scorelbl) {
				int scorenum = 0;
				for (int i=1; i<=20; i++) {

						scorenum += PlayerPrefs.GetInt ("Level" + i);
				}
				scorelbl.text = "TOTAL SCORE: "+scorenum;
				}
		}
			}
	}
	public void OnPress(bool isDown)
	{
		// Every action fires on release, not on press.
		if(isDown)return;
		if(name == "Up"){
		TriggerControl.THIS.LiftUp();
		}
		if(name == "Down"){	   
		TriggerControl.THIS.LiftDown();
		}
		if(name == "Menu"){
		Application.LoadLevel("menu");
		}
		if(name == "Again"){
		Global.ShowInterstitial();
		MenuStuff.isLoading = true;
		Application.LoadLevel(Application.loadedLevel);
		
		
		}
		if (name=="Pause")
		{
		// Pause works only in the Play or Pause state. It swaps the time scale between 0 and 1 and
		// keeps gameStatus in step.
		if (MainScript.THIS.gameStatus==Statuses.Play||MainScript.THIS.gameStatus==Statuses.Pause)
		{
				if (Time.timeScale > 0)
				{ 
					Time.timeScale = 0;
					MainScript.THIS.gameStatus = Statuses.Pause;
				}			
				else if (Time.timeScale <= 0)
				{
					Time.timeScale = 1;
					MainScript.THIS.gameStatus = Statuses.Play;
				}							 		
		}
		}
		if(name == "Reset"&&MainScript.THIS.gameStatus==Statuses.Play)
			{
			// The forklift is moved back to the transform stored on its prefab resource, and the
			// fork and arm are reset to their low positions.
			GameObject.Find("Forklift").transform.position = (Resources.Load("Forklift") as GameObject).transform.position;
			GameObject.Find("Forklift").transform.rotation = (Resources.Load("Forklift") as GameObject).transform.rotation;
			TriggerControl.THIS.Fork.transform.localPosition =TriggerControl.THIS.LowPosition; 
			TriggerControl.THIS.Arm.transform.localPosition = TriggerControl.THIS.ArmLowPosition;
			TriggerControl.THIS.CurrentForkPosition = 0;
			}
			if(name == "Next")
			{
			Global.ShowInterstitial();
			MenuStuff.isLoading = true;                           
				// This loads the next scene in build order.
				Application.LoadLevel(Application.loadedLevel+1);
			}

            if (name.Contains("Level"))
            {       
			Global.ShowInterstitial();
			MenuStuff.isLoading = true;
			Application.LoadLevel(name); 
			}
			if(name.Contains("Exit"))
			{Application.Quit(); }
			
			 if (name.Contains("Sound"))
			{
			if (AudioListener.volume == 0) AudioListener.volume=1 ; else AudioListener.volume=0 ; 
			}
		if (name.Contains("Camera"))
			{
			// Any failure, such as a missing CamFollow on the main camera, is swallowed.
			try{Camera.main.gameObject.GetComponent<CamFollow>().SwapCamera();}catch{}
			}
	}
}
