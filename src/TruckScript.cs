/*
 * Runs one truck's job: an Unload truck spawns a random box on itself and waits for it to be
 * carried off, while a Load truck puts a random box on a random shelf and waits for the player to
 * bring it. Trigger enter and exit events toggle StartCancel and schedule TruckLeave two seconds
 * after the box, or the player once the box is loaded, leaves. TruckLeave then plays the Leave
 * tween and destroys the truck ten seconds later.
 */
using UnityEngine;

public enum TruckType { Load, Unload };

public class TruckScript : MonoBehaviour {
	
	public TruckType type;
	
	private bool StartCancel;
	
	
	private bool loaded;
	
	public string TargetBox;
	private GameObject box;
	
	private GameObject boxCreated;
	
	// Use this for initialization
	void Start () {
		if (type == TruckType.Unload) 
		{
			CreateBoxForUnloading ();
			
		}
			
		if (type == TruckType.Load) {
			CreateBoxForLoading ();
			
		}
	}
	
	void CreateBoxForLoading () {
		
		GameObject TempBoxCreated = (GameObject)Instantiate (MainScript.THIS.Boxes[Random.Range(0,4)], transform.position + Vector3.up*2, transform.rotation);
		GameObject[] shelvs = GameObject.FindGameObjectsWithTag ("Shelv");
		// Needs at least one object tagged Shelv in the scene.
		GameObject TempShelv = shelvs[Random.Range(0, shelvs.Length)];
		TargetBox = TempBoxCreated.name;
		TempBoxCreated.transform.position = TempShelv.transform.position - Vector3.up*0.2f;
		TempBoxCreated.GetComponent<Box>().AddLoadTask();
	}
	
	void CreateBoxForUnloading () {
		
		boxCreated = (GameObject)Instantiate (MainScript.THIS.Boxes[Random.Range(0,4)], transform.position + Vector3.up*2, transform.rotation);
		boxCreated.GetComponent<Box>().AddUnloadTask();
	}
	
	void OnTriggerEnter (Collider coll) {
		
		if (type == TruckType.Unload) { 
			if (coll.gameObject == boxCreated) {
				StartCancel = true;
			}
		}
		
		if (type == TruckType.Load) {
			
			if (coll.tag == "Player") {
				StartCancel = true;
			}
			
			if (coll.tag == "Box" && TargetBox == coll.name) {
				loaded = true;
				box = coll.gameObject;
			}
			
		}
	}
	
	void OnTriggerExit (Collider coll) {
		if (type == TruckType.Unload) {
			if (coll.gameObject == boxCreated){
				StartCancel = false;
			
				CancelInvoke ("TruckLeave");
				Invoke ("TruckLeave", 2);
			}
		}
		if (type == TruckType.Load) {
			if (coll.tag == "Player" && loaded){
				StartCancel = false;
				CancelInvoke ("TruckLeave");
				Invoke ("TruckLeave", 2);
			}
		}
			
		
	}
	
	void TruckLeave () {
		// If the box or player came back within the two seconds, the truck stays; the next exit
		// schedules a new call.
		if (StartCancel) {
			return;
		}
		if (type == TruckType.Load) {
			
			MainScript.THIS.score+=100;
		
			Destroy (box.GetComponent<Box>().boxIcon);
			box.transform.parent = transform;
			// Removing the rigidbody and parenting the box lets it ride with the truck during the
			// Leave tween; each Load delivery scores 100.
			Destroy (box.rigidbody);
		}
		
		Invoke ("DestroyTruck", 10);
		GetComponent<iTweenEvent>().Play("Leave");
	}
	
	void DestroyTruck () {
		Destroy (gameObject);
	}
}
