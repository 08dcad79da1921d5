// Stand-in for the Simple Waypoint System plugin (PathManager, navMove, splineMove, MoveAnimator):
// the movers walk their path's waypoints straight, each frame, with no navigation mesh or spline.
using System.Collections.Generic;
using UnityEngine;

namespace SWS
{
	public class PathManager : MonoBehaviour
	{
		public Transform[] waypoints;
	}

	public class MoveAnimator : MonoBehaviour { }

	public abstract class PathMover : MonoBehaviour
	{
		public PathManager pathContainer;
		public bool onStart;
		public float speed = 5f;
		readonly Dictionary<int, float> delays = new Dictionary<int, float>();
		int index;
		bool moving;
		bool paused;
		float waitUntil;

		void Start()
		{
			if (onStart) SetPath(pathContainer);
		}

		public void SetPath(PathManager path)
		{
			pathContainer = path;
			index = 0;
			moving = true;
			paused = false;
		}

		// Waits that many seconds on reaching the waypoint.
		public void SetDelay(int index, float seconds) { delays[index] = seconds; }

		public void Pause() { paused = true; }

		public void Stop() { moving = false; }

		void Update()
		{
			if (!moving || paused || Time.time < waitUntil) return;
			Vector3 target = pathContainer.waypoints[index].position;
			Vector3 to = target - transform.position;
			float step = speed * Time.deltaTime;
			if (to.magnitude > step)
			{
				transform.position += to.normalized * step;
				return;
			}
			transform.position = target;
			float delay;
			if (delays.TryGetValue(index, out delay)) waitUntil = Time.time + delay;
			if (++index >= pathContainer.waypoints.Length) moving = false;
		}
	}

	public class navMove : PathMover { }

	public class splineMove : PathMover { }
}
