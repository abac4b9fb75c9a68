/*
 * Runs one level of a physics motorbike game. FixedUpdate turns keyboard and touch input into
 * hinge-joint motors on the wheels, a lean of the pilot animation and a shift of the frame's
 * center of mass, but only in the WaitingToCrossLine and Play states. Update handles menu touches,
 * the Escape key, the career countdown or time-attack clock with its medal beeps, and the
 * falling-penalty countdown that ends in a respawn. Wheel, checkpoint and physical-object scripts
 * call the public methods to report grounding, falls, checkpoints and movable objects. gameState,
 * lastGameState, motorState and isFrontMotorEnable are shared across all of these, and the two
 * motor fields must match the joint motors actually installed.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Awake must run before any wheel or object script reports in, because it creates the
/// physicalObjects list and the motors those reports rely on.
/// </summary>
public class bikeController : MonoBehaviour
{

	//Property of a vehicule
	public Transform backWheel;
	public Transform frontWheel;
	public Transform pilot;
	public Transform frame;
	
	
	/// <summary>
	/// Cloned on respawn and restart, so it must contain tb_BackWheel, tb_FrontWheel, tb_Frame,
	/// tb_Frame/piloteAxis with a "backToFront" animation, and tb_Frame/piloteAxis/CameraAxis.
	/// </summary>
	public Transform bikeAndPilotPrefab;
	
	/// <summary>
	/// Read once in Start from the first frame rigidbody and kept across respawns. Every lean
	/// offset is subtracted from this base, so the shift never accumulates.
	/// </summary>
	private Vector3 centerOfMassOriginalPosition;
	
	/// <summary>
	/// Written only through setRearWheelGrounded. When it is false, FixedUpdate does not drive the
	/// back wheel with a motor and spins it visually instead.
	/// </summary>
	private bool isBackWheelGrounded;
	private bool isFrontWheelGrounded;
	
	
	
	//Motor settings
	private enum motorStateEnum
	{
		free,
	 braking,
	 acceleration,
	 boost
	}
	/// <summary>
	/// Records which motor is installed on the back-wheel hinge, so FixedUpdate reassigns the motor
	/// only on a transition and not on every step.
	/// </summary>
	private motorStateEnum motorState;
	/// <summary>
	/// Speed along world z that separates the acceleration motor from the boost motor. Above 5.025
	/// the motor switches to boost, and below it the motor drops back.
	/// </summary>
	private float motorTransitionSpeed = 5.025f;
	
	/// <summary>
	/// True while the front hinge holds the brake motor with high friction. It keeps the friction
	/// changes applied once per change of state.
	/// </summary>
	private bool isFrontMotorEnable;
	/// <summary>
	/// Near-zero friction lets the front wheel roll freely whenever it is not braking.
	/// </summary>
	private float frontWheelStaticFriction = 0.0001f;
	/// <summary>
	/// The force and target velocity set here are overwritten in Awake by the values for the chosen
	/// physics type.
	/// </summary>
	private JointMotor activeJointMotor ;
	
	private JointMotor inactiveJointMotor;
	
	/// <summary>
	/// Boost trades force for target velocity, with a lower force and a higher top spin than
	/// activeJointMotor.
	/// </summary>
	private JointMotor boostJointMotor;
	
	/// <summary>
	/// A huge force toward zero target velocity holds the wheel nearly still.
	/// </summary>
	private JointMotor brakeJointMotor;

	private float backWheelDynamicFriction = 0.65f;
	/// <summary>
	/// Passed to Transform.Rotate in degrees per second. With a 0.02 s fixed step, an airborne
	/// wheel turns 8000 × 0.02 = 160 degrees per step.
	/// </summary>
	private int backWheelMaxRPM = 8000;
	
	/// <summary>
	/// Only used in TILT mode, where it scales the accelerometer y value. It is loaded from the
	/// "TiltSensitivity" pref.
	/// </summary>
	private float tiltSensitivity = 0.5f;
	
	/// <summary>
	/// normalizedTime encodes the pilot's lean: 0 is full back, 0.5 is neutral and 1 is full front.
	/// Playback is frozen, so only code moves it.
	/// </summary>
	private AnimationState backToFront ;
	
	private enum PhysicsType{Arcade,Simulation};
	private PhysicsType physicsType;
	
	
	
	public GUITexture accelerationTexture ;
	public GUITexture brakeTexture ;
	public GUITexture balanceTexture ;
	public GUITexture balanceLeftTexture ;
	public GUITexture balanceRightTexture ;
	private Controls controlType ;
	private bool isAccelerating ;
	private bool isBraking ;
	private bool isBalancing ;
	private bool isBalancingRight ;
	private bool isBalancingLeft ;
	public GUITexture pauseTexture ;
	
	
	//Game state
	private enum GameState{WaitingToCrossLine,Play,Pause,FallingPause,Success,Over};
	/// <summary>
	/// lastGameState holds the state to return to after Pause or FallingPause. It is written when
	/// entering those states and restored on resume and respawn.
	/// </summary>
	private GameState gameState ;
	private GameState lastGameState ;
	public GUITexture backToPreviousCheckPointTxt ;
	
	public GUITexture pauseMenuBackground ;
	public GUITexture mainMenuBtn ;
	public GUITexture restartBtn ;
	public GUITexture resumeBtn ;
	public GUITexture nextLevelBtn ;
	private enum GameMode {Career,TimeAttack};
	
	
	public GUIText timer;
	/// <summary>
	/// Career countdown length in seconds. A value of 0 switches the level to training mode, with
	/// no timer.
	/// </summary>
	public int timerStartTime = 60;
	/// <summary>
	/// Set to Time.time in Awake and again when the START checkpoint is crossed. The clock measures
	/// elapsed time from this value.
	/// </summary>
	private float timerSystemStartTime;
	public GUIText notificationArea ;
	
	//Joystick area
	private Rect joy_defaultRect ;
	private Vector2 joy_guiTouchOffset ;
	private int joy_guiBoundaryMin ;
	private int joy_guiBoundaryMax ;
	private float joy_guiCenter ;
	/// <summary>
	/// Normalized joystick position in -1..1, negative for back and positive for front. It keeps
	/// its last value while the joystick is not touched.
	/// </summary>
	private float joy_CurrentPosition ;
	
	/// <summary>
	/// Position and rotation of the bike container at load. Restart uses them, and respawn uses x
	/// and the rotation.
	/// </summary>
	private bikeState startBikeState ;
	
	/// <summary>
	/// The furthest checkpoint crossed, compared by z. It is reset to the start position on restart
	/// and respawn.
	/// </summary>
	private Vector3 respawnPosition ;
	private float penaltyStartTime ;
	/// <summary>
	/// Length of the falling penalty: 3 s after a fall and 1.25 s when the player chooses to go
	/// back to a checkpoint.
	/// </summary>
	private float penaltyTime = 3f;
	
	private bool isInTrainingMode ;
	
	
	public AudioClip bipSimpleAC ;
	public AudioClip bipDoubleAC ;
	public AudioClip bipEndAC ;
	public AudioClip motorFxAC ;
	public AudioClip pilotGruntAC ;
	public AudioClip crossingFinishLineAc ;
	public AudioClip medalFailedAc ;
	
	
	private AudioSource as_bipSimple ;
	private AudioSource as_bipDouble ;
	private AudioSource as_bipEnd ;
	private AudioSource as_motorFx ;
	private AudioSource as_pilotGrunt ;
	private AudioSource as_crossingFinishLine ;
	private AudioSource as_medalFailed ;
	
	
	/// <summary>
	/// One-shot flags that keep each timer or finish sound from replaying every frame. RestartLevel
	/// clears them all.
	/// </summary>
	private bool is30sTimerSoundPlayed ;
	private bool is3sTimerSoundPlayed ;
	private bool is2sTimerSoundPlayed ;
	private bool is1sTimerSoundPlayed ;
	private bool isWooHooPlayed ;
	private bool isStartSoundPlayed ;
	
	private bool isGoldMedalFailedSoundPlayed ;
	private bool isSilverMedalFailedSoundPlayed ;
	private bool isBronzeMedalFailedSoundPlayed ;
	
	
	/// <summary>
	/// Guards the "Completed in" prefix so it is added to the time-attack result only once.
	/// </summary>
	private bool isLevelFinished ;
	
	private bool isSoundEnable ;
	
	private bool isTimeOut ;
	/// <summary>
	/// True from a fall or a checkpoint return until respawn or restart. While true,
	/// HandleCheckpoint ignores all checkpoints.
	/// </summary>
	private bool isEatingEarth ;
	
	//List of all the object that will have to be replaced when respawning
	private List<physicalObjectBehavior> physicalObjects ;
	
	
	
	
	public GUITexture medalGold ;
	public GUITexture medalSilver ;
	public GUITexture medalBronze ;
	public GUITexture medalOk ;
	/// <summary>
	/// Small overlays shown over the medals. The first two are created at runtime, and the third is
	/// the scene's medalOk texture.
	/// </summary>
	private GUITexture[] medalsOk ;
	/// <summary>
	/// Time-attack limits in seconds. The medal checks assume goldTime ≤ silverTime ≤ bronzeTime,
	/// since none are tested before goldTime − 1.
	/// </summary>
	public int goldTime = 50;
	public int silverTime = 55;
	public int bronzeTime = 60;
	private GameMode gameMode ;

	/// <summary>
	/// Lays out every GUI texture from the screen size, loads the control, mode, sound and physics
	/// prefs, and builds the joint motors and audio sources.
	/// </summary>
	void Awake () {
		
		isLevelFinished=false ;
		
		medalGold.enabled = false ;
		medalSilver.enabled = false ;
		medalBronze.enabled = false ;
		medalOk.enabled = false ;
		
		
		
		//Awake all the private parameters
		isBackWheelGrounded = false;
		isFrontWheelGrounded = false;
		
		isFrontMotorEnable = false;
		
		
		motorState = motorStateEnum.free ;
		
		// Default motors. activeJointMotor and boostJointMotor are retuned below according to the
		// "Physics" pref.
		activeJointMotor = new JointMotor();
		activeJointMotor.force = 1.1f ;
		activeJointMotor.targetVelocity = 1000f;
		
		inactiveJointMotor = new JointMotor();
		inactiveJointMotor.force = 0f ;
		
		boostJointMotor = new JointMotor();
		boostJointMotor.force = 0.5f ;
		boostJointMotor.targetVelocity = 1500f;
		
		brakeJointMotor = new JointMotor();
		brakeJointMotor.force = 1000000f ;
		brakeJointMotor.targetVelocity = 0f;
		
		
		
		
		
		
		
		//Define Pilot Movement on back/front axis
		backToFront = pilot.animation["backToFront"];
		backToFront.speed = 2f ;
		backToFront.normalizedSpeed = 0f;
		backToFront.wrapMode = WrapMode.ClampForever ;
		backToFront.weight = 0.95f;
		backToFront.layer = 1 ;
		backToFront.enabled = true ;
		
		// Sizes scale with screen width. For example, a width of 960 gives buttonSize 158,
		// arrowSize 139 and joySize 220.
		int buttonSize = (int)(Screen.width*0.165f) ;
		int arrowSize = (int)(Screen.width*0.145f) ;
		int joySize = (int)(Screen.width*0.23f) ;
		
		accelerationTexture.pixelInset = new Rect(Screen.width-buttonSize,0f,buttonSize,buttonSize) ;
		// The brake sits left of the acceleration button with a 9-pixel gap and is raised 10
		// pixels.
		brakeTexture.pixelInset = new Rect(Screen.width-buttonSize-9-arrowSize,10,arrowSize,arrowSize) ;
		
		
		
		// With arrowSize 139 the joystick rect starts at x = (int)(4 + 97.3) = 101, so it can
		// slide between x 3 and 198, and its center x is 101 + 110 = 211.
		balanceTexture.pixelInset = new Rect((int)(4+0.7*arrowSize),10,joySize,joySize) ;
		joy_defaultRect = balanceTexture.pixelInset ;
		joy_guiTouchOffset = new Vector2 (joy_defaultRect.width*0.5f,joy_defaultRect.height*0.5f);
		joy_guiBoundaryMin = (int)(joy_defaultRect.x - 0.7*arrowSize);
        joy_guiBoundaryMax = (int)(joy_defaultRect.x + 0.7*arrowSize);
        joy_guiCenter = joy_defaultRect.x + joy_guiTouchOffset.x;
		
		pauseTexture.pixelInset = new Rect(10,Screen.height-arrowSize/2-10,arrowSize/2,arrowSize/2) ;
		backToPreviousCheckPointTxt.pixelInset = new Rect(10+arrowSize/2+40,Screen.height-arrowSize/2-10,arrowSize/2,arrowSize/2) ;
		
		balanceLeftTexture.pixelInset = new Rect(10,10,arrowSize,arrowSize) ;
		balanceRightTexture.pixelInset = new Rect(35+arrowSize,10,arrowSize,arrowSize) ;
		
		
		
		

		// The "Controls" pref defaults to 1 (arrows). 0 is the progressive joystick and 2 is tilt.
		// Any other value leaves controlType unset and all balance textures visible.
		int controlsType = PlayerPrefs.GetInt("Controls",1);
		if(controlsType == 0){
			controlType = Controls.PROGRESSIVE ;
			balanceLeftTexture.enabled = false ;
			balanceRightTexture.enabled = false ;
			
		}else{
			if(controlsType == 1){
				controlType = Controls.ARROWS ;
				balanceTexture.enabled = false ;
			}else{
				if(controlsType == 2){
					controlType = Controls.TILT ;
					balanceLeftTexture.enabled = false ;
					balanceRightTexture.enabled = false ;
					balanceTexture.enabled = false ;
					tiltSensitivity = PlayerPrefs.GetFloat("TiltSensitivity",0.5f);
				}
			}
		}
		
		
		//Time-Attack mode :
		timer.pixelOffset = new Vector2(Screen.width/2,Screen.height-10);
		
		timerSystemStartTime = Time.time ;
		// Shows the full countdown before the start, for example 60 → "60.0s".
		string time = string.Format("{0:00}.{1:0}s", Mathf.Floor(timerStartTime), 0);
		
		isInTrainingMode = false ;
		// Training mode has no clock text and counts as Career for every later gameMode check.
		if(timerStartTime == 0){
			time = string.Empty ;
			isInTrainingMode = true ;
			gameMode = GameMode.Career ;
		}else{
			
			// Time attack is chosen for any "GameMode" pref other than 0. Only then are the
			// medalsOk overlays built, so medalsOk is null in Career.
			if(PlayerPrefs.GetInt("GameMode")==0){
				gameMode = GameMode.Career ;
			}else{
				gameMode = GameMode.TimeAttack ;
				medalsOk = new GUITexture[3] ;
				GameObject okmedal1 = new GameObject("okmedal1");
				okmedal1.AddComponent("GUITexture");
				medalsOk[0] = okmedal1.guiTexture ;
				medalsOk[0].texture = medalOk.texture ;
				medalsOk[0].transform.position = new Vector3(0,0,2) ;
				// A zero x/y scale lets pixelInset alone set the texture's size on screen.
				medalsOk[0].transform.localScale = new Vector3(0,0,1) ;
				medalsOk[0].color = medalOk.color ;
				
				GameObject okmedal2 = new GameObject("okmedal2");
				okmedal2.AddComponent("GUITexture");
				medalsOk[1] = okmedal2.guiTexture ;
				medalsOk[1].texture = medalOk.texture ;
				medalsOk[1].transform.position = new Vector3(0,0,2) ;
				medalsOk[1].transform.localScale = new Vector3(0,0,1) ;
				medalsOk[1].color = medalOk.color ;
				
				
				medalsOk[2] = medalOk ;
				
				DisplayMedals() ;
				// Lists the medal limits before the start, for example "1:50s   2:55s   3:60s".
				time = "1:"+goldTime.ToString()+"s   2:"+silverTime.ToString()+"s   3:"+bronzeTime.ToString()+"s" ;
				
			}
			
			
		}
		timer.text = time ;
		
		
		
		
		//Pause menu
		int pauseMenuWidth = (int)(0.6f*Screen.width) ;
		int pauseMenuHeight = (int)(0.63f*Screen.height) ;
		int menuMarginBottom = Screen.height/2-pauseMenuHeight/2;
		
		pauseMenuBackground.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		pauseMenuBackground.color = new Color(1f,1f,1f,0.097f) ;
		
		int buttonOffset = pauseMenuHeight/13;
		// Each button is three gaps tall. The width is capped at four times that height so the
		// button keeps a 4:1 shape at most.
		pauseMenuHeight = 3*buttonOffset;
		if(4*pauseMenuHeight < pauseMenuWidth){
			pauseMenuWidth = 4*pauseMenuHeight;
		}
		
		int menuMarginLeft = Screen.width/2-pauseMenuWidth/2;
		
		
		resumeBtn.pixelInset = new Rect (menuMarginLeft,menuMarginBottom+buttonOffset,pauseMenuWidth,pauseMenuHeight) ;
		// With the example numbers the buttons stack upward at y 150, 274 and 398.
		restartBtn.pixelInset = new Rect (menuMarginLeft,menuMarginBottom+2*buttonOffset+pauseMenuHeight,pauseMenuWidth,pauseMenuHeight) ;
		mainMenuBtn.pixelInset = new Rect (menuMarginLeft,menuMarginBottom+3*buttonOffset+2*pauseMenuHeight,pauseMenuWidth,pauseMenuHeight) ;
		// The next-level button shares the resume button's rect. Update checks whether it is
		// enabled to tell the two apart.
		nextLevelBtn.pixelInset = new Rect (menuMarginLeft,menuMarginBottom+buttonOffset,pauseMenuWidth,pauseMenuHeight) ;
		
		pauseMenuBackground.enabled = false;
		resumeBtn.enabled = false;
		restartBtn.enabled = false;
		mainMenuBtn.enabled = false;
		nextLevelBtn.enabled = false;
		
		notificationArea.pixelOffset = new Vector2(Screen.width/2,menuMarginBottom-10);
		notificationArea.text = string.Empty ;
		notificationArea.enabled = false ;
		
		
		// Requires a child named "BikeAndPiloteContainer", which respawn and restart also destroy
		// and recreate under that name.
		startBikeState = new bikeState(transform.Find("BikeAndPiloteContainer").position,transform.Find("BikeAndPiloteContainer").rotation );
		respawnPosition = startBikeState.Position ;
		
		//LOAD SETTINGS
		
		//sound effects
		if(PlayerPrefs.GetInt("Effects",1)==1){
			isSoundEnable = true ;
		}else{
			isSoundEnable = false ;
		}
		
		// Every AudioSource is added to this same game object, one per clip, so the sounds can
		// overlap.
		as_crossingFinishLine = gameObject.AddComponent<AudioSource>();
		as_crossingFinishLine.clip = this.crossingFinishLineAc;
		as_crossingFinishLine.volume = 1f;
		
		as_bipSimple = gameObject.AddComponent<AudioSource>();
        as_bipSimple.clip = this.bipSimpleAC;
        as_bipDouble = gameObject.AddComponent<AudioSource>();
        as_bipDouble.clip = this.bipDoubleAC;
        as_bipEnd = gameObject.AddComponent<AudioSource>();
        as_bipEnd.clip = this.bipEndAC;
		as_bipEnd.volume = 0.12f ;
        as_motorFx = gameObject.AddComponent<AudioSource>();
        as_motorFx.clip = this.motorFxAC;
		// 0.54 is the idle pitch. UpdateMotorFx moves the pitch between this value and the
		// acceleration ceilings.
		as_motorFx.pitch = 0.54f;
		as_motorFx.loop = true;
		as_medalFailed = gameObject.AddComponent<AudioSource>();
		as_medalFailed.clip = this.medalFailedAc;
		
		// The engine loop only starts when sound is on, although pitch and volume are still
		// changed later.
		if(isSoundEnable){
		as_motorFx.Play();
		}
		as_pilotGrunt = gameObject.AddComponent<AudioSource>();
        as_pilotGrunt.clip = this.pilotGruntAC;
        
		
		is30sTimerSoundPlayed = false;
		is3sTimerSoundPlayed = false;
		is2sTimerSoundPlayed = false;
		is1sTimerSoundPlayed = false;
		isWooHooPlayed = false;
		isStartSoundPlayed = false ;
		isGoldMedalFailedSoundPlayed = false ;
		isSilverMedalFailedSoundPlayed = false ;
		isBronzeMedalFailedSoundPlayed = false ;
		
		isTimeOut = false ;
		isEatingEarth = false ;
		
		
		
		
		
		// The "Physics" pref defaults to 0 (Arcade). Arcade also adds direct frame torque when the
		// pilot leans, in FixedUpdate.
		if(PlayerPrefs.GetInt("Physics",0)==0){
			physicsType = PhysicsType.Arcade;
			activeJointMotor.force = 1.174f ;
			activeJointMotor.targetVelocity = 1071.8f;
			
			boostJointMotor.force = 0.579f ;
			boostJointMotor.targetVelocity = 1603f;
			
		}else{
			physicsType = PhysicsType.Simulation;
			activeJointMotor.force = 1.13f ;
			activeJointMotor.targetVelocity = 1030f;
			
			boostJointMotor.force = 0.53f ;
			boostJointMotor.targetVelocity = 1530f;
		}
		
		
		// Must exist before any physical object calls addPhysicalObject.
		physicalObjects = new List<physicalObjectBehavior>() ;
	}
	
	
	// Use this for initialization
	void Start () {
		
		//Calculate Center of mass to give the illusion of movement when bike is tilting 
		centerOfMassOriginalPosition = frame.rigidbody.centerOfMass;
		
		// SetPauseMode sets the global time scale to 0, and the value persists across scene loads,
		// so it is reset here.
		Time.timeScale = 1f ;
		
	}


	/// <summary>
	/// Recomputes the input flags each physics step, then sets the wheel motors and friction, the
	/// pilot lean and the center of mass. It is skipped entirely outside Play and
	/// WaitingToCrossLine.
	/// </summary>
	void FixedUpdate () {
		
		if(gameState == GameState.Play || gameState == GameState.WaitingToCrossLine){
			
			
			//Get active control
			isAccelerating = false;
			isBraking = false;
			isBalancing = false;
			isBalancingRight = false;
			isBalancingLeft = false;
			
			
			//Desktop keys for debuging
			if(Input.GetKey(KeyCode.UpArrow)){
				isAccelerating = true ;
			}else{
				if(Input.GetKey(KeyCode.DownArrow)){
					isBraking = true ;
				}
			}
			
			if(Input.GetKey(KeyCode.LeftArrow)){
				isBalancingLeft = true ;
				isBalancing = true ;
			}else{
				if(Input.GetKey(KeyCode.RightArrow)){
					isBalancingRight = true ;
					isBalancing = true;
				}
			}
			
			
			
			// Each live touch maps to one control in priority order: brake, accelerate, then
			// balance. Several touches can set several flags.
			foreach( Touch theTouch in Input.touches ){
				
				if(theTouch.phase!=TouchPhase.Canceled && theTouch.phase!=TouchPhase.Ended){
					if(brakeTexture.HitTest(theTouch.position)){
						isBraking = true ;
					}else{
						if(accelerationTexture.HitTest(theTouch.position)){
							isAccelerating = true ;
						}else{
							
							if(controlType == Controls.PROGRESSIVE && balanceTexture.HitTest(theTouch.position)){
								isBalancing = true ;

                            	// The joystick follows the finger's x, clamped to its bounds,
                            	// while y stays fixed at 10. The offset is from the rect's center
                            	// back to its left edge; the position divides by 0.7 × 220 − 4 =
                            	// 150. For example, the right bound 198 gives (198 + 110 − 211) /
                            	// 150 ≈ 0.65.
                            	Vector2 guiJoyPos = new Vector2(theTouch.position.x - joy_guiTouchOffset.x, theTouch.position.y - joy_guiTouchOffset.y);
								
								balanceTexture.pixelInset = new Rect(Mathf.Clamp(guiJoyPos.x, joy_guiBoundaryMin, joy_guiBoundaryMax),10,balanceTexture.pixelInset.width, balanceTexture.pixelInset.height) ;
                            	joy_CurrentPosition = Mathf.Clamp((balanceTexture.pixelInset.x + joy_guiTouchOffset.x - joy_guiCenter) / (balanceTexture.pixelInset.width*0.7f-4), -1, 1);
							}else{
								if(controlType == Controls.ARROWS && balanceLeftTexture.HitTest(theTouch.position)){
									isBalancingLeft = true ;
									isBalancing = true ;
								}else{
									if(controlType == Controls.ARROWS && balanceRightTexture.HitTest(theTouch.position)){
										isBalancingRight = true ;
										isBalancing = true ;
									}
								}
							}
						}
					}
				}
			}
			
			
			//Reset joystick (because there is no control over the polygon texture it hovers the joypad while it's stopped)
			if(controlType == Controls.TILT){
				isBalancing = true ;
			}else{
				if(controlType == Controls.PROGRESSIVE && !isBalancing ){
					balanceTexture.pixelInset = joy_defaultRect ;
				}
			}
			
			
			//Define actions to apply
			if(isAccelerating){
				
				//remove front motor to accelerate + free friction
				if(isFrontMotorEnable){
					frontWheel.hingeJoint.motor = inactiveJointMotor ;
					frontWheel.collider.material.staticFriction = frontWheelStaticFriction ;
					frontWheel.collider.material.dynamicFriction = frontWheelStaticFriction ;
					frontWheel.collider.material.frictionCombine = PhysicMaterialCombine.Minimum;
					isFrontMotorEnable = false ;
				}
				
				//Apply torque to back wheel only if it is grounded
				//otherwise it will spinn around and result in an inconsistent physic behaviour (less control and contact with the floor)
				if(isBackWheelGrounded){
					
					if(motorState == motorStateEnum.acceleration && backWheel.rigidbody.velocity.z > motorTransitionSpeed ){
						
						backWheel.hingeJoint.motor = boostJointMotor ;
						motorState = motorStateEnum.boost ;
						as_motorFx.pitch -= 0.4f;
						
					}else{
						
						if(motorState == motorStateEnum.braking || motorState == motorStateEnum.free ){
							backWheel.hingeJoint.motor = activeJointMotor ;
							motorState = motorStateEnum.acceleration ;
						}else{
							if(motorState == motorStateEnum.boost && backWheel.rigidbody.velocity.z < motorTransitionSpeed ){
								backWheel.hingeJoint.motor = activeJointMotor ;
								motorState = motorStateEnum.acceleration ;
								as_motorFx.pitch += 0.4f;				
							}
						}
					}
				}else{
					// In the air the motor is removed and the wheel is only rotated visually, 160
					// degrees per 0.02 s step.
					if(motorState != motorStateEnum.free ){
						backWheel.hingeJoint.motor = inactiveJointMotor ;
						motorState = motorStateEnum.free ;	
					}
					backWheel.Rotate(Vector3.forward * Time.fixedDeltaTime * backWheelMaxRPM);
				}
				
				
			} else if(isBraking){
				
				//Purpose is to block the vehicule at the end of the run by blocking the rotation of wheels
				//From the player point of view it means that vehicule should stop (like if we had tyres rubbering on the ground)
				
				if(Mathf.Abs(frontWheel.rigidbody.angularVelocity.x) < 0.7f){
					if(Mathf.Abs(backWheel.rigidbody.angularVelocity.x) < 0.7f){
						frontWheel.rigidbody.angularVelocity = Vector3.zero ;//Stop the rotation of the plane
						backWheel.rigidbody.angularVelocity = Vector3.zero ;
					}
				}
				
				
				
				//With simulated brake on front wheel
				if(!isFrontMotorEnable){
					//The difference between acceleration and braking is the management of the frontWheel 
					frontWheel.hingeJoint.motor = brakeJointMotor ;
					//Adding frictions to the wheel (doing it once (when we start braking) will keep it constantly applied and will modify the physic result
					frontWheel.collider.material.staticFriction = 75f ;
					frontWheel.collider.material.dynamicFriction = 0.8f ;
					frontWheel.collider.material.frictionCombine = PhysicMaterialCombine.Maximum;
					isFrontMotorEnable = true ;
				}
				
				//back wheel braking
				if(motorState != motorStateEnum.braking){
					backWheel.hingeJoint.motor = brakeJointMotor ;
					motorState = motorStateEnum.braking ;
				}
			}else{
				// Coasting removes both brakes. The front wheel goes back to near-zero friction
				// with Average combine.
				if(isFrontMotorEnable){
					frontWheel.hingeJoint.motor = inactiveJointMotor ;
					frontWheel.collider.material.staticFriction = frontWheelStaticFriction ;
					frontWheel.collider.material.dynamicFriction = frontWheelStaticFriction ;
					frontWheel.collider.material.frictionCombine = PhysicMaterialCombine.Average;
					isFrontMotorEnable = false ;
				}
				if(motorState != motorStateEnum.free){
					backWheel.hingeJoint.motor = inactiveJointMotor ;
					motorState = motorStateEnum.free ;
				}
			}
			
			if(isBalancing){
				
				if(controlType==Controls.PROGRESSIVE){
					//The pilot translate his body by changing his seating position from back to front
					backToFront.normalizedTime = 0.5f + 0.5f*joy_CurrentPosition;
					
					//The bike reacts (if the player tilt left or right)
					if(physicsType == PhysicsType.Arcade ){
						// Arcade mode also applies frame torque of 12.25 × position, while
						// Simulation relies only on the center-of-mass shift below.
						frame.rigidbody.AddRelativeTorque(0f,0f, 7f * joy_CurrentPosition * 1.75f);
					}
					
				}else{
					if(controlType==Controls.ARROWS){
						if(isBalancingLeft){
							// Each step with an arrow held moves the lean by 0.17, so from neutral
							// 0.5 it reaches an end in 3 steps.
							backToFront.normalizedTime = Mathf.Clamp(backToFront.normalizedTime-0.17f,0f,1f);
							if(physicsType == PhysicsType.Arcade ){
								frame.rigidbody.AddRelativeTorque(0f,0f,-7f);				
							}
							
						}else{
							if(isBalancingRight){
								backToFront.normalizedTime = Mathf.Clamp(backToFront.normalizedTime+0.17f,0f,1f);
								if(physicsType == PhysicsType.Arcade ){
									frame.rigidbody.AddRelativeTorque(0f,0f,7f);	
								}
							}
						}
					}else{
						if(controlType == Controls.TILT){
							
							// With sensitivity 0.5 the factor is 2, so an accelerometer y of -0.3
							// gives 0.6. Values within ±0.12 are treated as zero so the lean does
							// not jitter.
							float value = Mathf.Clamp( -Input.acceleration.y*4f*tiltSensitivity,-1,1);// -1:forward, 1:backward
							
							
							if(Mathf.Abs(value) < 0.12) {
								value = 0;
							}
							
							
							
							backToFront.normalizedTime = 0.5f + 0.5f*value;
					
							if(physicsType == PhysicsType.Arcade ){
								frame.rigidbody.AddRelativeTorque(0f,0f, 7f*value);
							}
							
						}
					}
				}
				
				
			}else{
				// when the user stops balancing the bike the animation goes to middle normalized time)
				//(no movement)
				if(backToFront.normalizedTime != 0.5f){
					if(backToFront.normalizedTime > 0.5f){
						backToFront.normalizedTime = Mathf.Clamp(backToFront.normalizedTime-0.125f,0.5f,1f);
					}else{
						backToFront.normalizedTime = Mathf.Clamp(backToFront.normalizedTime+0.125f,0,0.5f);
					}
				}
				
			}
			
			
			
			//Apply the center of mass changes (to give the illusion of going ahead/behind when the pilot balance his). Should be after all the backToFront work (otherwise image is delayed)
			{
				float camZ;
				if(backToFront.normalizedTime<0.5f)
				{
					camZ = 1.78f ;
				}else{
					camZ = 1.48f ;
				}
				
				frame.rigidbody.centerOfMass = centerOfMassOriginalPosition - new Vector3(camZ*(backToFront.normalizedTime-0.5f),-0.28f*(backToFront.normalizedTime-0.5f),0) ;
			}

			
			
			
			
			
		}
	
	}
	
	/// <summary>
	/// Handles menu and HUD touches, the Escape key, the clocks and their sounds, the
	/// falling-penalty countdown and the engine pitch. It runs every frame, even while paused.
	/// </summary>
	void Update () {
	
		
		
		
		foreach( Touch theTouch in Input.touches ){
			
			// Only touches that just began count, so holding a finger on a button does not repeat
			// the action.
			if( theTouch.phase == TouchPhase.Began ){
				
				
				if(pauseTexture.HitTest(theTouch.position)){
					if(gameState == GameState.WaitingToCrossLine || gameState == GameState.Play){
						SetPauseMode(true) ;
					}
					
				}
				
				if(backToPreviousCheckPointTxt.HitTest(theTouch.position)){
					if(gameState == GameState.WaitingToCrossLine || gameState == GameState.Play){
						GoBackToPreviousCheckpoint() ;
					}
					
				}
				
				
				if(gameState == GameState.Pause || gameState == GameState.Over || gameState == GameState.Success){
					if(restartBtn.HitTest(theTouch.position)){
						// Unpausing first restores the time scale to 1. RestartLevel then
						// overwrites the restored state with WaitingToCrossLine.
						SetPauseMode(false) ;
						RestartLevel() ;
					}else{
						if(mainMenuBtn.HitTest(theTouch.position)){
							ExitAndGoToMainMenu() ;
						}else{
							if(gameState == GameState.Pause && resumeBtn.HitTest(theTouch.position)){
								SetPauseMode(false) ;
							}else{
								if(nextLevelBtn.HitTest(theTouch.position) && nextLevelBtn.enabled ){
									if(gameState == GameState.Success || gameState == GameState.Over ){
										
										// Increments the level name's last character, for example
										// "Competition3" → "Competition4". A final "9" gives
										// "…10", and a non-digit makes int.Parse throw.
										int levelNumber =  int.Parse(Application.loadedLevelName[Application.loadedLevelName.Length-1].ToString());
										levelNumber++;
										Application.LoadLevel(Application.loadedLevelName.Remove(Application.loadedLevelName.Length-1)+levelNumber.ToString());
									}
								}
							}
						}
					}
					
				}							
			}
		}
		
		// Escape pauses from the playable states and resumes from Pause. In other states it has no
		// effect.
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(gameState == GameState.WaitingToCrossLine || gameState == GameState.Play){
				SetPauseMode(true) ;
			}else{
				if(gameState == GameState.Pause){
					SetPauseMode(false) ;		
				}
			}
		}
		
		
		//TIMER
		bool isChrono = true ;
		string timerDisplayed = string.Empty ;
		if(!isInTrainingMode){
			timerDisplayed = "\nPenalty: " ;
			// The clock runs in Play and during a fall that started in Play. Before the start line
			// its text stays as set in Awake.
			if(gameState == GameState.Play || (gameState == GameState.FallingPause && lastGameState == GameState.Play)){
				float timerCurrentTime = Time.time-timerSystemStartTime;
				string time = string.Empty;
				
				if(gameMode == GameMode.TimeAttack ){
					float t = timerCurrentTime ;
					// Time-attack format: 75.34 s gives "1'15.3s" and 12.7 s gives "12.7s". Beyond
					// 600 s the text is fixed.
					if(t>60f && t<=600f){
						int minutes = (int)Mathf.Floor(t/60f) ;
						time = string.Format("{0:0}'{1:00}.{2:0}s", minutes, Mathf.Floor(t-60*minutes), Mathf.Floor(t*10 % 10));
					}else{
						if(t>600f){
							time = "What are you doing??";
						}else{
							time = string.Format("{0:00}.{1:0}s", Mathf.Floor(t), Mathf.Floor(t*10 % 10));
						}
					}
				}else{
					// Career counts down from timerStartTime. For example, 60 − 12.7 gives
					// "47.3s".
					float t = timerStartTime - timerCurrentTime ;
					
					
					
					time = string.Format("{0:00}.{1:0}s", Mathf.Floor(t), Mathf.Floor(t*10 % 10));
					
				}
				timer.text = time ;
				
				
				//Timer sound effects
				if(isSoundEnable || gameMode == GameMode.TimeAttack){
					if(gameMode == GameMode.Career ) {
						float t = timerStartTime - timerCurrentTime ;
						
						
					
						if(t < 4f){
							// CeilToInt makes each beep fire during the second before the count
							// reaches it. For example, t = 2.4 rounds to 3.
							if(Mathf.CeilToInt(t)==3 && !is3sTimerSoundPlayed){
								as_bipSimple.Play();
								is3sTimerSoundPlayed = true ;
							}else{
								if(Mathf.CeilToInt(t)==2 && !is2sTimerSoundPlayed){
									as_bipSimple.Play();
									is2sTimerSoundPlayed = true ;
								}else{
									if(Mathf.CeilToInt(t)==1 && !is1sTimerSoundPlayed){
									as_bipSimple.Play();
									is1sTimerSoundPlayed = true ;
									}
									
								}
							}
						}else{
							// The double beep fires while t is in (29, 30].
							if(Mathf.CeilToInt(t)==30 && !is30sTimerSoundPlayed){
								as_bipDouble.Play();
								is30sTimerSoundPlayed = true ;
							}
						}
					}else{
						float t = timerCurrentTime ;
						// A medal is lost when the whole elapsed seconds equal its limit. For
						// example, goldTime 50 fires for t in [50, 51). Each one-shot flag lets
						// the next medal be checked in a later frame.
						if(t>goldTime-1){
							if(Mathf.Floor(t)==goldTime && !isGoldMedalFailedSoundPlayed){
								isGoldMedalFailedSoundPlayed = true ;
								if(isSoundEnable){
								as_medalFailed.Play();
								}
								medalGold.enabled = false;
								medalsOk[0].enabled = false;
							}else{
								if(Mathf.Floor(t)==silverTime && !isSilverMedalFailedSoundPlayed){
									isSilverMedalFailedSoundPlayed = true ;
									if(isSoundEnable){
									as_medalFailed.Play();
									}
									medalSilver.enabled = false;
									medalsOk[1].enabled = false;
								}else{
									if(Mathf.Floor(t)==bronzeTime && !isBronzeMedalFailedSoundPlayed){
										isBronzeMedalFailedSoundPlayed = true ;
										if(isSoundEnable){
										as_medalFailed.Play();
										}
										medalBronze.enabled = false;
										medalsOk[2].enabled = false;
									}
								}
							}
						}
					}
				}
				
				
				
				// gameState is set to Over before SetPauseMode so that method keeps Over instead
				// of saving it as lastGameState. The time scale stays 1 and the end menu with
				// restart appears. It is set to Over again after the call.
				if((timerStartTime - timerCurrentTime) < 0 && gameMode == GameMode.Career){
					if(isSoundEnable){
					as_bipEnd.Play();
					}
					isTimeOut = true ;	
					timer.text = "TIME OUT!" ;
					removeMotor() ;
					gameState = GameState.Over ;
					SetPauseMode(true);
					gameState = GameState.Over ;
					
					isChrono = false ;
					
					backToPreviousCheckPointTxt.enabled = false ;
				}
				
			}
		}else{
			// Training mode has no clock, so the fall countdown replaces the timer text with its
			// own prompt.
			if(gameState == GameState.FallingPause){

				if(isChrono){
				timer.text = string.Empty ;
				timerDisplayed = "Try again!!\nStarting in " ;
				}
				
			}
			
		}
		
		// Strips any text after the first newline, then appends the penalty countdown. For
		// example, with 3 s and 0.4 s elapsed, t = 2.6 shows "3s". Nothing is appended for t in
		// (-1, 0], and the bike respawns once t < 0.
		if(gameState == GameState.FallingPause ){
			if(isChrono){
			float timerCurrentTime = Time.time-penaltyStartTime;
				
			float t = penaltyTime - timerCurrentTime ;
				
				timer.text = timer.text.Split('\n')[0] ;
				if(Mathf.CeilToInt(t) != 0 ){
					timer.text += timerDisplayed+ Mathf.CeilToInt(t).ToString()+"s" ;
				}
				
				if(t<0){
					RespawnBikeAndPilot() ;
					pauseTexture.enabled = true ;
				}
			}
		}
		
		
		
		// Runs whatever the game state, so the engine pitch still eases toward idle after the
		// level ends.
		UpdateMotorFx() ;
		
		
		
		
		
		
	}
	
	
	
	/// <summary>
	/// true hides the driving controls and shows the menu. It saves the state as lastGameState
	/// unless the level has ended. false restores lastGameState and the controls. Only the Pause
	/// state stops time, so Success and Over keep physics running behind the menu.
	/// </summary>
	void SetPauseMode(bool _pause){
		
		
		if(_pause){
			
			if(gameState !=GameState.Success && gameState !=GameState.Over){
				lastGameState = gameState ;
				gameState = GameState.Pause ;
			}
			as_motorFx.volume = 0.25f;
			
			accelerationTexture.enabled = false ;
			pauseTexture.enabled = false ;
			backToPreviousCheckPointTxt.enabled = false ;
			brakeTexture.enabled = false ;
			if(controlType == Controls.PROGRESSIVE ){
				balanceTexture.enabled = false ;
			}else{
				if(controlType == Controls.ARROWS ){
					balanceLeftTexture.enabled = false ;
					balanceRightTexture.enabled = false ;
				}
			}
			
			
		}else{
			// Unpausing always restores lastGameState, including when it is called just before a
			// restart.
			gameState = lastGameState ;
			as_motorFx.volume = 1f;
			
			accelerationTexture.enabled = true ;
			pauseTexture.enabled = true ;
			backToPreviousCheckPointTxt.enabled = true ;
			brakeTexture.enabled = true ;
			
			if(controlType == Controls.PROGRESSIVE ){
				balanceTexture.enabled = true ;
			}else{
				if(controlType == Controls.ARROWS ){
					balanceLeftTexture.enabled = true ;
					balanceRightTexture.enabled = true ;
				}
			}
			
			
		}
		
		if(gameState == GameState.Pause){
			Time.timeScale = 0f ;
		}
		else{
			Time.timeScale = 1f ;
		}
		
		
		// The levels whose names end in "Competition7" or "Training3" get a closing message
		// instead of a next-level button.
		if(gameState == GameState.Success){
			if(!Application.loadedLevelName.EndsWith("Competition7") && !Application.loadedLevelName.EndsWith("Training3")){
				nextLevelBtn.enabled = true ;
				if(gameMode == GameMode.Career){
					timer.text = "Level completed!";
				}else{
					// The time-attack result keeps the final clock text with a prefix, added once
					// thanks to isLevelFinished.
					if(!isLevelFinished){
						timer.text = "Completed in "+timer.text ;
						isLevelFinished=true;
					}
				}
			}else{
				if(Application.loadedLevelName.EndsWith("Competition7")){
					
					if(gameMode == GameMode.Career){
					timer.text = "The competition is finished!";
					}else{
						timer.text = "This chapter is finished!";
					}
					
				}else{
					timer.text = "The training is finished!";
				}
			}
			
			as_motorFx.pitch = 0.54f;
		}else{
			if(gameState == GameState.Over){
				
				as_motorFx.pitch = 0.54f;
				if(!Application.loadedLevelName.EndsWith("Competition7") && !Application.loadedLevelName.EndsWith("Training3")){
				nextLevelBtn.enabled = true ;
				}
				
			}else{
					// Resume shows only for a real pause. Success and Over offer restart, main
					// menu and possibly next level.
					resumeBtn.enabled = _pause;
			}
		}
		
		
		pauseMenuBackground.enabled = _pause;
		restartBtn.enabled = _pause;
		mainMenuBtn.enabled = _pause;
	
	}
	/// <summary>
	/// Loads the scene named "Menu". The time scale was already reset to 1 by the caller's pause
	/// handling only if it went through SetPauseMode(false).
	/// </summary>
	void ExitAndGoToMainMenu(){
		Application.LoadLevel("Menu");
	
	}
	
	/// <summary>
	/// Ends a fall penalty. It resets the movable objects, restores the saved state, restores the
	/// pilot's colliders and replaces the whole bike with a fresh clone near the last checkpoint,
	/// then rewires every reference to it.
	/// </summary>
	void RespawnBikeAndPilot(){
		
		foreach(physicalObjectBehavior po in physicalObjects){
			po.ResetPositionAndOrientation();
		}
		
		
		gameState = lastGameState ;
		
        // Makes the pilot's head, body and forearm colliders solid again. Any missing bone path
        // returns null and throws on .collider.
        if (pilot != null) {
            Component head = pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2/m11Bip Spine3/m11Bip Neck/m11Bip Head");
            Component body = pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2");
            Component RArm = pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2/m11Bip Spine3/m11Bip Neck/m11Bip R Clavicle/m11Bip R UpperArm/m11Bip R Forearm");
            Component LArm = pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2/m11Bip Spine3/m11Bip Neck/m11Bip L Clavicle/m11Bip L UpperArm/m11Bip L Forearm");

            head.collider.isTrigger = false ;
            body.collider.isTrigger = false;
            LArm.collider.isTrigger = false;
            RArm.collider.isTrigger = false;
        }
		
		//Destroy the bike
		Destroy(transform.Find("BikeAndPiloteContainer").gameObject);
		
		
		//Recreate it and setting component correctly 
		
		Transform clone = (Transform) Instantiate(bikeAndPilotPrefab) ;
		clone.parent = transform ;
		clone.name = "BikeAndPiloteContainer" ;
		
		
		
		
		
		// Keeps the start x and rotation but uses the checkpoint's y and z, moved back 1.4. For
		// example, a checkpoint at z 120 puts the bike at 118.6.
		clone.position = new Vector3(startBikeState.Position.x,respawnPosition.y,respawnPosition.z-1.4f);
		clone.rotation = startBikeState.Rotation ;
		
		backWheel = clone.Find("tb_BackWheel");
		frontWheel = clone.Find("tb_FrontWheel");
		pilot = clone.Find("tb_Frame/piloteAxis");
		frame = clone.Find("tb_Frame");
		
		// The clone has its own animation, so the lean state must be configured again exactly as
		// in Awake.
		backToFront = pilot.animation["backToFront"];
		backToFront.speed = 2f ;
		backToFront.normalizedSpeed = 0f;
		backToFront.wrapMode = WrapMode.ClampForever ;
		backToFront.weight = 0.95f;
		backToFront.layer = 1 ;
		backToFront.enabled = true ;
		
		// The wheel scripts in the clone get a reference back to this controller.
		backWheel.GetComponent<rearWheelCollisions>().bikeControllerScriptObject = this ;
		frontWheel.GetComponent<frontWheelCollisions>().bikeControllerScriptObject = this ;
		
		Camera.main.GetComponent<SmoothFollowP>().target = clone.Find("tb_Frame/piloteAxis/CameraAxis");
		
		// Reset to the start so that HandleCheckpoint, which keeps only a larger z, records the
		// same checkpoint again when the bike, placed behind it, crosses it.
		respawnPosition = startBikeState.Position ;
		isEatingEarth = false ;
		// The fresh joints carry none of this controller's motors, so the state fields go back to
		// match them.
		motorState = motorStateEnum.free ;
		isFrontMotorEnable = false ;
		
		pauseTexture.enabled = true ;
		backToPreviousCheckPointTxt.enabled = true ;
		
	}
	/// <summary>
	/// Full restart: it replaces the bike at the start pose, returns to WaitingToCrossLine, resets
	/// the clock text, every one-shot flag, the movable objects and, in time attack, the medal row.
	/// </summary>
	void RestartLevel(){
		
		if (pilot != null) {
            Component head = pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2/m11Bip Spine3/m11Bip Neck/m11Bip Head");
            Component body = pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2");
            Component RArm = pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2/m11Bip Spine3/m11Bip Neck/m11Bip R Clavicle/m11Bip R UpperArm/m11Bip R Forearm");
            Component LArm = pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2/m11Bip Spine3/m11Bip Neck/m11Bip L Clavicle/m11Bip L UpperArm/m11Bip L Forearm");

            head.collider.isTrigger = false;
            body.collider.isTrigger = false;
            LArm.collider.isTrigger = false;
            RArm.collider.isTrigger = false;
        }
		//Destroy the bike
		Destroy(transform.Find("BikeAndPiloteContainer").gameObject);
		
		
		
		
		//Recreate it and setting component correctly 
		
		Transform clone = (Transform) Instantiate(bikeAndPilotPrefab) ;
		clone.parent = transform ;
		clone.name = "BikeAndPiloteContainer" ;
		clone.position = startBikeState.Position ;
		clone.rotation = startBikeState.Rotation ;
		
		backWheel = clone.Find("tb_BackWheel");
		frontWheel = clone.Find("tb_FrontWheel");
		pilot = clone.Find("tb_Frame/piloteAxis");
		frame = clone.Find("tb_Frame");
		
		// The clock does not run until the START checkpoint switches the state to Play.
		gameState = GameState.WaitingToCrossLine;
		
		backToFront = pilot.animation["backToFront"];
		backToFront.speed = 2f ;
		backToFront.normalizedSpeed = 0f;
		backToFront.wrapMode = WrapMode.ClampForever ;
		backToFront.weight = 0.95f;
		backToFront.layer = 1 ;
		backToFront.enabled = true ;
		
		backWheel.GetComponent<rearWheelCollisions>().bikeControllerScriptObject = this ;
		frontWheel.GetComponent<frontWheelCollisions>().bikeControllerScriptObject = this ;
		
		string time = string.Format("{0:00}.{1:0}s", Mathf.Floor(timerStartTime), 0);
		if(isInTrainingMode ){
			timer.text = string.Empty ;
		}else{
			timer.text = time ;
		}
		
		// Time attack overwrites the countdown text with the medal limits.
		if(gameMode == GameMode.TimeAttack ){
			timer.text = "1:"+goldTime.ToString()+"s   2:"+silverTime.ToString()+"s   3:"+bronzeTime.ToString()+"s" ;
		}
		
		
		Camera.main.GetComponent<SmoothFollowP>().target = clone.Find("tb_Frame/piloteAxis/CameraAxis");
		
		respawnPosition = startBikeState.Position ;
		
		
		nextLevelBtn.enabled = false ;
		
		
		is30sTimerSoundPlayed =false;
		is3sTimerSoundPlayed = false;
		is2sTimerSoundPlayed =false;
		is1sTimerSoundPlayed =false;
		isWooHooPlayed =false;
		isStartSoundPlayed = false;
		isGoldMedalFailedSoundPlayed = false;
		isSilverMedalFailedSoundPlayed = false;
		isBronzeMedalFailedSoundPlayed = false;
		isTimeOut = false;
		isEatingEarth = false ;
		motorState = motorStateEnum.free ;
		isFrontMotorEnable = false ;
		
		notificationArea.text = string.Empty ;
		notificationArea.enabled = false ;
		
		pauseTexture.enabled = true ;
		backToPreviousCheckPointTxt.enabled = true ;
		
		//Replace all mobile objects
		foreach(physicalObjectBehavior po in physicalObjects){
			po.ResetPositionAndOrientation();
		}
		
		// DisplayMedals moves the medals back to their row, which a finish may have moved, then
		// re-enables them and marks the best medal already stored.
		if(gameMode == GameMode.TimeAttack ){
			medalGold.enabled = false;
			medalSilver.enabled = false;
			medalBronze.enabled = false;
			
			medalOk.enabled = false;
			DisplayMedals();
			
		}
		
		isLevelFinished = false;
		
	}
	
	/// <summary>
	/// A player-chosen return to the last checkpoint. It works like a fall, but the penalty is 1.25
	/// s and no grunt plays.
	/// </summary>
	void GoBackToPreviousCheckpoint(){
		
		if(gameState != GameState.Over && gameState != GameState.Success){
			
			removeMotor() ;
			penaltyStartTime = Time.time;
			lastGameState = gameState ; 
			gameState = GameState.FallingPause;
			pauseTexture.enabled = false ;
			backToPreviousCheckPointTxt.enabled = false ;
			
			
		}
		// These are set even after the level ended, which blocks later checkpoint handling until a
		// restart.
		isEatingEarth = true ;
		penaltyTime = 1.25f;
		
	}
	
	/// <summary>
	/// Called when the pilot falls. The guard on FallingPause keeps repeated reports from
	/// restarting the penalty or overwriting lastGameState with FallingPause.
	/// </summary>
	public void HandleFalling(){
		
		if(isSoundEnable){
		as_pilotGrunt.Play();
		}
		
		if(gameState != GameState.Over && gameState != GameState.Success && gameState != GameState.FallingPause){
			removeMotor() ;
			penaltyStartTime = Time.time;
			lastGameState = gameState ; 
			gameState = GameState.FallingPause;
			pauseTexture.enabled = false ;
			backToPreviousCheckPointTxt.enabled = false ;
			// A fall always uses the 3 s penalty, undoing the shorter value a checkpoint return
			// may have set.
			penaltyTime=3f;
		}
		isEatingEarth = true ;
		
	}
	
	/// <summary>
	/// Ignored during a fall. It records the furthest checkpoint, starts the clock at START (only
	/// from WaitingToCrossLine), and at FINISH, unless time ran out, ends the level, saves progress
	/// and awards the time-attack medal.
	/// </summary>
	public void HandleCheckpoint(Vector3 _cpPosition,CheckpointType _checkpointType){
		
		if(!isEatingEarth){
			
			// Only a larger z moves the respawn point, so going back over an earlier checkpoint
			// never moves it backward.
			if(_cpPosition.z > respawnPosition.z){
				respawnPosition = _cpPosition ;
			}
				
			if(_checkpointType == CheckpointType.START ){
				
				if(gameState == GameState.WaitingToCrossLine ){
					timerSystemStartTime = Time.time ;
					gameState = GameState.Play ;
					
					if( isSoundEnable && !isStartSoundPlayed){
						isStartSoundPlayed = true ;
						as_bipSimple.Play();
					}
				}
				
				
			}else{
				if( _checkpointType == CheckpointType.FINISH && !isTimeOut){
					if( isSoundEnable && !isWooHooPlayed){
						isWooHooPlayed = true ;
						as_crossingFinishLine.Play();
						if(gameMode == GameMode.TimeAttack){
							as_bipSimple.Play();
						}
					}
					
					// Success is set before SetPauseMode so that method shows the end menu instead
					// of storing a Pause. It is set again afterward.
					gameState = GameState.Success ;
					SetPauseMode(true);
					gameState = GameState.Success ;
					backWheel.hingeJoint.motor = inactiveJointMotor ;
					isAccelerating=false;
					
					if(gameMode == GameMode.Career){
						// Checked before this level is saved as done, because the unlock test
						// requires this level to still read 0 in the prefs.
						string levelUnlocked = isThereSomethingUnlocked();
						if(levelUnlocked != string.Empty){
							notificationArea.enabled = true;
							notificationArea.text = levelUnlocked;
						}
						
						PlayerPrefs.SetInt(Application.loadedLevelName,1);
						
						
					}else{
						// A medal still shown has not been lost, so the first one enabled in gold,
						// silver, bronze order is the one won. Stored codes are 1 gold, 2 silver
						// and 3 bronze, and a code is only written if it is better than the stored
						// one.
						if(medalGold.enabled){
							notificationArea.enabled = true;
							notificationArea.text = "You win the Gold Medal!";
							PlayerPrefs.SetInt(Application.loadedLevelName+"Medal",1);
							medalBronze.enabled = false ;
							medalSilver.enabled = false ;
							medalsOk[1].enabled = false ;
							medalsOk[2].enabled = false ;
							
							int size = (int)pauseTexture.pixelInset.width ;
							
							
							// The won medal is redrawn at full pause-button size in the top-right
							// corner, with its overlay on the quarter nearest the corner.
							medalGold.pixelInset = new Rect(Screen.width-10-size,Screen.height-10-size,size,size);
							medalsOk[0].pixelInset = new Rect(Screen.width-10-size,Screen.height-10-size,size/2,size/2);
							medalsOk[0].enabled = true ;
						}else{
							if(medalSilver.enabled){
								notificationArea.enabled = true;
								notificationArea.text = "You win the Silver Medal!";
								if(PlayerPrefs.GetInt(Application.loadedLevelName+"Medal",0)!=1){
									PlayerPrefs.SetInt(Application.loadedLevelName+"Medal",2);
								}
								
								medalBronze.enabled = false ;
								medalsOk[2].enabled = false ;
								int size = (int)pauseTexture.pixelInset.width ;
								
								
								medalSilver.pixelInset = new Rect(Screen.width-10-size,Screen.height-10-size,size,size);
								medalsOk[1].pixelInset = new Rect(Screen.width-10-size,Screen.height-10-size,size/2,size/2);
								medalsOk[1].enabled = true ;
							}else{
								if(medalBronze.enabled){
									notificationArea.enabled = true;
									notificationArea.text = "You win the Bronze Medal!";
									int medal = PlayerPrefs.GetInt(Application.loadedLevelName+"Medal",0);
									if(medal!=1 && medal != 2){
										PlayerPrefs.SetInt(Application.loadedLevelName+"Medal",3);
									}
									
									
									int size = (int)pauseTexture.pixelInset.width ;
									
									medalBronze.pixelInset = new Rect(Screen.width-10-size,Screen.height-10-size,size,size);
									medalsOk[2].pixelInset = new Rect(Screen.width-10-size,Screen.height-10-size,size/2,size/2);
									medalsOk[2].enabled = true ;
								}	
							}
						}
						
					}
					
					backToPreviousCheckPointTxt.enabled = false ;
					
					PlayerPrefs.Save();
					
					
				}
			}
		}
		
		
		
		
	}
	
	/// <summary>
	/// Eases the engine pitch each frame: up 3/s to 2.45 when accelerating grounded, up 6/s to 2.58
	/// in the air, down 13/s when braking or 10/s when coasting, to 0.54. Limits get ±0.035 jitter.
	/// From 0.54, grounded acceleration reaches 2.45 in about 0.64 s.
	/// </summary>
	private void UpdateMotorFx(){
		if(isSoundEnable){
		float newMotorFx;
		
		if(isAccelerating){
			if(isBackWheelGrounded){
				newMotorFx = as_motorFx.pitch + Time.deltaTime*3 ;
				if(newMotorFx > 2.45){
					newMotorFx = 2.45f+Random.Range(-0.035f,0.035f) ;
				}
			}else{
				newMotorFx = as_motorFx.pitch + Time.deltaTime*6 ;
				if(newMotorFx > 2.58){
					newMotorFx = 2.58f+Random.Range(-0.035f,0.035f) ;
				}
			}
		}else{
			if(isBraking){
				newMotorFx = as_motorFx.pitch - Time.deltaTime*13 ;
				if(newMotorFx < 0.54){
					newMotorFx = 0.54f+Random.Range(-0.035f,0.035f) ;
				}
			}else{
				newMotorFx = as_motorFx.pitch - Time.deltaTime*10 ;
				if(newMotorFx<0.54){
					newMotorFx = 0.54f+Random.Range(-0.035f,0.035f) ;
				}
			}
			
		}
		as_motorFx.pitch = newMotorFx ;
		}
	}
	
	/// <summary>
	/// Switches off the back hinge motor itself. motorState is left unchanged, and respawn or
	/// restart replaces the joint anyway.
	/// </summary>
	private void removeMotor(){
		//when something happen that should stop the player animation (falling, end of track)
		backWheel.hingeJoint.useMotor = false ;
		isAccelerating = false ;
	}
	
	/// <summary>
	/// Splits the level name into a base without its last character, a level number from that last
	/// digit and a chapter digit at index 5. Both must be digits, or int.Parse throws. It returns a
	/// message only when this first completion completes the required set.
	/// </summary>
	private string isThereSomethingUnlocked()
	{
		{
			string basis = Application.loadedLevelName.Remove(Application.loadedLevelName.Length-1);
			char levelNumberChar = Application.loadedLevelName[Application.loadedLevelName.Length-1];
			int levelNumber =  int.Parse(levelNumberChar.ToString());
			int chapter = int.Parse(Application.loadedLevelName[5].ToString());
			
			
			if(isInTrainingMode)
			{
			int trainingLevelSucceed = 0 ;
			// Counts the other levels 0–3 of the same base that are marked done. Exactly 2 others
			// plus this new one trigger the message.
			for(int i = 0 ; i < 4 ; i++)
			{	
				if(i != levelNumber && PlayerPrefs.GetInt(basis+i,0)==1)
				{
					trainingLevelSucceed++;	
				}
			}
				
			if(trainingLevelSucceed == 2 && PlayerPrefs.GetInt(Application.loadedLevelName,0)==0)
			{
				
				return "Next competition unlocked!";
			}	
			
			return string.Empty ;
				
			}
			else
			{	
			
			int competitionLevelSucceed = 0 ;
			// Same count over levels 0–7. Exactly 5 others plus this new one unlock the next step,
			// and chapter 4 gets its own message.
			for(int i = 0 ; i < 8 ; i++)
			{	
				if(i != levelNumber && PlayerPrefs.GetInt(basis+i,0)==1)
				{
					competitionLevelSucceed++;	
				}
			}
				
			if(competitionLevelSucceed == 5 && PlayerPrefs.GetInt(Application.loadedLevelName,0)==0)
			{
				
				if(chapter == 4){
					return "Congratulations !!!";
					
				}
				return "Career Mode unlocked!";
			}	
				return string.Empty ;
			}
			
			
			
		}
	}	
	
	
	/// <summary>
	/// Lays out the three medals right-aligned at top-right. size is half the pause-button width,
	/// with 1.5 × size spacing. For example, arrowSize 139 gives size 34 and x = 960 − 153 = 807.
	/// It then marks the stored medal and every lesser one as already earned.
	/// </summary>
	private void DisplayMedals(){
		
		int size = (int)(pauseTexture.pixelInset.width/2) ;
		int y = Screen.height - 10 - size;
		int x = (int)(Screen.width - 4.5f*size) ;
		medalGold.pixelInset = new Rect(x,y,size,size);
		medalsOk[0].pixelInset = new Rect(x,y,size/2,size/2);
		medalSilver.pixelInset = new Rect(x+size*1.5f,y,size,size);
		medalsOk[1].pixelInset = new Rect(x+size*1.5f,y,size/2,size/2);
		medalBronze.pixelInset = new Rect(x+size*3,y,size,size);
		medalsOk[2].pixelInset = new Rect(x+size*3,y,size/2,size/2);
		
		medalsOk[0].enabled = false ;
		medalsOk[1].enabled = false ;
		medalsOk[2].enabled = false ;
		
		
		int result = PlayerPrefs.GetInt(Application.loadedLevelName+"Medal",0);
		// A stored gold (1) marks all three, silver (2) marks silver and bronze, and bronze (3)
		// marks only bronze.
		if(result == 1){
			medalsOk[0].enabled = true ;
			medalsOk[1].enabled = true ;
			medalsOk[2].enabled = true ;
		}else{
			if(result == 2){
				medalsOk[1].enabled = true ;
				medalsOk[2].enabled = true ;
			}else{
				if(result == 3){
					medalsOk[2].enabled = true ;
				}
			}
		}
		medalGold.enabled = true ;
		medalSilver.enabled = true ;
		medalBronze.enabled = true ;
		
	}
	
	
	
	
	
	
	
	//Receive events from wheels' script
	public void setRearWheelGrounded(bool _grounded){
		// Called by the rear wheel script. It decides whether acceleration drives the back wheel
		// with a motor or only spins it visually.
		isBackWheelGrounded = _grounded ;
	}
	
	public void setFrontWheelGrounded(bool _grounded){
		isFrontWheelGrounded = _grounded ;
	}
	
	//Receive events from physical objects when they are cloned
	public void addPhysicalObject(physicalObjectBehavior _po){
		// Objects added here are reset on every respawn and restart. Adding the same object twice
		// resets it twice.
		physicalObjects.Add(_po) ;
	}
	
}
