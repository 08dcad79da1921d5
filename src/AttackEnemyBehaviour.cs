/*
 * Moves the object toward negative z at 5 units per second until it is within 10 × deltaTime of
 * target. Once moveflag is cleared, every frame after that stops the animation and sets
 * TerrorBehaviour's auto-attack flag.
 */
using UnityEngine;

public class AttackEnemyBehaviour : MonoBehaviour
{
	bool moveflag = true;
	
	public Transform target;
	
	public GameObject[] wheels;

	public int k;

	// Use this for initialization
	void Start ()
	{

		animation.CrossFade("Run");

	}
	
	// Update is called once per frame
	void Update ()
	{
		//target position 
		if (Vector3.Distance(transform.position, target.position) > 10 * Time.deltaTime && moveflag) 
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 5 * Time.deltaTime);
		}
		else 
		{
			moveflag = false;
			
			animation.Stop();

			GetComponent<TerrorBehaviour>().autoattackplayerflag = true;
		}
	}


}
