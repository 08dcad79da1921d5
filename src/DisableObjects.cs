using UnityEngine;

/// <summary>
/// Hides the listed objects when it is enabled.
/// </summary>
public class DisableObjects : MonoBehaviour
{
	public GameObject[] objects;

	void OnEnable()
	{
		for(int i=0;i<objects.Length;i++)
		{
			objects[i].SetActive(false);
		}
	}
}
