/*
 * Scores 100 when the assigned box enters this shelf's trigger; any other box still awaiting a
 * shelf is marked as wrongly placed.
 */
using UnityEngine;

public class Shelves : MonoBehaviour {

	GameObject waitingBox;

	public void SetWaitingBox (GameObject box) {
		waitingBox = box;
		// A busy shelf is not picked for another task.
		tag = "BusyShelv";
	}

	void OnTriggerEnter (Collider coll) {
		Box box = coll.GetComponent<Box>();
		if (!box || !box.WaitingShelv) return;
		if (coll.gameObject == waitingBox) {
			MainScript.THIS.score += 100;
			Destroy(box.boxIcon);
			// Clearing this makes a later entry by the same box return early, so it cannot score
			// twice.
			box.WaitingShelv = null;
		}
		else box.WrongPosition = true;
	}
}
