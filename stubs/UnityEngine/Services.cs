// Stand-in for the Unity engine's services (Application, PlayerPrefs, Debug, Gizmos, Handheld,
// Resources) and script attributes. Scene loading only records the index asked for; preferences live
// in memory; there is no editor, device or asset store, so gizmos, vibration and asset unloading log
// or do nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index)
		{
			loadedLevel = index;
			Debug.Log("LoadLevel " + index);
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value) { ints[key] = value; }

		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log.Add(Convert.ToString(message)); }
		public static void LogWarning(object message) { Engine.Log.Add("Warning: " + message); }
		public static void LogError(object message) { Engine.Log.Add("Error: " + message); }
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius)
		{
			Debug.Log("Gizmos.DrawSphere " + center + " " + radius + " " + color);
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
