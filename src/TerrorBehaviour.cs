/*
 * Controls an enemy character driven by commands: doCommand records the command, picks a waypoint
 * array through SetWaypoints and starts movealongPathandTakeAction, which walks the
 * CharacterController along the points and, at the last one, runs the action for the path type
 * (check, attack, or report an escape). AttackPlayer is the shooting loop; it alternates between
 * an aim phase (checkname) and a fire phase (attackname), and it ends on a time limit by sending
 * FinishCommand to gameManager. The movement and attack coroutines are started by name so that
 * StopMoving and StopAttack can halt them. stopAttack, dead and currentPathType are shared by all
 * of these. DeadAction stops everything and plays a death clip.
 */
using UnityEngine;
using System.Collections;

public class TerrorBehaviour : MonoBehaviour {
	
	public float lookaroundtime=5f;
	public float rotationSpeed=5f;
	public float checktime=6f;
	public float shotRange = 100f;
	public float shotDelay = 0.5f;
	public float shottime = 4f;
	public float crouchtime=4f;
	/// <summary>
	/// Starting as true lets the first Attack command through in doCommand; the AttackPlayer loop
	/// exits whenever it is true.
	/// </summary>
	private bool stopAttack=true;
	public float attackTime=10f;
	public string checkname="Check";
	public string deadname="Death";
	public string walkname="Walk";
	public string runname="Run";
	public string attackname="Shot_Rifle";
	public string aimwalkname ="Run";
	public string lookingName = "Looking_Around";
	/// <summary>
	/// doCommand overwrites this with 500 for attack paths and 800 for hide and runaway paths.
	/// </summary>
	float terrorspeed=200f;
	int currentPathType;
	int currentPathNo;
	int currentcommandno;
	Transform[] waypoints;
	int waypointId;	
	bool moveFlag;
	public string IdleactName;
	public string curAnimationName;
	public Transform[] hideawaywaypoints1;
	public Transform[] runawaywaypoints1;	
	public Transform[] attackawaywaypoints1;
	public Transform[] runawaywaypoints2;
	public Transform[] hideawaywaypoints2;
	public Transform[] attackawaywaypoints2;
	public Transform[] runawaywaypoints3;
	public Transform[] hideawaywaypoints3;
	public Transform[] attackawaywaypoints3;
	public Transform[] attackawaywaypoints4;
	bool dead;
	bool shotFlag=false;
	bool inRange;
	bool shotFirstTime;
	bool idleFirstTime;
	bool crouchFirstTime;
	public GameObject bullet,hitparticle;
	public AudioSource shotAudio;
	public GameObject gameManager;
	public Transform shotPos;	
	public Transform target=null;
	public float rotInterpolation;
	public bool autoattackplayerflag;
	private CharacterController charactcontroller;
	private bool DoShootAction=false;
	private float curtime;
	private bool setcurtime=false;
	private bool stopMove;
	public GameObject muzzleflash;
	private GlobalInfo.BossState curstate;
	public bool isBoss=false;
	// Use this for initialization
	void Start () {
	
		charactcontroller=GetComponent<CharacterController>();
		
		if(autoattackplayerflag)
		{	
			moveFlag=false;
			stopAttack=false;
			// Started by name so StopCoroutine("AttackPlayer") in StopAttack can halt it.
			StartCoroutine("AttackPlayer");
		}
		
		// Integer Random.Range excludes 20, so the walk clip starts between 5 and 24 seconds in.
		animation[walkname].time = 5+Random.Range(0,20);
		animation.Play(walkname);
		animation[aimwalkname].speed=1;
	}
	
	public void setAttack(){
		stopAttack=false;
	}

	public int getCurcommandNO(){

		return currentcommandno;
	}

	public int getCurpathNO()
	{	
		return currentPathNo;
	}

	IEnumerator checking(float time)
	{
		animation.Stop ();
		animation.CrossFade ("Idle");
		yield return new WaitForSeconds(time);
		animation.Stop();
	}
	public void StopAttack()
	{
		stopAttack=true;
		StopCoroutine("AttackPlayer");
	}

	public void StopMoving()
	{
		// StopCoroutine with a string halts only a coroutine started with that same string.
		StopCoroutine("movealongPathandTakeAction");
	}

	IEnumerator muzzleFlashOn(){
		muzzleflash.SetActive (true);
		yield return new WaitForSeconds(0.1f);
		muzzleflash.SetActive (false);
	}
	IEnumerator AttackPlayer()
	{
		if (isBoss) {
			// The result is 0 or 1. Each stance sets the aim clip, the fire clip, the muzzle
			// position and curstate, and DeathAction later uses curstate to pick the death clip.
			int randNO=Random.Range(0,2);

			if(randNO == 0){
				checkname="Take Crouch Aim";
				attackname="CrouchShoot";
				shotPos.localPosition=new Vector3(-0.075978f,0.78263f,0.88807f);
				curstate=GlobalInfo.BossState.Crouch;
			}
			else{
				checkname="Take Aim";
				attackname = "StandingShoot";
				shotPos.localPosition=new Vector3(-0.057803f,1.3284f,0.7727f);
				curstate=GlobalInfo.BossState.Standing;
			}
		}
	   DoShootAction=false;
		// Reused as the attack's start time, which overwrites the inspector value.
		attackTime=Time.time;
		// The target position is taken once; after this the loop checks only whether target still
		// exists.
		Vector3 targetPos = target.position;
		Vector3 lookatvector=Vector3.zero;
		float distance = 0;
		float angle=0;
		while (target!=null) { 
				// A commanded attack ends 3 seconds after it starts. An automatic one ends after
				// missiontime plus 10 seconds, so 70 seconds when missiontime is 60. Both ways
				// send FinishCommand with this gameObject.
				if(!autoattackplayerflag)
				{
					if (Time.time-attackTime>3) {
				
						stopAttack=true;

						
						gameManager.SendMessage ("FinishCommand", gameObject, SendMessageOptions.DontRequireReceiver);
						break;
					}
				}else
				{
					if(Time.time-attackTime>GlobalInfo.MainGameInfo.missiontime+10)
					{
						stopAttack=true;
						
						
						gameManager.SendMessage ("FinishCommand", gameObject, SendMessageOptions.DontRequireReceiver);
						break;
						
					}
						
				}
			if(stopAttack)break;

				distance=Vector3.Distance(targetPos,transform.position);	
				// When missiontime is zero the loop ends without sending FinishCommand.
				if(GlobalInfo.MainGameInfo.missiontime==0)
					break;
				if(distance < shotRange) {
						if (DoShootAction) { 
								if (!dead) { 

										// On entering fire mode for the first time, the full
										// attack clip plays once and curtime marks when firing
										// began.
										if (!shotFirstTime) {
												shotAudio.enabled=true;
												animation.CrossFade (attackname);
												yield return new WaitForSeconds (animation [attackname].length);
												curtime=Time.time;
												shotFirstTime = true;
										}
										yield return new WaitForSeconds(0.1f);
									// Each pass fires one bullet: a 0.1 s wait, the bullet, a 0.1
									// s muzzle flash, then shotDelay. With the default 0.5 that is
									// about one shot every 0.7 s.
									Instantiate (bullet, shotPos.position, shotPos.rotation);
									yield return StartCoroutine("muzzleFlashOn");
									animation.Play (attackname);
										
										yield return new WaitForSeconds (shotDelay);

										// Shooting at a target tagged People reports a
										// hostage-killed failure 2 seconds later and ends the
										// loop.
										if( target.tag == "People" )
										{
											yield return new WaitForSeconds(2);
											gameManager.SendMessage ("processGame", GlobalInfo.MissionEndState.fail_hostagekillbyenemy, SendMessageOptions.DontRequireReceiver);
											break;
										}
										// Five seconds after curtime the loop goes back to aiming;
										// clearing crouchFirstTime makes the aim clip play again.
										if (Time.time - curtime > 5 && shotFirstTime) { 
												crouchFirstTime = false;
												DoShootAction = false;
										}
								}
						} else {
								if (!dead ) { 
										if (!crouchFirstTime) { 
												shotAudio.enabled=false;
												animation.CrossFade (checkname);
												yield return new WaitForSeconds (animation [checkname].length);
												curtime=Time.time;
												setcurtime=true;
												crouchFirstTime = true;

										}
									lookatvector=targetPos-shotPos.position;
										// Firing starts only once the facing is within 0.5 degrees
										// of the aim vector; the Slerp below turns the body toward
										// it a little on each step.
										if (Vector3.Angle(lookatvector,transform.forward)<0.5f) {
												
												DoShootAction = true;
												crouchFirstTime=false;
										}
									transform.rotation = Quaternion.Slerp(shotPos.rotation, Quaternion.LookRotation(lookatvector), rotInterpolation * Time.fixedDeltaTime);
								}
						}
				} else {
						// Out of range, Idle is queued and the shot audio muted; idleFirstTime
						// holds this to a single call until a shot has been fired.
						if (shotFirstTime) 
								idleFirstTime = false;
						if (!idleFirstTime) {
								animation.CrossFadeQueued ("Idle");
								idleFirstTime = true;
								shotAudio.enabled=false;
						
						}

			}


				yield return new WaitForFixedUpdate ();
		}
	}


	public void notifyMissionEnd()
	{
		StopAllCoroutines();
		StopMoving();
		StopAttack();
		// The object is removed 2 seconds after the mission ends.
		Destroy (this.gameObject, 2);
	}
	IEnumerator movealongPathandTakeAction()
	{
		// A short pause before walking starts.
		yield return new WaitForSeconds(0.3f);
		while(true)
		{
			if(stopMove)
				break;
		
			// A waypoint counts as reached within 1.5 units. Passing the last one runs the end
			// action for the path type, and the break below then ends the loop.
			if(Vector3.Distance(waypoints[waypointId].position,transform.position)<1.5f)
			{
				waypointId++;
				if(waypointId>=waypoints.Length)
				{
					switch(currentPathType)
					{
						case GlobalInfo.TPathType.Hide:
							if(!dead)
								{yield return StartCoroutine("Checking");
								StopCoroutine("Checking");}
							break;
						case GlobalInfo.TPathType.Attack:
							// The path ends only after AttackPlayer finishes.
							if(!dead&&!stopAttack)
								{yield return StartCoroutine("AttackPlayer");
								StopCoroutine("AttackPlayer");}

							break;
						case GlobalInfo.TPathType.Runaway:
							// A living character that reaches the end of a runaway path reports
							// that the enemy escaped.
							if(!dead){
								animation.Stop();
								Debug.Log("No end");
								StopCoroutine("movealongPathandTakeAction");
								gameManager.SendMessage ("processGame", GlobalInfo.MissionEndState.fail_enemyEscaped, SendMessageOptions.DontRequireReceiver);
							}
							else
								{
									break;
								}
							break;
						default:
							StopCoroutine("movealongPathandTakeAction");
							break;
					}	
					break;
				}
			}
			
			Vector3 direction= waypoints[waypointId].position-transform.position;
			// Zeroing y and resetting the Euler angles keep both the turn and the motion
			// horizontal.
			direction.y=0;
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), rotationSpeed * Time.deltaTime);
			transform.eulerAngles=new Vector3(0,transform.eulerAngles.y,0);
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			// Speed scales with how well the body faces the waypoint: at 60 degrees off it gets
			// half speed, and at 90 degrees or more it does not move until it has turned.
			// SimpleMove treats the vector as a velocity and applies gravity.
			float speedModifier = Vector3.Dot(forward, direction.normalized);
			speedModifier = Mathf.Clamp01(speedModifier);
			direction=transform.forward*speedModifier*terrorspeed*Time.deltaTime;
			if(charactcontroller)
			charactcontroller.SimpleMove(direction);

			yield return new WaitForFixedUpdate();
		}
	}

	public void doCommand(GlobalInfo.AICommand command)
	{
		// Commands sent to a dead character are ignored.
		if(dead)
			return;
		waypointId=0;
		currentcommandno=command.commandNo;
		currentPathNo=command.pathNo;
		currentPathType=command.pathType;

		if(command.pathType==GlobalInfo.TPathType.LookingAround){
			waypointId=0;
			StartCoroutine(LookingAround());
		}else if(command.pathType==GlobalInfo.TPathType.EndMission){
			waypointId=0;
			// EndMission freezes the character by disabling both its animation and this component.
			this.animation.enabled=false;
			this.enabled=false;

		}
		

		if (command.pathType == GlobalInfo.TPathType.Attack) {
			// An Attack command is accepted only while no attack is active; setting stopAttack to
			// false marks one as running, so a repeat command is ignored.
			if(stopAttack){
				terrorspeed=500;
			waypointId=0;
			SetWaypoints(command.pathNo, command.pathType);
		animation.CrossFade(aimwalkname);
		stopAttack=false;
		StartCoroutine("movealongPathandTakeAction");
		}
	}else if(command.pathType==GlobalInfo.TPathType.Hide || command.pathType==GlobalInfo.TPathType.Runaway)
		{
			terrorspeed=800;
			waypointId=0;
			// Hide and Runaway cancel every running coroutine, including an attack, before running
			// along the new path.
			StopAllCoroutines();
			SetWaypoints(command.pathNo, command.pathType);
			animation.CrossFade(runname);
			curstate=GlobalInfo.BossState.Running;
			StartCoroutine ("movealongPathandTakeAction");
		}else if(command.pathType==GlobalInfo.TPathType.goBack)
		{
			waypointId=0;
			
		// goBack uses the runaway path list and then behaves as a hide path at its end.
		SetWaypoints(command.pathNo, GlobalInfo.TPathType.Runaway);
			// goBack walks the runaway points, but ending as Hide makes it finish with Checking.
			currentPathType=GlobalInfo.TPathType.Hide;
			animation.CrossFade("Walk");
			StartCoroutine("movealongPathandTakeAction");
		}
	}

	public void SetWaypoints(int pathNo, int pathType)
	{
		// pathNo 0 to 2 select the arrays numbered 1 to 3; pathNo 3 has only an attack array. Any
		// other pair leaves the previous waypoints in place.
		switch (pathNo) {
		case 0:
			switch(pathType){
			case GlobalInfo.TPathType.Runaway:
				waypoints=runawaywaypoints1;
				break;
			case GlobalInfo.TPathType.Hide:
				waypoints=hideawaywaypoints1;
				break;
			case GlobalInfo.TPathType.Attack:
				waypoints=attackawaywaypoints1;
				break;
			default:
				break;
			}
			break;
		case 1:
			switch(pathType){
			case GlobalInfo.TPathType.Runaway:
				waypoints=runawaywaypoints2;
					break;
			case GlobalInfo.TPathType.Hide:
				waypoints=hideawaywaypoints2;
				break;
			case GlobalInfo.TPathType.Attack:
				waypoints=attackawaywaypoints2;
				break;
				default:
				break;
				
			}
			break;
		case 2:
			switch(pathType){
			case GlobalInfo.TPathType.Runaway:
				waypoints=runawaywaypoints3;
				break;
			case GlobalInfo.TPathType.Hide:
				waypoints=hideawaywaypoints3;
				break;
			case GlobalInfo.TPathType.Attack:
				waypoints=attackawaywaypoints3;
				break;
			default:
				break;
				
			}
			break;
		case 3:
			
			switch(pathType){
				
			case GlobalInfo.TPathType.Attack:
				waypoints=attackawaywaypoints4;
				Debug.Log(waypoints.Length);
				break;

			default:
				break;
				
			}
			break;
		default:
			break;
		}
	}

	public void DeadAction(bool bFlag)
	{
		// The dead flag makes the death sequence run only once.
		if(!dead)
		{
			dead=true;
			StopAllCoroutines ();
			StartCoroutine(DeathAction());
		}
	}
	
	IEnumerator DeathAction()
	{
		moveFlag=false;
		// Turning off the controller and every child collider stops movement and further hits.
		GetComponent<CharacterController>().enabled=false;
		Collider[] cols=GetComponentsInChildren<Collider>();
		foreach(Collider col in cols)
		{
			col.enabled=false;
		}
		// A boss's death clip follows its last stance; any other state, such as Running, uses the
		// forward fall.
		if (isBoss) {
			if(curstate == GlobalInfo.BossState.Standing)
				deadname="DeathSS2Backward";
			else if(curstate == GlobalInfo.BossState.Crouch)
				deadname="DeathCA2Backward";
			else
				deadname="DeathRA2Forward";
		}
		animation.CrossFade(deadname);
		// The animation is disabled half a second before the clip ends, which leaves the body
		// frozen in that pose.
		yield return new WaitForSeconds(animation.GetClip(deadname).length-0.5f);

		this.animation.enabled=false;
		this.enabled=false;
	}

	public int getcurPathtype()
	{
		return currentPathType;
	}

	IEnumerator Checking()
	{
		animation.CrossFade(checkname);
		yield return new WaitForSeconds(checktime);
		// Finds the manager by name instead of using the gameManager field.
		GameObject.Find("GameManager").SendMessage ("FinishCommand", gameObject, SendMessageOptions.DontRequireReceiver);
	}

	IEnumerator LookingAround()
	{
		yield return new WaitForSeconds(0.2f);
		animation.CrossFade(lookingName);
		yield return new WaitForSeconds(lookaroundtime);
		gameManager.SendMessage ("FinishCommand", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
