/*
 * Turns a launcher toward the helicopter on the horizontal plane. While the flat distance is under
 * shotRange and the shared heliDestroyed flag is false, it fires bullets aimed at the helicopter
 * at most once per shotDelay. Update switches between the shoot and idle animations using
 * shotFirstTime and idleFirstTime as edge flags, so each crossfade starts only when the launcher
 * enters or leaves range. ShotAction keeps shotFlag set for its delay, so only one firing
 * coroutine runs at a time.
 */
using UnityEngine;
using System.Collections;

public class AntiHelictoperLauncherBehaviour : MonoBehaviour {

    bool shotFlag = false;
    bool inRange = false;
    bool shotFirstTime = false;
    bool idleFirstTime = false;
    public float shotRange = 100;
    public float shotDelay = 0.5f;
    public float rotInterpolation;
    public GameObject bullet;
    public AudioSource shotAudio;
    public Transform shotPos;
    public Transform helicopter;

	// Use this for initialization
	void Start ()
    {
        shotAudio.volume = 0;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if ( helicopter != null )
        {
            // Using the launcher's own height makes the turret yaw only and makes the distance
            // ignore altitude: a helicopter 50 units up and 30 across counts as 30 away.
            Vector3 targetPos = new Vector3(helicopter.position.x, transform.position.y, helicopter.position.z);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetPos - transform.position), rotInterpolation * Time.deltaTime);
            float dist = Vector3.Distance(targetPos, transform.position);
            if ( dist < shotRange )
            {
                if(GlobalInfo.MainGameInfo.heliDestroyed == false)
                {
                     shotAudio.enabled = true;
                }
                else
                {
                    animation.CrossFade("AntiIdle");
                    shotAudio.enabled = false;
                }

                if (!shotFirstTime)
                {
                    StartCoroutine(ShotAnimChange());
                    shotFirstTime = true;
                }
                inRange = true;
                idleFirstTime = false;
            }
                
            else
            {
                if ( !idleFirstTime)
                {
                    StartCoroutine(IdleAnimChange());
                    idleFirstTime = true;
                }
                shotFirstTime = false;
                shotAudio.enabled = false;
                inRange = false;
            }
            if ( inRange )
            {

                // shotFlag stays true until ShotAction's wait ends, so with a shotDelay of 0.5 at
                // most two bullets leave per second.
                if ( !shotFlag && GlobalInfo.MainGameInfo.heliDestroyed == false)
                {
                    StartCoroutine(ShotAction());
                    shotFlag = true;
                }

            }
        }
	}

    IEnumerator ShotAnimChange()
    {
        animation.CrossFade("AntiShoot");
        yield return new WaitForEndOfFrame();
    }
    IEnumerator IdleAnimChange()
    {
        animation.CrossFade("AntiIdle");
        yield return new WaitForEndOfFrame();
    }

    IEnumerator ShotAction()
    {
        GameObject antiHeliBullet = (GameObject) Instantiate(bullet, shotPos.position, Quaternion.identity);
        antiHeliBullet.transform.LookAt(helicopter.transform.position);

        yield return new WaitForSeconds(shotDelay);
        shotFlag = false;
    }
}
