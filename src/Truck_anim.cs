/*
 * Sends the object back and forth along its iTweenPath, 120 seconds per pass, and turns it
 * smoothly toward its direction of travel.
 */
using UnityEngine;

public class Truck_anim : MonoBehaviour {
	
	
	private Vector3 saved;
	
	// Use this for initialization
	void Start () {
		
		saved = transform.position;
		
		iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(GetComponent<iTweenPath>().pathName), "loopType", iTween.LoopType.pingPong, "time", 120f, "orienttopath", true));
	}
	
	void Update () {
		
		
		Vector3 VectorDif = transform.position - saved;
		// Skipping frames without movement avoids a zero look direction and keeps saved at the
		// last moved position.
		if (VectorDif != Vector3.zero)  {
			Quaternion newRot = Quaternion.LookRotation(VectorDif, Vector3.up);
			transform.rotation = Quaternion.Lerp(transform.rotation, newRot, Time.deltaTime*5f);
			saved = transform.position;
		}
	}
}
