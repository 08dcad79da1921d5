using UnityEngine;

/// <summary>
/// Turns the player's view by the aim angles from its base rotation.
/// </summary>
public class FPSController : MonoBehaviour
{
	public Quaternion originalRotation=Quaternion.identity;

	// x turns about the up axis (yaw), y about the left axis (pitch).
	public void Aim(Vector2 aim)
	{
		transform.localRotation=originalRotation*Quaternion.AngleAxis(aim.x, Vector3.up)*Quaternion.AngleAxis(aim.y, Vector3.left);
	}
}
