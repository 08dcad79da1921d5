using UnityEngine;

public class SplashBehaviourlv2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// This splash always loads scene 4.
		Application.LoadLevel (4);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
