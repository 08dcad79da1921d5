/*
 * Drives an enemy soldier that either patrols between waypoints and fires a missile on each
 * arrival (Aggresive) or stays put, turns toward the target and fires on a timer (Idle). Update
 * does nothing until a target is set and while the assigned camera is disabled. inRange is
 * recomputed every frame and read by the shooting coroutines. Damage lowers health and, on death,
 * spawns blood and a death prefab, destroys the soldier and reports to the object named
 * GameManager.
 */
using UnityEngine;
using System.Collections;



public class SoldierBehaviour : MonoBehaviour {
	
	public Transform target;
	Vector3 nextTarget;
	public GameObject frontDie, backDie;
	public GlobalInfo.AIType currentType;
	public GameObject blood_prefab;
	public Transform[] wayPoints;
	int currentIndex;
	public float shotPeriod=3f;
	public float shotRange=50f;
	public GameObject groundToAirMissile;
	public GameObject shotPos;
	bool aimedFlag;
	bool inRange;
	bool shootingActionFlag;
	float timeCounter;
	public Camera maincamera;
	public float health = 40f;
	void Start () {
		
		// Only patrolling soldiers need a first waypoint; currentIndex starts at 0, so the first
		// leg heads to wayPoints[0].
		if( currentType==GlobalInfo.AIType.Aggresive )
			nextTarget=wayPoints[currentIndex].position;
		timeCounter=0;
	}
	
	
	void Update () 
	{
		if( target==null ) return;
		if( !maincamera.enabled ) return;
		Vector3 horizonalTarget=new Vector3(target.position.x, transform.position.y, target.position.z);
		// A dot product of 0.75 or more means the soldier lies within about 41 degrees of the main
		// camera's forward direction, seen from the target.
		float angle = Vector3.Dot(Camera.main.transform.forward, (transform.position-target.position).normalized);
		if (angle >= 0.75f) {
			inRange = true;
		} else {
			inRange = false;
		}
		switch( currentType )
		{
		case GlobalInfo.AIType.Aggresive:
			
			// While a shot is in progress the soldier stands still and turns only about the
			// vertical axis, because horizonalTarget uses the soldier's own height.
			if (shootingActionFlag) {
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(horizonalTarget-transform.position), Time.deltaTime*10f);
				return;
			}
			// Movement always follows the current facing; the Slerp below steers it gradually
			// toward nextTarget.
			transform.Translate (transform.forward*Time.deltaTime*30f, Space.World);
			// Within 30 units of the waypoint, pick a different random waypoint and start a shot;
			// a single waypoint is kept.
			if (Vector3.Distance (transform.position, nextTarget) < 30f) {
				
				// With fewer than two waypoints the loop is skipped, because a different index
				// could never be found; a single waypoint is simply revisited.
				bool picked=wayPoints.Length<2;
				while(!picked)
				{
					int index=Random.Range (0, wayPoints.Length);
					if(index==currentIndex)
					{
						picked=false;
					}else
						picked=true;
					currentIndex=index;
				}
				// The flag is set before the coroutine starts, so later frames take the early
				// return above until ShootinAction clears it after shotPeriod.
				shootingActionFlag=true;
				StartCoroutine( ShootinAction());
				nextTarget=wayPoints[currentIndex].position;
			}
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(nextTarget-transform.position), Time.deltaTime);
			
			break;
		case GlobalInfo.AIType.Idle:
			if(!aimedFlag)
				StartCoroutine( AimingAction());
			aimedFlag=true;
			Vector3 horizonalDirection=new Vector3(target.position.x, transform.position.y, target.position.z);
			// The distance test can only turn inRange on: at 40 units with shotRange 50 it is true
			// even if the view test failed.
			if(Vector3.Distance (horizonalDirection,transform.position)<shotRange)
			{
				inRange=true;
			}
			
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(horizonalDirection-transform.position), Time.deltaTime*100f);
			// The counter keeps growing while out of range, so the soldier fires as soon as it
			// comes back into range.
			timeCounter+=Time.deltaTime;
			if( timeCounter>=shotPeriod && inRange )
			{
				StartCoroutine(IdleShootAction());
				timeCounter=0;
			}
			break;
		default:
			break;
		}
	}
	
	public void Damage(float val, bool shootState)
	{
		// A dead soldier ignores further hits.
		if( health <= 0 ) return;
		health-=val;
		if( health <= 0 )
		{
			health=0;
			Instantiate(blood_prefab,transform.position+new Vector3(0,4,0), Quaternion.identity );
			// The death prefab follows the parity of whole seconds: at Time.time 12.7 the value is
			// 12, which is even, so frontDie is used.
			if((int)(Time.time)%2==0)
			{
			Instantiate(frontDie,transform.position,Quaternion.identity);
			}else
			{
				Instantiate(backDie,transform.position,Quaternion.identity);
			}
			
			// Destroy takes effect at the end of the frame, so gameObject.name is still readable
			// for the result below.
			Destroy(this.gameObject);
			Resources.UnloadUnusedAssets();
			GlobalInfo.DeadEnemyResult deadRes=new GlobalInfo.DeadEnemyResult(gameObject.name, shootState);
			GameObject.Find("GameManager").SendMessage ("DeadResult", deadRes, SendMessageOptions.DontRequireReceiver );
			
		}
	}
	
	IEnumerator ShootinAction()
	{
		animation.CrossFade("HoldingWeapon");
		// inRange is read once, at the start; an out-of-range soldier still pauses for the full
		// shotPeriod without firing.
		if(inRange)
		{
			Instantiate(groundToAirMissile,shotPos.transform.position, shotPos.transform.rotation);
		}
		
		yield return new WaitForSeconds(shotPeriod);
		animation.CrossFade("Walking");
		shootingActionFlag=false;
	}
	
	IEnumerator AimingAction()
	{
		animation.CrossFade("HoldingWeapon");
		yield return new WaitForSeconds(2f);
	}
	IEnumerator IdleShootAction()
	{		
		Instantiate(groundToAirMissile,shotPos.transform.position, shotPos.transform.rotation);
		yield return new WaitForEndOfFrame();
	}
}
