/*
 * Drives a projectile forward every frame and, on hitting a Target-tagged object, sends it 0.15
 * damage, spawns a spark and destroys itself.
 */
using UnityEngine;

public class AntiHeliBulletBehaviour : MonoBehaviour {

	public GameObject spark;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{	

		rigidbody.velocity = transform.forward * Time.deltaTime * 10000;

	}

	void OnCollisionEnter(Collision col)
	{

		// Other collisions leave the bullet alive.
		if(col.gameObject.CompareTag("Target"))
		{
			col.gameObject.SendMessage("OnDamage", 0.15f, SendMessageOptions.DontRequireReceiver);
				
			Instantiate(spark, transform.position, Quaternion.identity);

			Destroy(gameObject);
		}

	}
}
