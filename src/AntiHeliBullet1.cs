using UnityEngine;

public class AntiHeliBullet1 : MonoBehaviour {

	public GameObject spark;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{	

		// Velocity is reset every frame and scaled by frame time; at 60 fps that is about 1667
		// units per second.
		rigidbody.velocity = transform.forward * Time.deltaTime * 100000;

	}

	void OnCollisionEnter(Collision col)
	{

		Destroy(gameObject);
	}
}
