using UnityEngine;

/// <summary>
/// Holds the player's gun, hidden on pause and at the end of a mission.
/// </summary>
public class GunHanddle : MonoBehaviour
{
	public GameObject CurrentGun;
}
