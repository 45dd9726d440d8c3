using UnityEngine;

public class PlayBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void OnClick()
		{ 
		print("clicked");
		// With no stored score for Level1 yet, start the training level. Otherwise open the level
		// menu.
		if (PlayerPrefs.GetInt("Level1")<=0)
			{
				Global.ShowInterstitial();
				Application.LoadLevel("Level1");
			MenuStuff.isLoading = true;
		}
		else Application.LoadLevel("menu");}
}
