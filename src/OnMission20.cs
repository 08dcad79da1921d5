using UnityEngine;

/// <summary>Stage set-up of the multi-stage mission; enabled by MultiMissionManager for its stage.</summary>
public class OnMission20 : MonoBehaviour
{
}
