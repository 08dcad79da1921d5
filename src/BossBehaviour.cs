using UnityEngine;

/// <summary>The boss's own behaviour; only switched on and off by the mission managers.</summary>
public class BossBehaviour : MonoBehaviour
{
}
