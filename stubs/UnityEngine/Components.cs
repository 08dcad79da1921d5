// Stand-in for the Unity engine's built-in components and assets (Animation, physics, audio, camera,
// GUI text, navigation agent). There is no renderer, physics or sound device here: animations are
// clips by name with lengths, a CharacterController moves by what it is told, physics does not run.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public float length { get { return clip.length; } }
	}

	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				return states.TryGetValue(name, out state) ? state : null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { name = newName, clip = clip };
		}

		public AnimationClip GetClip(string name) { return this[name] == null ? null : this[name].clip; }

		public bool Play(string name)
		{
			if (this[name] == null)
			{
				Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			playing = name;
			return true;
		}

		public void CrossFade(string name) { Play(name); }

		public AnimationState CrossFadeQueued(string name)
		{
			Play(name);
			return this[name];
		}

		public void Stop() { playing = null; }

		public bool IsPlaying(string name) { return playing == name; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class CharacterController : Collider
	{
		// Moves along the ground by speed times the frame time.
		public bool SimpleMove(Vector3 speed)
		{
			if (!enabled) return false;
			transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
			return true;
		}
	}

	public class Collision
	{
		public Collision(GameObject other) { gameObject = other; }
		public GameObject gameObject { get; private set; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;

		// No sound device: the request is logged.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Debug.Log("PlayClipAtPoint " + clip.name);
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class Camera : Behaviour
	{
		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.activeInHierarchy && go.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}
	}

	public class Canvas : Behaviour { }

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
	}

	public class Texture2D : Object { }

	public class NavMeshAgent : Behaviour { }
}
