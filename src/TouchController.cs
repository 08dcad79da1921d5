using UnityEngine;

/// <summary>The player's touch controls; only switched on and off by the mission managers.</summary>
public class TouchController : MonoBehaviour
{
}
