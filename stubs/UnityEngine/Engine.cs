// Stand-in for the Unity engine's player loop: not the engine, a small frame loop that a host drives.
// The host builds a scene in code, then calls Engine.Step; Engine.Reset clears it between scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		// Real time of one frame; game time advances by this times Time.timeScale.
		public static float FrameTime = 0.02f;
		// What Debug and the device stand-ins logged, in order.
		public static readonly List<string> Log = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
		internal static double now;
		internal static float deltaTime;
		internal static float timeScale = 1f;
		internal static int frameCount;
		static bool playing;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			Log.Clear();
			now = 0;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
			playing = false;
			AudioListener.pause = false;
			Application.loadedLevel = 0;
			PlayerPrefs.DeleteAll();
		}

		// Runs as many frames as fit in these seconds of real time (at least one).
		public static void Step(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Frame();
		}

		static void Frame()
		{
			if (!playing)
			{
				// The scene is loaded: its active objects wake in the order they were made.
				playing = true;
				foreach (GameObject go in objects.ToArray())
				{
					if (go.activeInHierarchy) Activated(go);
				}
			}
			frameCount++;
			deltaTime = FrameTime * timeScale;
			now += deltaTime;
			List<MonoBehaviour> live = Live();
			foreach (MonoBehaviour mb in live)
			{
				if (!mb.started && IsLive(mb))
				{
					mb.started = true;
					// A Start written as an IEnumerator is only created here, never run, unlike
					// Unity, which runs such a Start as a coroutine.
					Call(mb, "Start", null);
				}
			}
			foreach (MonoBehaviour mb in live)
			{
				if (mb.started && IsLive(mb)) Call(mb, "Update", null);
			}
			foreach (var due in invokes.ToArray())
			{
				if (now < due.due) continue;
				invokes.Remove(due);
				if (!due.owner.destroyed) Invoke(due.owner, due.method, null);
			}
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.stopped && !c.owner.destroyed && c.Ready()) c.Advance();
			}
			coroutines.RemoveAll(c => c.stopped || c.done || c.owner.destroyed);
			foreach (var due in destroyQueue.ToArray())
			{
				if (now < due.due) continue;
				destroyQueue.Remove(due);
				DestroyNow(due.obj);
			}
		}

		static List<MonoBehaviour> Live()
		{
			var live = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour mb) live.Add(mb);
				}
			}
			return live;
		}

		static bool IsLive(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!playing) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable", null);
		}

		internal static void Activated(GameObject go)
		{
			foreach (Transform t in go.transform.Subtree())
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.ToArray())
				{
					if (c is MonoBehaviour mb) Wake(mb);
				}
			}
		}

		// A deactivated object's scripts get OnDisable and lose their coroutines.
		internal static void Deactivated(GameObject go)
		{
			if (!playing) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				if (mb.enabled && mb.awoken) Call(mb, "OnDisable", null);
				mb.StopAllCoroutines();
			}
		}

		/// <summary>
		/// Destroying here calls OnDisable but never OnDestroy, unlike Unity, which sends OnDestroy
		/// to the scripts of a destroyed object that had been active.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivated(go);
				foreach (Transform t in go.transform.Subtree())
				{
					if (t != go.transform && t.gameObject.activeInHierarchy) Deactivated(t.gameObject);
					foreach (Component c in t.gameObject.components) c.destroyed = true;
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				go.transform.parent = null;
				return;
			}
			var comp = (Component)obj;
			if (comp is MonoBehaviour mb && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
			comp.destroyed = true;
			comp.gameObject.components.Remove(comp);
		}

		internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.tag = source.tag;
			if (!source.activeSelf) copy.SetActive(false);
			if (parent != null) copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component made = c.CloneTo(copy);
				if (made is MonoBehaviour mb)
				{
					mb.awoken = false;
					mb.started = false;
				}
				copy.components.Add(made);
				map[c] = made;
			}
			foreach (Transform child in source.transform) Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		// Fields of a copy that point into the copied hierarchy point at the copy's own parts.
		internal static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.GetValue(c) is Object value && map.TryGetValue(value, out Object mapped)) f.SetValue(c, mapped);
				}
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		// Calls a script's method by name; false when it has none.
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			if (Find(mb.GetType(), name) == null) return false;
			Invoke(mb, name, value);
			return true;
		}

		internal static object Invoke(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) throw new MissingMethodException(mb.GetType().Name, name);
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				// An enum value reaches an int parameter, as the engine's SendMessage allows.
				args = new[] { value is Enum && ps[0].ParameterType == typeof(int) ? Convert.ToInt32(value) : value };
			}
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			coroutines.Add(c);
			c.Advance();
			if (c.done) coroutines.Remove(c);
			return c;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal bool stopped;
		object wait;
		double resumeAt;
		int yieldFrame;

		internal void Advance()
		{
			if (!routine.MoveNext())
			{
				done = true;
				return;
			}
			wait = routine.Current;
			yieldFrame = Engine.frameCount;
			if (wait is WaitForSeconds w) resumeAt = Engine.now + w.seconds;
		}

		// null, WaitForEndOfFrame and WaitForFixedUpdate resume the next frame; a yielded
		// coroutine resumes once it has ended.
		internal bool Ready()
		{
			// Unity resumes WaitForEndOfFrame at the end of the frame it was yielded in, but this
			// stub resumes it a frame later.
			if (Engine.frameCount <= yieldFrame) return false;
			if (wait is WaitForSeconds) return Engine.now >= resumeAt;
			if (wait is Coroutine inner) return inner.done;
			return true;
		}
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.now; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
	}
}
