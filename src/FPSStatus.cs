/*
 * Tracks player health from 100 down, shows a blood overlay and updates a health slider on each
 * hit, plays rate-limited pain sounds, jolts the main camera, and reports death to the GameManager
 * object. ApplyDamage sets hited and hitedtime, and Update hides the overlay once 0.2 seconds have
 * passed.
 */
using UnityEngine;

public class FPSStatus : MonoBehaviour
{
	bool hited = false;
	
	public Canvas blood;
	
	public AudioClip painLittle;
	
	public AudioClip painBig;
	
	public AudioClip playerDie;

	float lefttime;
	
	// dam health
	private float hitPoints = 100.0f;
	
	private float hitedtime = 1.0f;
	
	private float gotHitTimer = 1.0f;

	
	public UISlider health;
	
	// Use this for initialization
	void Start ()
	{
		lefttime = GlobalInfo.MainGameInfo.missiontime;
		
	    
	}
	
	// Update is called once per frame
	void Update ()
	{

		if(hited == true && Time.time - hitedtime > 0.2f)
		{

			blood.enabled = false;
			hited = false;
		}

	}	
	
	
	public void ApplyDamage(float damage)
	{
		// At 0 or below, further hits only play the death clip; no damage or failure is applied
		// again.
		if (hitPoints <= 0)
		{
			AudioSource.PlayClipAtPoint(playerDie, Camera.main.transform.position);
			return;
		}
		
		blood.enabled = true;

		hited = true;

		hitPoints -= damage;
		health.value = hitPoints / 100f;

        hitedtime = Time.time;
		
		// Play a pain sound
		if (Camera.main && Time.time > gotHitTimer && painBig && painLittle)
		{
			// Below 10 remaining points the heavier clip plays, and gotHitTimer then blocks
			// another pain sound for 0.5 to 0.75 seconds.
			if (hitPoints < 10f)
			{
				AudioSource.PlayClipAtPoint(painBig, Camera.main.transform.position);
				gotHitTimer = Time.time + Random.Range (0.5f, 0.75f);
			}
			else
			{
				AudioSource.PlayClipAtPoint(painLittle, Camera.main.transform.position);
				gotHitTimer = Time.time + Random.Range (0.5f, 0.75f);
			}
		}
		
		//
		// Calculate an aim punch
		//

		int xRandomdir = Random.Range(100, -100);
		// These checks push any value strictly between -50 and 50, other than 0, out to ±50: 20
		// becomes 50 and -7 becomes -50.
		if (xRandomdir < 50 && xRandomdir > 0)
			xRandomdir = 50;
		if (xRandomdir < 0 && xRandomdir > -50)
			xRandomdir = -50;
		
		int yRandomdir = Random.Range(100, -100);
		if (yRandomdir < 50 && yRandomdir > 0)
			yRandomdir = 50;
		if (yRandomdir < 0 && yRandomdir > -50)
			yRandomdir = -50;

		//
		// Add an aim punch to the camera,
		//
		if (Camera.main) 
		{
			// Subtracting a tenth of the offsets tilts by at most 10 degrees, and the 0.016 slerp
			// applies only about 1.6% of that to the camera.
			Quaternion rotation = Quaternion.Euler (Camera.main.transform.localRotation.eulerAngles - new Vector3 (xRandomdir, yRandomdir, 0) * 0.1f);
			Camera.main.transform.localRotation = Quaternion.Slerp (Camera.main.transform.localRotation, rotation, 0.016f);
		}
		
		if (hitPoints <= 0) 
		{
			GetComponent<FPSController>().Aim(Vector2.zero);

			SendFailMessagetoGameManger((int)GlobalInfo.MissionEndState.fail_playerdead);
		}
		
	}

	public void SendFailMessagetoGameManger(int i)
	{
		GameObject.Find("GameManager").SendMessage("processGame",i , SendMessageOptions.DontRequireReceiver);
	}
	
}
