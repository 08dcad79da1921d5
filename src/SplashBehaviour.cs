using UnityEngine;

public class SplashBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Levels 0 to 14 map to scene index 3 plus level, so level 0 loads scene 3; any later
		// level loads scene 18.
		if( (int)GlobalInfo.MainGameInfo.currentLevel < 15 )
			Application.LoadLevel( 3 + (int)GlobalInfo.MainGameInfo.currentLevel );
		else
			Application.LoadLevel( 18 );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
