/*
 * Moves this object to the height in positions for the forklift's current step, so positions needs
 * an entry for each of the six steps; an object named Fork eases toward that height plus 5, any
 * other jumps there at once.
 */
using UnityEngine;

public class TriggerGUI : MonoBehaviour {

	public float[] positions;
	private float progress;
	private float speed = 0.0001f;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (name != "Fork")
		transform.localPosition = new Vector3 (transform.localPosition.x, positions [TriggerControl.THIS.CurrentForkPosition] , transform.localPosition.z);
		else {
			Vector3 FutPos = new Vector3 (transform.localPosition.x,  positions [TriggerControl.THIS.CurrentForkPosition] +5, transform.localPosition.z);
			transform.localPosition = Vector3.Lerp 	(transform.localPosition, FutPos, Time.deltaTime);
		}
	}
}
