using UnityEngine;
using System.Collections.Generic;

public class TankWaypointEditor : MonoBehaviour {

	private List<Vector3> wayPoints = new List<Vector3>();
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Draws a blue sphere at each child transform so the path shows in the editor.
	/// </summary>
	void OnDrawGizmos()
	{
			foreach(Transform trans in transform)
		{
			// Positions are appended on every gizmo draw, so the list grows without being cleared.
			wayPoints.Add(trans.position);
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(trans.position,0.5f);
		}
	}
}
