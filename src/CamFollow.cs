using UnityEngine;

/*! This script is used for the player-controlled camera, which is when the player can change the camera to follow him. This is generally set to key
 * C. 
 * Check this if you want to learn \ref camera */
public class CamFollow : MonoBehaviour {
	public GameObject ForkLift;
	protected Vector3 frontOffset= new Vector3(0,1f,0);
	public Vector3 Offset;
	protected Vector3 farCamera;
	protected Vector3 farOffset;
	public bool alwaysForward = false;
	// Use this for initialization
	void Start () 
	{
	// The starting rotation and offset are saved so that leaving forward mode can restore them.
	farCamera = transform.rotation.eulerAngles;
	farOffset=Offset;
	Camera.main.nearClipPlane = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.C))
		{
			SwapCamera();	
		}
		
		if(ForkLift)
		{
		// Only position follows the forklift. Rotation changes only in forward mode.
		transform.position = new Vector3(ForkLift.transform.position.x+Offset.x,ForkLift.transform.position.y+Offset.y,ForkLift.transform.position.z+Offset.z);
		if (alwaysForward)transform.forward = ForkLift.transform.forward;
		}
	
	}
	
	/*! This function is called for switching the camera view between the normal skewed camera and a camera that makes the player drive facing forward.
	 * Alternatively, we could say swapping it can be by pressing C*/
	public void SwapCamera()
	{
		// Forward mode sits 1 unit above the forklift and faces its forward direction.
		if (!alwaysForward)
		{
			alwaysForward = true;
			Offset = frontOffset;
			}
		else 
		{
			alwaysForward = false;
			transform.rotation = Quaternion.Euler(farCamera);
			Offset = farOffset;
		}	
	}
}
