// Ad service stand-in: ads are not rebuilt. Nothing ever arrives and nothing is drawn.
using UnityEngine;

public static class Global {
	public static bool hasInterstitial = false;
	public static void LoadInterstitial (int id) {}
	public static void ShowInterstitial () {}
	public static bool drawInHouseAd (Rect rect, bool state) { return state; }
}
