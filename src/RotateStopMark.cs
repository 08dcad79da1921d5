using UnityEngine;

/// <summary>
/// Turns the truck's stop mark while flag is set.
/// </summary>
public class RotateStopMark : MonoBehaviour
{
	public bool flag;

	void Update()
	{
		if(flag)
		{
			transform.Rotate(Vector3.up, 180*Time.deltaTime);
		}
	}
}
