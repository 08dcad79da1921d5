using UnityEngine;

/// <summary>The player's input; only switched on and off by the mission managers.</summary>
public class FPSInputController : MonoBehaviour
{
}
