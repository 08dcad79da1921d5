using UnityEngine;

public class EreaseText : MonoBehaviour
{
	float curtime;
	bool flag = true;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The timer starts on the first frame text appears; the text is cleared about one second
		// later.
		if( flag && guiText.text != string.Empty)
		{
			curtime = Time.time;
			flag = false;
		}

		if (curtime + 1 < Time.time) 
		{
			guiText.text = string.Empty;
			flag = true;
		}
	}
}
