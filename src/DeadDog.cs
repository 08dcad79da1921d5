using UnityEngine;

public class DeadDog : MonoBehaviour
{
	public GameObject deaddog;
	public float curtime;
	// Use this for initialization
	void Start ()
	{
		curtime = Time.time;
	}

	// Update is called once per frame
	void Update ()
	{
		// Freezes the animation one second after Start, holding whatever pose it reached.
		if (curtime + 1 < Time.time) 
		{
			animation.enabled = false;
		}
	}
}
