using UnityEngine;

public class DisableMuzzleflash : MonoBehaviour
{
	public GameObject[] muzzleflash;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Runs on every enable, so flashes left on when disabled start hidden; no element may be null.
	/// </summary>
	void OnEnable()
	{
		for (int i = 0; i < muzzleflash.Length; i++) 
		{
			muzzleflash[i].SetActive(false);
		}
	}

}
