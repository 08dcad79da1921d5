using UnityEngine;

/// <summary>
/// The head collider of an enemy, pointing at the enemy it belongs to.
/// </summary>
public class Hit_Head : MonoBehaviour
{
	public GameObject RootObject;
}
