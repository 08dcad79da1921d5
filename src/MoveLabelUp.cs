/*
 * Moves its object upward at 0.03 units per second, and once five seconds have passed since Start
 * it enables the skip button's sprite a single time.
 */
using UnityEngine;

public class MoveLabelUp : MonoBehaviour
{
	private float firsttime;

	public GameObject skipbutton;

	private bool firstflag = true;

	private void Start()
	{
		this.firsttime = Time.time;
	}

	private void Update()
	{
		transform.position += Vector3.up * 0.03f * Time.deltaTime;
		if (Time.time > this.firsttime + 5f && this.firstflag)
		{
			this.skipbutton.GetComponent<UISprite>().enabled = true;
			this.firstflag = false;
		}
	}
}
