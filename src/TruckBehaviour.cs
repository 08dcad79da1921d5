/*
 * Spins the wheel objects every frame while rotatewheel is set, with the axis and speed chosen by
 * k. Public methods let other code stop or restart the spinning and set the flag on a stop
 * marker's RotateStopMark. When disabled, the truck hides its smoke trail and stops any splineMove
 * component on the same object.
 */
using UnityEngine;

public class TruckBehaviour : MonoBehaviour {
	
	public GameObject explosion;
	public Texture2D healthBarTexture;
	public Texture2D rangeTexture;
	public GameObject[] wheels; 
	public GameObject smoketrail; 
	private bool rotatewheel =true;
	public int k;
	public Transform centerOfMass;
	public GameObject stoper;
	// Use this for initialization
	void Start () {
		
	}
	

	void  OnDisable (){


		
		
		if(smoketrail)
		{
			smoketrail.SetActive(false);
		}
		
		if(GetComponent<SWS.splineMove>())
			GetComponent<SWS.splineMove>().Stop();
		
		
	}
	// Update is called once per frame
	void Update () {
				if (rotatewheel) {
						for (int i = 0; i < wheels.Length; i++) {
								// k 0 spins about -x at 500 degrees per second; k 1, 2 and 3 spin
								// at 200 about +x, -y and -z. Any other value leaves the wheels
								// still.
								switch (k) {
								case 0:
										wheels [i].transform.Rotate (Vector3.left, 500 * Time.deltaTime);
										break;
								case 1:
										wheels [i].transform.Rotate (-Vector3.left, 200 * Time.deltaTime);
										break;
								case 2:
										wheels [i].transform.Rotate (-Vector3.up, 200 * Time.deltaTime);
										break;
								case 3:
										wheels [i].transform.Rotate (-Vector3.forward, 200 * Time.deltaTime);
										break;
								default:
										break;
								}
						}
				}
	
	}


	public void disableObjects(){
		
		// Clearing this stops the wheel spin in Update.
		rotatewheel=false;
		smoketrail.SetActive(false);
		
		
	}

	public void enableObjects(){
		
		rotatewheel=true;
		smoketrail.SetActive(false);
		
	}
	
	public void enableStoping(){
		
		// The stop marker is optional; when it is set, it must carry a RotateStopMark.
		if(stoper)
		{
			stoper.GetComponent<RotateStopMark>().flag=true;
			
		}
		
		
	}

	public void disableStoping(){
		
		if(stoper)
		{
			stoper.GetComponent<RotateStopMark>().flag=false;
			
		}
		
		
	}
	
	void  OnGUI (){
	}
}
