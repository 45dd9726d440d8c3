/*
 * Simulates the forklift's drivetrain. Start creates a WheelCollider at each of the four wheel
 * transforms and sets up suspension and friction. While the game is in Play, FixedUpdate reads the
 * two OnJoypad values as steering and throttle and runs an automatic gearbox. It turns the
 * averaged wheel rpm into a smoothed engine RPM and takes torque from an efficiency table. It then
 * applies torque, brakes and steering, moves the wheel meshes onto the ground and sets the engine
 * sound pitch.
 */
using UnityEngine;

public enum JWheelDrive { Front, Back, All };

public class JCar : MonoBehaviour
{
    public GameObject checkForActive;
	public OnJoypad joystickLeft;	
	public OnJoypad joystickRight;
	public Transform wheelFR;
	public Transform wheelFL;
	public Transform wheelBR;
	public Transform wheelBL;
	public JWheelDrive wheelDrive;	
	 
	public float suspensionDistance = 0.2f;
	public float springs = 1000f;
	public float dampers = 2f;
 
	public float wheelRadius = 0.25f;
	public float torque = 100f;
	public float brakeTorque = 2000f;
	float breakforce;
	public float wheelWeight = 3f;
	public Vector3 shiftCentre = new Vector3(0,-0.5f, 0);
 
	public float maxSteerAngle = 30;
	 
	/// <summary>
	/// Index 0 is reverse because its ratio is negative, and gear 1 is first.
	/// </summary>
	public float[] gears = new float[] { -10f, 9f, 6f, 4.5f, 3f, 2.5f };
	public bool automatic = true;
	public float shiftDownRPM = 1500f;
	public float shiftUpRPM = 2500f;
	public float idleRPM = 500f;

	public float fwdStiffness = 0.1f;
	public float swyStiffness = 0.1f;
	 
	/// <summary>
	/// Each entry covers 250 RPM of engine speed and scales the torque.
	/// </summary>
	float[] efficiencyTable = {0.6f,0.65f,0.7f,0.75f,0.8f,0.85f,0.9f,1f,1f,0.95f,0.8f,0.7f,0.6f,0.5f,0.45f,0.4f,0.36f,0.33f,0.3f,0.2f,0.1f,0.05f};
	float efficiencyTableStep = 250.0f;
	
	private AudioSource audioSource;
	public float killEngineSoundTimeout = 3f;
	 
	class WheelData {
		public Transform transform;
		public GameObject go;
		public WheelCollider col;
		public Vector3 startPos;
		public float rotation;
		public float maxSteer;
		public bool motor = false;
		
	}
	 
	WheelData[] wheels;
	int currentGear = 1;
	float shiftDelay;
	 
	float wantedRPM;
	float motorRPM = 0.0f;
	 
	float killEngine = 0;
	public float MaxSpeed = 25.0f;
	
	/// <summary>
	/// Adds a child GameObject with a WheelCollider at the wheel's position. startPos is kept so
	/// the mesh can drop to full suspension travel when the wheel is off the ground.
	/// </summary>
	WheelData SetWheelParams( Transform wheel, float maxSteer, bool motor ) {
		if ( wheel == null ) throw new System.Exception( "wheel not connected to script!" );
 
		WheelData data = new WheelData();
 
		GameObject go = new GameObject( "WheelCollider" );
		go.transform.parent = transform;
		go.transform.position = wheel.position;
 
		WheelCollider collider = (WheelCollider)go.AddComponent( typeof( WheelCollider ) );
		collider.motorTorque = 0;
 
		data.transform = wheel;
		data.go = go;
		data.col = collider;
		data.startPos = go.transform.localPosition;
		data.maxSteer = maxSteer;
		data.motor = motor;
 
		return data;
	}
	 
	// Use this for initialization
	void Start () {
		joystickLeft = GameObject.Find("LeftJoystick").GetComponent<OnJoypad>();
		joystickRight = GameObject.Find("RightJoystick").GetComponent<OnJoypad>();
		wheels = new WheelData[4];
		bool frontMotor = wheelDrive == JWheelDrive.Front || wheelDrive == JWheelDrive.All;
		bool backMotor = wheelDrive == JWheelDrive.Back || wheelDrive == JWheelDrive.All;
		// Only the front wheels steer. The drive mode decides which pair gets motor torque.
		wheels[0] = SetWheelParams( wheelFR, maxSteerAngle, frontMotor );
		wheels[1] = SetWheelParams( wheelFL, maxSteerAngle, frontMotor );
		wheels[2] = SetWheelParams( wheelBR, 0, backMotor );
		wheels[3] = SetWheelParams( wheelBL, 0, backMotor );
 
		foreach( WheelData data in wheels ) {
		WheelCollider col = data.col;
			col.suspensionDistance = suspensionDistance;
			JointSpring spring = col.suspensionSpring;
				spring.spring = springs;
				spring.damper = dampers;
				col.suspensionSpring = spring;
			col.radius = wheelRadius;
			
			col.mass =wheelWeight;
			
			WheelFrictionCurve curve = col.forwardFriction;
            curve.asymptoteValue =5000f;
			curve.extremumSlip = 2f;
			curve.asymptoteSlip = 20f;
			curve.stiffness = fwdStiffness;
			col.forwardFriction = curve;
			curve = col.sidewaysFriction;
			curve.asymptoteValue =7500f;
			curve.asymptoteSlip = 2f;
			curve.stiffness = swyStiffness;
			col.sidewaysFriction = curve;
		}
		// The default shiftCentre of (0,-0.5,0) lowers the centre of mass.
		rigidbody.centerOfMass +=shiftCentre;
		 
		audioSource = ( AudioSource )GetComponent( typeof( AudioSource ) );
		if ( audioSource == null )
		{
			Debug.Log( "No audio source, add one to the car with looping engine noise (but can be turned off" );
		}	 
	}
	 
	
	// Update is called once per frame
	void Update () {
	if (!joystickLeft) joystickLeft = GameObject.Find("LeftJoystick").GetComponent<OnJoypad>();
	if (!joystickRight) joystickRight = GameObject.Find("RightJoystick").GetComponent<OnJoypad>();
	// Outside Play the body is held still every frame, and FixedUpdate applies no input.
	if(MainScript.THIS.gameStatus!=Statuses.Play) rigidbody.velocity = Vector3.zero; 
	}
	
	

	public void ShiftUp() {
		
		float time = Time.timeSinceLevelLoad;
		// After shifting up, another shift waits 1 second; after shifting down it waits 0.1
		// seconds.
		if ( time < shiftDelay ) return;
		if ( currentGear < gears.Length-1 )
		{
		  currentGear++;
		  shiftDelay = time + 1;
		}
		 
	}
	 
	public void ShiftDown() {
		float time = Time.timeSinceLevelLoad;
		if ( time < shiftDelay ) return;
		if ( currentGear > 0 ) {
			currentGear--;
			shiftDelay = time + 0.1f;
		}
	}
	 
	// Update called by unity physics engine
	void FixedUpdate () {
		if(MainScript.THIS.gameStatus!=Statuses.Play ||!joystickLeft||!joystickRight)return;
		float delta = Time.fixedDeltaTime;
		float steering = 0.0f;
		float accel = 0.0f;
		
	 
		bool handbrake = false;
		// Input is read only while checkForActive is unset or active. The right stick steers, with
		// its sign flipped, and the left stick drives.
		if (checkForActive==null||checkForActive.active)
			{
				handbrake = Input.GetButton ("Jump");
                steering =  -joystickRight.dXY;
                accel = joystickLeft.dXY;
			}
			
		// In the chain below only the first match runs. Pulling back in first gear drops into
		// reverse, and pushing forward in reverse goes into first. High RPM shifts up and low RPM
		// above first gear shifts down. Each shift brakes and cuts throttle for that step.
		if ( automatic && currentGear == 1 && accel < 0 ) {
			ShiftDown();
			handbrake = true;
			accel = 0;
			wantedRPM =0f;
		} else
		if ( automatic && currentGear == 0 && accel > 0 ) {
			ShiftUp();
			handbrake = true;
			accel = 0;
			wantedRPM =0f;
			 
		} else
		if ( automatic && motorRPM > shiftUpRPM && accel > 0 ) {
			ShiftUp();	
			
			handbrake = true;
			accel = 0;
			wantedRPM =0f;
		} else
		if ( automatic && motorRPM < shiftDownRPM && currentGear > 1 ) {
			ShiftDown();
			handbrake = true;
			accel = 0;
			wantedRPM =0f;
		}
		 
		// In reverse the stick is inverted, so pulling back counts as throttle.
		if ( automatic && currentGear == 0 ) accel = -accel;
        
		breakforce = 0;
		if(accel <= 0) {breakforce = 300f; accel=0;
			wantedRPM =0;}
		
		// The target builds up while throttle is held. At full throttle from 0 it becomes 4950,
		// then 4950+4455 = 9405 on the next step.
		wantedRPM = 5500f*accel*0.9f+wantedRPM*0.9f;
		 
		float rpm = 0;
		int motoredWheels = 0;
 
		bool grounded = false;
 
		// update wheels
		foreach( WheelData data in wheels ) {
			WheelHit hit;
			WheelCollider col = data.col;
			
			if ( data.motor ) {
				rpm += col.rpm;
				motoredWheels ++;
			}
 
			// At col.rpm 60 and a 0.02 s step, the mesh turns 60*360/60*0.02 = 7.2 degrees.
			data.rotation = Mathf.Repeat( data.rotation + delta * col.rpm * 360 / 60, 360 );
			data.transform.localRotation = Quaternion.Euler( data.rotation, col.steerAngle, 0 );
			
			Vector3 pos  = data.transform.localPosition;

			if (col.GetGroundHit(out hit)) {
				// On contact, the mesh is shifted along the car's up axis so its centre sits one
				// radius above the hit point.
				pos.y -= Vector3.Dot(data.transform.position - hit.point, transform.up) - col.radius;
				grounded = grounded || data.motor;
			} else {
				pos.y = data.startPos.y - suspensionDistance;
			}

			data.transform.localPosition = pos;
		}
		 
		if ( motoredWheels > 1 ) rpm /= motoredWheels;
		 
		// update motor
		motorRPM = 0.95f*motorRPM + 0.05f*Mathf.Abs( rpm * gears[currentGear] );
		if ( motorRPM > 5500.0f ) motorRPM = 5500.0f;
                 
		// For example, 1800 RPM gives index 7 and full efficiency. The cap of 5500 gives 22, which
		// is clamped to the last entry, 0.05.
		int index = (int)(motorRPM / efficiencyTableStep);
		if (index >= efficiencyTable.Length)
			index = efficiencyTable.Length - 1;
		if (index < 0) index = 0;
 
		float newTorque = torque * gears[currentGear] * efficiencyTable[index];
		foreach( WheelData data in wheels ) {
			WheelCollider col = data.col;
			if ( data.motor )
			{
				// Torque is cut while a wheel spins faster than the target RPM. It is also cut
				// above MaxSpeed, with m/s times 3.6 giving km/h.
				if(Mathf.Abs(col.rpm)>Mathf.Abs(wantedRPM))
				{
				col.motorTorque = 0;
				}
				else
				{
					col.motorTorque = col.motorTorque*0.9f +newTorque *0.9f;
					if(rigidbody.velocity.magnitude*3.6f>MaxSpeed) col.motorTorque =0;
				}
		}
			// The handbrake uses brakeTorque. Otherwise the brake is 300 while there is no
			// throttle and 0 while there is.
			col.brakeTorque = handbrake?brakeTorque:breakforce;
			
			
			col.steerAngle = steering * data.maxSteer;
		}
		 
		// audio
		if ( audioSource != null)
		{
					
			// With idle at 500 and shift-up at 2500, an engine RPM of 1500 gives a pitch of
			// 1+1000/2000*2.5 = 2.25, clamped to 1..10.
			float motorRPMFactor = 1f + (motorRPM - idleRPM) / (shiftUpRPM - idleRPM) * 2.5f;
			float asp = Mathf.Clamp(motorRPMFactor,1f,10f);
		    audioSource.pitch = asp;
			if ( motorRPM > 100 )
			{
				if ( !audioSource.isPlaying)
				{
					audioSource.Play();
				}
				killEngine = Time.time + killEngineSoundTimeout;
			}
			else 
			{
				// The sound stops only after the engine has stayed below 100 RPM for
				// killEngineSoundTimeout seconds.
				if ( audioSource.isPlaying && Time.time > killEngine) {
					audioSource.Stop();
				}
			}
		}
	}
	 
	public void OnGUI() {
	}
}
