/*
 * Points this sprite at the shelf waiting for the carried box, using that shelf's screen position
 * relative to the screen centre, and hides it while no box is carried.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	Vector3 targetPos;
	Vector3 screenMiddle;


	// Update is called once per frame
	void Update () {

		if(MainScript.THIS.CarringBox){
		if(!MainScript.THIS.CarringBox.GetComponent<Box>().WaitingShelv){return;}
		GetComponent<SpriteRenderer>().enabled = true;	
		targetPos = Camera.main.WorldToScreenPoint(MainScript.THIS.CarringBox.GetComponent<Box>().WaitingShelv.transform.position);
		screenMiddle = new Vector3(Screen.width/2, Screen.height/2, 0);

		float angle = Mathf.Atan2((targetPos.x - screenMiddle.x), Screen.height - targetPos.y - screenMiddle.y)*Mathf.Rad2Deg + 90f;
		
		// Atan2 gives -180..180 degrees; wrapping keeps the Z rotation in 0..360.
		if (angle < 0) {angle += 360;}

		transform.localRotation = Quaternion.Euler(0f, 0f, angle);
		}
		else
		{
		GetComponent<SpriteRenderer>().enabled = false;	
		}
	}


}
