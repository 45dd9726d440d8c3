/*
 * Menu behaviour that requests an interstitial when none is loaded, quits on Escape, and draws
 * either an in-house ad or, during a flagged level load, a full-screen loading image.
 */
using UnityEngine;

public class MenuStuff : MonoBehaviour {
	private bool ad;
	public float adOffsetInScreenHeight;
	public float adOffsetInScreenWidth;
	public float adSizeInScreenHeight = 0.6f;
	public Texture2D loadingScreen;
/// <summary>
/// Static, so other scripts can raise it; enabling or loading a level clears it.
/// </summary>
public static bool isLoading = false;
	// Use this for initialization
	void Start () {
if (!Global.hasInterstitial) {
	Global.LoadInterstitial (1);
}
	}

	void OnEnable (){
isLoading = false;
if (!Global.hasInterstitial) {
	Global.LoadInterstitial (1);
}
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Debug.Log ("Quit");
			Application.Quit ();
		}
	}

	void OnGUI (){
		if (!isLoading || !loadingScreen) {
			// Square ad side is adSizeInScreenHeight of screen height: 1000x600 at 0.6 with zero
			// offsets gives 360 at x 70, y 120.
			Rect adRect = new Rect ((Screen.width / 2 - Screen.height * adSizeInScreenHeight) / 2 + Screen.width * adOffsetInScreenWidth, Screen.height / 2 - Screen.height * adSizeInScreenHeight / 2 + Screen.height * adOffsetInScreenHeight, Screen.height * adSizeInScreenHeight, Screen.height * adSizeInScreenHeight);
			ad = Global.drawInHouseAd (adRect, ad);
		} else {
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), loadingScreen);
		}
	}

void OnLevelWasLoaded(int level){
isLoading = false;
}

}
