using System;
using System.Reflection;
using GlobalInfo;
using SWS;
using UnityEngine;

// The engine stand-in is one shared world: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes in code as the engine would load them from the scene file.
/// </summary>
static class Scene
{
	// The events the scenes' FSMs answer; each moves the FSM to the state of the same name.
	static readonly string[] Events = { "toSoldierBehaviour", "toBossBehaviour", "toFoldIdle", "SetActionStart", "toRunaway", "ToIdle" };
	static readonly string[] Hidden = { "levelClear", "levelFail", "levelui", "pausepanel", "pausebutton", "AlarmObject", "alarmObject" };

	public static GameObject Make(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static T Make<T>(string name, GameObject parent = null) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	// A new scene of a new game at that level.
	public static void Reset(GameLevel level = 0)
	{
		Engine.Reset();
		UnityEngine.Random.seed = 7;
		MainGameInfo.currentLevel = level;
		MainGameInfo.missionend = false;
		MainGameInfo.heliDestroyed = false;
		MainGameInfo.FullCompleted = false;
		MainGameInfo.maxLevelIndex = 0;
		MainGameInfo.missiontime = 0f;
	}

	public static PlayMakerFSM Fsm(GameObject go, string name)
	{
		var fsm = go.AddComponent<PlayMakerFSM>();
		fsm.FsmName = name;
		foreach (string e in Events) fsm.transitions.Add(new FsmTransition(null, e, e));
		return fsm;
	}

	public static PathManager Path(string name, params Vector3[] points)
	{
		PathManager path = Make<PathManager>(name);
		path.waypoints = Array.ConvertAll(points, p => { Transform t = Make(name + "Point").transform; t.position = p; return t; });
		return path;
	}

	// The player, hidden behind the mission brief, with its controls and gun.
	public static GameObject Player()
	{
		GameObject player = Make("Player");
		player.AddComponent<FPSController>();
		player.AddComponent<FPSInputController>();
		player.AddComponent<TouchController>();
		player.AddComponent<GunHanddle>().CurrentGun = Make("Gun", player);
		player.SetActive(false);
		return player;
	}

	// An enemy body under a parent object; both carry an AIFSM and the body a mover and head.
	public static GameObject Enemy(string name)
	{
		GameObject root = Make(name);
		Fsm(root, "AIFSM");
		GameObject body = Make(name + "Body", root);
		Fsm(body, "AIFSM");
		body.AddComponent<navMove>();
		body.AddComponent<NavMeshAgent>().enabled = false;
		body.AddComponent<MoveAnimator>().enabled = false;
		Make<Hit_Head>("Head", body);
		return body;
	}

	// The GameManager with a mission manager whose every field the scene sets.
	public static T Mission<T>(int guards) where T : MonoBehaviour, new()
	{
		GameObject gm = Make("GameManager");
		gm.AddComponent<AudioSource>();
		T m = gm.AddComponent<T>();
		if (typeof(T).GetField("boss") != null)
		{
			GameObject boss = Enemy("Boss");
			boss.AddComponent<BossBehaviour>();
			Fsm(boss.transform.parent.gameObject, "BossFSM");
			Set(m, "boss", boss);
		}
		Set(m, "player", Player());
		var guardmans = new GameObject[guards];
		for (int i = 0; i < guards; i++) guardmans[i] = Enemy("Guard" + i);
		Set(m, "guardmans", guardmans);
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			if (f.GetValue(m) != null) continue;
			Type t = f.FieldType;
			if (t == typeof(GameObject)) f.SetValue(m, Make(f.Name));
			else if (t == typeof(UISprite)) f.SetValue(m, Make<UISprite>(f.Name, Make(f.Name + "Bar")));
			else if (t.IsSubclassOf(typeof(Component)) && t != typeof(Transform)) f.SetValue(m, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(Make(f.Name), null));
			else if (t == typeof(GameObject[])) f.SetValue(m, new[] { Make(f.Name + "0"), Make(f.Name + "1") });
			else if (t == typeof(Transform[])) f.SetValue(m, Array.ConvertAll(new int[6], i => Make(f.Name).transform));
			else if (t == typeof(PathManager[])) f.SetValue(m, Array.ConvertAll(new int[3], i => Path(f.Name, Vector3.zero, new Vector3(0, 0, 10))));
			if (Array.IndexOf(Hidden, f.Name) >= 0) ((GameObject)f.GetValue(m)).SetActive(false);
		}
		Get<UISprite>(m, "alarm").fillAmount = 0f;
		return m;
	}

	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	public static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	// The last bullet fired and missed: the manager judges the ammo 1.5 s later, not before.
	public static void LastBulletMissed(MonoBehaviour m)
	{
		MainGameInfo.LeftBullet = 0;
		m.StartCoroutine("LeftBulletProcessGame");
		Engine.Step(1.4f);
		Xunit.Assert.False(MainGameInfo.missionend);
		Engine.Step(0.2f);
	}

	// A kill as the game reports it to the GameManager.
	public static void Kill(string name, bool headshot = true)
	{
		GameObject.Find("GameManager").SendMessage("DeadResult", new DeadEnemyResult(name, headshot));
	}
}
