using UnityEngine;

public class EreaseText : MonoBehaviour
{
	float curtime;
	bool waitingForText = true;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The timer starts on the first frame text appears; the text is cleared about one second
		// later.
		if( waitingForText && guiText.text != string.Empty)
		{
			curtime = Time.time;
			waitingForText = false;
		}

		if (curtime + 1 < Time.time) 
		{
			guiText.text = string.Empty;
			waitingForText = true;
		}
	}
}
