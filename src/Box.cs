/*
 * Handles a crate's part in a delivery task. It puts an icon for the crate in the "UnloadBoxes" or
 * "LoadBoxes" HUD column, and for unloading it picks a random free shelf as the target. While the
 * crate touches the player it becomes MainScript's carried box, and FixedUpdate pulls it toward
 * the fork. Hard hits cost score, and touching the terrain ends the game.
 */
using UnityEngine;

public class Box : MonoBehaviour {
	public GameObject boxIcon;
	public bool WrongPosition;
	public GameObject WaitingShelv;
	bool wrongBorder;
	Vector3 dir;
	Transform fork;
	public bool magnet;
                           // Use this for initialization
        void Start () {
		fork= GameObject.FindGameObjectWithTag("Fork").transform;
		// лифт координаты
	}

	/// <summary>
	/// Icon slots in the unload column sit at local y -55, -85 and -115. If -55 and -85 are taken,
	/// flags stays [-55,-85,0], so i=2 puts the icon at y = -(55+60) = -115. If all three are
	/// taken, the icon keeps the position it was created with.
	/// </summary>
	public void AddUnloadTask()
	{
	CreateShelvZone();
		// The prefab is looked up by the crate's name with "(Clone)" stripped, so icon resources
		// must match the crate prefab names.
		boxIcon =(GameObject) Instantiate(Resources.Load("BoxIcons/"+name.Replace("(Clone)",string.Empty)));
		boxIcon.transform.parent = GameObject.Find("UnloadBoxes").transform;
		boxIcon.transform.localScale = Vector3.one*0.4f;
		float[] flags = new float[3];
		foreach(Transform o in GameObject.Find("UnloadBoxes").transform)
		{
		if (o.localPosition.y==-55f){flags[0]=-55f;}
		if (o.localPosition.y==-85f){flags[1]=-85f;}
		if (o.localPosition.y==-115f){flags[2]=-115f;}
		}
		for (int i = 0; i<flags.Length; i++) {
				if (flags [i] == 0) {
						boxIcon.transform.localPosition = Vector3.zero + Vector3.right * -5f + Vector3.down * (55f + 30 * i);
						break;
				}
		}
	}

	public void AddLoadTask()
	{
		boxIcon =(GameObject) Instantiate(Resources.Load("BoxIcons/"+name.Replace("(Clone)",string.Empty)));
		boxIcon.transform.parent = GameObject.Find("LoadBoxes").transform;
				boxIcon.transform.localScale = Vector3.one*0.4f;
		// The icon is already parented here, so childCount includes it and the first icon lands at
		// y -55. Vector3.left*-5 places it at x +5.
		boxIcon.transform.localPosition = Vector3.zero+Vector3.left*-5f+Vector3.down*(55f+30*(GameObject.Find("LoadBoxes").transform.childCount-1));
	}

	void OnCollisionEnter(Collision collision)
	{
	// This tag check guards only the speed penalty: a relative speed of 3 costs (int)(3*2) = 6
	// points.
	if (collision.gameObject.tag!="Truck")
		if (collision.relativeVelocity.magnitude>=2f)
		{
			MainScript.THIS.score-=(int)(collision.relativeVelocity.magnitude*2f);
        }
		if (collision.gameObject.tag=="Player")
		{

        MainScript.THIS.CarringBox=gameObject;
		magnet = true;

		}
		if (collision.gameObject.name=="Terrain")
		{
            MainScript.THIS.gameStatus = Statuses.Over;
		}
	}
    void OnTriggerEnter(Collider coll)
    {
        // Reaching a shelf trigger releases the magnet only for the crate currently being carried.
        if (coll.collider.tag == "Shelv" || coll.collider.tag == "BusyShelv")
            if (gameObject == MainScript.THIS.CarringBox)
            {
                magnet = false;
            }
    }
    void OnCollisionStay(Collision collision)
    {

    }
    void OnCollisionExit(Collision collision)
	{
		// Only the crate that is the carried box clears MainScript's reference when contact with
		// the player ends.
		if(collision.gameObject.tag=="Player")  if (MainScript.THIS.CarringBox==gameObject) {MainScript.THIS.CarringBox = null; magnet = false;}		
		if(collision.collider.tag=="Shelv" || collision.collider.tag=="BusyShelv") MainScript.THIS.stopLifting=false;
	}


    /// <summary>
    /// Needs at least one object tagged "Shelv", and registers this crate with the chosen shelf.
    /// </summary>
    void CreateShelvZone()
	{
		GameObject[] shelves = GameObject.FindGameObjectsWithTag("Shelv");
        GameObject freeShelv = shelves[Random.Range(0, shelves.Length)];
		freeShelv.GetComponent<Shelves>().SetWaitingBox(gameObject);
		WaitingShelv = freeShelv;
	}

	// Update is called once per frame
	void Update () {
		// wrongBorder makes the border get added to the icon only once.
		if (!wrongBorder&&WrongPosition)
			{	
				wrongBorder=true;
				GameObject border =(GameObject)Instantiate(Resources.Load("BoxIcons/border"));
				border.transform.parent = boxIcon.transform;
				border.transform.localScale = Vector3.one*1.1f;
				border.transform.localPosition = Vector3.zero;
			}
	
	}
	void FixedUpdate(){
		if(magnet){ 
		   dir= fork.position-transform.position;
		   
		   dir = dir.normalized;
		   // The pull grows with distance and is capped at 1200: at 0.5 units it is 500, and from
		   // 1.2 units on it stays at 1200.
		   rigidbody.AddForce(dir*Mathf.Clamp(Vector3.Distance(fork.position, transform.position)*1000,0,1200f));
		    	
		}

		}
}
