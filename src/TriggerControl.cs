/*
 * Moves a forklift's fork and arm through six height steps picked with the E and Q keys, easing
 * both toward the current step every frame. Start sets the static THIS and builds both position
 * tables, which other scripts read through CurrentForkPosition. A 0.2 second delay allows one step
 * per interval while a key is held, and hitting the object named Terrain ends the game.
 */
using UnityEngine;

public enum ForkStates { Up, Down, Stop };

public class TriggerControl : MonoBehaviour {
	
	public static TriggerControl THIS;
	
	public GameObject Fork;
	public GameObject Arm;
	public Vector3 LowPosition;
	public Vector3 HighPosition;
	public Vector3 ArmLowPosition;
	public Vector3 ArmHighPosition;
	
	public ForkStates forkStat;
	public ForkStates stopedStat;
	private ForkStates armStat;
	
	private Vector3[] ForkPositions = new Vector3[6];
	private Vector3[] ArmPositions = new Vector3[6];
	
	public int CurrentForkPosition;
	public int SaveCurrentForkPosition;
	
	
	private int stepsOfFork = 6;
	
	private Vector3 speed = new Vector3 (3,0,0);
	
	private bool Delay;
	public bool stopDown;
	public bool stopUp;
	
	// Use this for initialization
	void Start () {
		THIS = this;
		
		Fork.transform.localPosition = LowPosition;
		Arm.transform.localPosition = ArmLowPosition;
		
		CurrentForkPosition = 0;
		
		for (int i = 0; i < stepsOfFork; i++) {
			// Even steps split the range into sixths and each odd step sits 0.15 above the step
			// before it. With low y 0 and high y 3 this gives 0, 0.15, 1, 1.15, 2, 2.15, so the
			// top step stays below HighPosition.
			ForkPositions[i] = new Vector3 (LowPosition.x, LowPosition.y + (HighPosition.y-LowPosition.y)/stepsOfFork*i, LowPosition.z);
			if (i%2 == 1)
			ForkPositions[i] = new Vector3 (ForkPositions[i].x, ForkPositions[i-1].y+0.15f, ForkPositions[i].z);
			
		}
		
		for (int i = 0; i < stepsOfFork; i++) {
			ArmPositions[i] = new Vector3 (ArmLowPosition.x, ArmLowPosition.y + (ArmHighPosition.y-ArmLowPosition.y)/stepsOfFork*i, ArmLowPosition.z);
			if (i%2 == 1)
				ArmPositions[i] = new Vector3 (ArmPositions[i].x, ArmPositions[i-1].y+0.15f, ArmPositions[i].z);
			
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		
		
			if (!Delay && !MainScript.THIS.stopLifting) { 
		if (Input.GetKey (KeyCode.E)){
				LiftUp ();
			}
		if (Input.GetKey (KeyCode.Q)){
				LiftDown ();
			}
		}

		// Lerp by Time.deltaTime covers that fraction of the remaining gap each frame, so motion
		// slows as it nears the target instead of moving at a fixed speed.
		Fork.transform.localPosition = Vector3.Lerp(Fork.transform.localPosition, ForkPositions[CurrentForkPosition], Time.deltaTime); 
		Arm.transform.localPosition = Vector3.Lerp(Arm.transform.localPosition, ArmPositions[CurrentForkPosition], Time.deltaTime); 
	}
	

	
	public void LiftUp () {
		
		// While stopUp is set, raising works only from an even step, allowing just the 0.15 lift
		// onto the odd step above it.
		if (!stopUp || CurrentForkPosition % 2 == 0) {
		Delay = true;
		
			Invoke ("ResetDelay", 0.2f);
		forkStat = ForkStates.Up;
		armStat = ForkStates.Up;
		
		// Clamp keeps the index in 0..5, so a press at the top still starts the delay without
		// moving.
		CurrentForkPosition = Mathf.Clamp (CurrentForkPosition + 1, 0, stepsOfFork - 1);
		
		}
	}
	
	public void LiftDown () {
		// While stopUp is set, lowering works only from an odd step, back down to the even step
		// below.
		if (!stopUp || CurrentForkPosition % 2 == 1) {
		Delay = true;
		
		Invoke ("ResetDelay", 0.2f);
		forkStat = ForkStates.Down;
		armStat = ForkStates.Down;
		
		CurrentForkPosition = Mathf.Clamp (CurrentForkPosition - 1, 0, stepsOfFork - 1);
		
		}
	}
	
	void FixedUpdate () {
		
	}
	
	void CheckState (ForkStates state, GameObject model, Vector3 HighPos, Vector3 LowPos) {
		
		if (state == ForkStates.Up) {
			model.transform.localPosition = Vector3.Lerp (model.transform.localPosition, HighPos, Time.deltaTime * 10f);
			
		}
		
		if (state == ForkStates.Down) {
			model.transform.localPosition = Vector3.Lerp (model.transform.localPosition, LowPos, Time.deltaTime * 10f);
		}
		
		if (model.transform.localPosition.y >= HighPos.y || model.transform.localPosition.y <=LowPos.y) {
			state = ForkStates.Stop;
		}		
		
		
	}
	

	
	void OnCollisionEnter (Collision collision)
	
	{
		
		if (collision.gameObject.name == "Terrain") 
		{
			MainScript.THIS.gameStatus = Statuses.Over;
		}
	}
	
	void ResetDelay () {
		Delay = false;
	}
}
