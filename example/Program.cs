using System;
using UnityEngine;

/// <summary>
/// The host's part for the first mission: builds its scene in code, as the engine would load it,
/// presses play, kills the boss and prints the outcome.
/// </summary>
public static class Program
{
	static GameObject Make(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static T Make<T>(string name) where T : Component, new()
	{
		return Make(name).AddComponent<T>();
	}

	public static void Main()
	{
		Engine.Reset();
		GlobalInfo.MainGameInfo.currentLevel = 0;

		// The player starts hidden behind the mission brief.
		GameObject player = Make("Player");
		player.AddComponent<FPSController>();
		player.AddComponent<FPSInputController>();
		player.AddComponent<TouchController>();
		player.AddComponent<GunHanddle>().CurrentGun = Make("Gun", player);
		FPSStatus status = player.AddComponent<FPSStatus>();
		status.blood = Make<Canvas>("Blood");
		status.health = Make<UISlider>("HealthBar");
		player.SetActive(false);

		// The boss stands under a root object that carries its soldier behaviour, so its death
		// report names the root.
		GameObject bossRoot = Make("Boss");
		SoldierBehaviour soldier = bossRoot.AddComponent<SoldierBehaviour>();
		soldier.currentType = GlobalInfo.AIType.Idle;
		soldier.blood_prefab = Make("BloodSplash");
		soldier.frontDie = Make("DeadBodyFront");
		soldier.backDie = Make("DeadBodyBack");
		GameObject boss = Make("BossBody", bossRoot);
		boss.AddComponent<BossBehaviour>();

		GameObject manager = Make("GameManager");
		manager.AddComponent<AudioSource>();
		Mission1Manage mission = manager.AddComponent<Mission1Manage>();
		mission.boss = boss;
		mission.guardmans = new[] { Make("Guard1"), Make("Guard2") };
		mission.guardsmansfirstpos = new[] { Make("Start1").transform, Make("Start2").transform, Make("BossStart").transform };
		mission.guardsmansfirstpos[2].position = new Vector3(0, 0, 40);
		mission.solmanager = Make<PlayMakerFSM>("SoldierManager");
		mission.Utime = Make<UILabel>("TimeLabel");
		mission.UILeftEnemy = Make<UILabel>("EnemyLabel");
		mission.UILeftBullet = Make<UILabel>("BulletLabel");
		mission.appendixfail = Make<UILabel>("FailText");
		mission.appendixsuccess = Make<UILabel>("SuccessText");
		mission.exhibitoncamera = Make("ExhibitionCamera");
		mission.MissionBriefUI = Make("MissionBrief");
		mission.player = player;
		mission.levelClear = Make("LevelClear");
		mission.levelFail = Make("LevelFail");
		mission.disappear = new[] { Make("BriefProps") };
		mission.levelui = Make("LevelUI");
		mission.topButtons = Make("TopButtons");
		mission.pausepanel = Make("PausePanel");
		mission.pausebutton = Make("PauseButton");
		mission.actioncamera = Make("ActionCamera");
		foreach (GameObject hidden in new[] { mission.levelClear, mission.levelFail, mission.levelui, mission.pausepanel, mission.pausebutton })
		{
			hidden.SetActive(false);
		}

		// The play button, then the mission's scripted opening sets the action going.
		Engine.Step(0.5f);
		mission.AutoPlayButton();
		Engine.Step(2.5f);
		mission.actionStarted = true;
		Engine.Step(3f);
		soldier.Damage(100f, true);
		Engine.Step(1f);

		Console.WriteLine("Time left: " + mission.Utime.text);
		Console.WriteLine("Enemies left: " + mission.UILeftEnemy.text);
		Console.WriteLine("Result: " + mission.appendixsuccess.text);
		Console.WriteLine("MaxLevel: " + PlayerPrefs.GetInt("MaxLevel"));
	}
}
