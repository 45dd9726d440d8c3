using UnityEngine;

/*! This script is used for showing the information on the HUD, meaning the level, the time that has passed and the score */
public class Counters : MonoBehaviour {
	UILabel label;

	// Use this for initialization
	void Start () {
	label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {

		if(name=="Score"){
            // With min equal to the value, Clamp returns min(level × 100, 300). Index 2 gives 200,
            // and index 5 gives 300.
            label.text = "SCORE: " + MainScript.THIS.score+"/"+Mathf.Clamp(Application.loadedLevel*100,Application.loadedLevel*100,300);

		}
		if(name=="Level"){
		// Level1 is training, so "LevelN" shows as N-1. Level3 displays "LEVEL 2".
		label.text = (Application.loadedLevelName=="Level1")? "TRAINING" : "LEVEL "+(System.Convert.ToInt32(Application.loadedLevelName.Substring(("Level").Length))-1);
		}
		if(name=="Time"){
		
		// For example, 125.7 s gives 2 and 5, shown as "02:05".
		int minutes = Mathf.FloorToInt(MainScript.THIS.time / 60F);
		int seconds = Mathf.FloorToInt(MainScript.THIS.time - minutes * 60);
		label.text = "TIME: "+string.Format("{0:00}:{1:00}", minutes, seconds);
		               
		}


	}
}
