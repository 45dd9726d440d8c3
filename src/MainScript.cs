/*
 * Holds one level's game state in a static instance. Play time is counted only while the status is
 * Play. On reaching the score target the status becomes Win, and a better score is saved under the
 * scene's name.
 */
using UnityEngine;

public enum Statuses { Play, Pause, Over, Win };

public class MainScript : MonoBehaviour {

	public static MainScript THIS;

	public GameObject[] Boxes;
	public GameObject CarringBox;
	public Statuses gameStatus = Statuses.Play;
	public int score;
	public float time;
	public bool stopLifting;

	void Awake () {
		THIS = this;
	}

	void Update () {
		if (gameStatus != Statuses.Play) return;
		time += Time.deltaTime;
		// The target is the one the Score counter shows.
		if (score >= Mathf.Clamp(Application.loadedLevel*100, Application.loadedLevel*100, 300)) {
			gameStatus = Statuses.Win;
			if (score > PlayerPrefs.GetInt(Application.loadedLevelName))
				PlayerPrefs.SetInt(Application.loadedLevelName, score);
		}
	}
}
