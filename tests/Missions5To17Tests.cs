/*
 * Checks missions 5, 8 and 11 and the multi-stage manager across levels 5 to 17. It covers the
 * time, enemy and bullet limits each stage sets, how play or the alarm starts the guards, the
 * rules for arrows, runaways and the boss, the tenth stage's paused boss, the out-of-ammo fail
 * with its DisableObjects component, and where the multi-mission stages place the player and
 * enemies. Multi lays out five sniper spots and six positions with known poses, so a test can tell
 * which one a stage chose.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GlobalInfo;
using SWS;
using UnityEngine;
using Xunit;

public class Missions5To17Tests
{
	static void Play(MonoBehaviour m)
	{
		Engine.Step(0.1f);
		// Pressing play by message works for any manager type without a cast.
		m.SendMessage("playbuttonrelease");
	}

	static MissionEightManage Eight(GameLevel level, int guards)
	{
		Scene.Reset(level);
		MissionEightManage m = Scene.Mission<MissionEightManage>(guards);
		m.stoper.AddComponent<RotateStopMark>();
		return m;
	}

	static string State(GameObject go)
	{
		// This returns null while the FSM has taken no event, which several tests assert before
		// the action starts.
		return go.GetPlayMakerFsmByName("AIFSM").ActiveStateName;
	}

	// The stage's sniper spot k stands at (k, 2, 0) turned 30k degrees, the positions apart and
	// turned apart; each OnMission component waits disabled for its stage.
	static MultiMissionManager Multi(GameLevel level)
	{
		Scene.Reset(level);
		MultiMissionManager m = Scene.Mission<MultiMissionManager>(0);
		for (int k = 0; k < 5; k++)
		{
			// The spots are made under Sniperpos in order, so stage thirteen is expected at spot 0
			// and seventeen at spot 4.
			Transform spot = Scene.Make("Spot", m.Sniperpos).transform;
			spot.position = new Vector3(k, 2, 0);
			spot.rotation = Quaternion.Euler(0, 30 * k, 0);
		}
		for (int i = 0; i < 6; i++)
		{
			m.positions[i].position = new Vector3(10 * i, 0, 0);
			m.positions[i].rotation = Quaternion.Euler(0, 60 * i, 0);
		}
		// All five OnMission components start disabled, so the stage test can check that exactly
		// one gets enabled.
		m.gameObject.AddComponent<OnMission16>().enabled = false;
		m.gameObject.AddComponent<OnMission17>().enabled = false;
		m.gameObject.AddComponent<OnMission18>().enabled = false;
		m.gameObject.AddComponent<OnMission19>().enabled = false;
		m.gameObject.AddComponent<OnMission20>().enabled = false;
		Engine.Step(0.1f);
		return m;
	}

	[Theory]
	[InlineData(typeof(Mission5Manage), GameLevel.FifthStage, 50f, 1, 2)]
	[InlineData(typeof(Mission5Manage), GameLevel.SixthStage, 50f, 3, 3)]
	[InlineData(typeof(Mission5Manage), GameLevel.SeventhStage, 50f, 4, 4)]
	[InlineData(typeof(MissionEightManage), GameLevel.EightStage, 50f, 2, 2)]
	[InlineData(typeof(MissionEightManage), GameLevel.NinethStage, 50f, 5, 8)]
	[InlineData(typeof(MissionEightManage), GameLevel.tenthStage, 50f, 1, 1)]
	[InlineData(typeof(Mission11Manage), GameLevel.elevenStage, 50f, 4, 10)]
	[InlineData(typeof(Mission11Manage), GameLevel.thirtheenStage, 60f, 3, 8)]
	[InlineData(typeof(Mission11Manage), GameLevel.fourteenStage, 60f, 3, 8)]
	[InlineData(typeof(Mission11Manage), GameLevel.tweleveStage, 30f, 1, 1)]
	public void StagesSetTheirLimits(Type managerType, GameLevel level, float time, int enemies, int bullets)
	{
		Scene.Reset(level);
		// The manager type comes from the data, so Scene.Mission is called through
		// MakeGenericMethod. One guard is enough because only the limits are read, after 0.02 s.
		typeof(Scene).GetMethod("Mission").MakeGenericMethod(managerType).Invoke(null, new object[] { 1 });
		Engine.Step(0.02f);
		Assert.Equal((time, enemies, bullets), (MainGameInfo.missiontime, MainGameInfo.LeftEnemy, MainGameInfo.LeftBullet));
	}

	[Fact]
	public void Mission5FifthStageStartsAtPlayAndAllHeadshotsExcel()
	{
		Scene.Reset(GameLevel.FifthStage);
		Mission5Manage m = Scene.Mission<Mission5Manage>(1);
		// The arrow is hidden first, so the later check shows that a headshot kill leaves it
		// hidden.
		m.arrows[0].SetActive(false);
		Play(m);
		// On the fifth stage, pressing play starts the action at once: the FSM is in
		// SetActionStart and the alarm shows.
		Assert.Equal("SetActionStart", State(m.guardmans[0].transform.parent.gameObject));
		Assert.True(m.alarmObject.activeSelf);
		Scene.Kill("Guard0");
		Assert.False(m.arrows[0].activeSelf);
		Engine.Step(0.1f);
		Assert.Equal("Excellent!\n Good job", m.appendixsuccess.text);
		Assert.False(m.levelClear.activeSelf);
		Engine.Step(1.5f);
		Assert.True(m.levelClear.activeSelf);
	}

	[Fact]
	public void Mission5AlarmStartsTheActionAndTheFirstGuardShowsTheArrows()
	{
		Scene.Reset(GameLevel.SixthStage);
		Mission5Manage m = Scene.Mission<Mission5Manage>(3);
		foreach (GameObject arrow in m.arrows) arrow.SetActive(false);
		Play(m);
		// On the sixth stage the action waits for the alarm. There is still no FSM state at 9.8 s,
		// and every guard has started by 10.1 s.
		Engine.Step(9.8f);
		Assert.Null(State(m.guardmans[0].transform.parent.gameObject));
		Engine.Step(0.3f);
		Assert.All(m.guardmans, g => Assert.Equal("SetActionStart", State(g.transform.parent.gameObject)));
		// A headshot on Guard1 keeps the arrows off, while the body shot on Guard0 turns on the
		// first two arrows.
		Scene.Kill("Guard1");
		Assert.False(m.arrows[0].activeSelf);
		Scene.Kill("Guard0", false);
		Assert.True(m.arrows[0].activeSelf && m.arrows[1].activeSelf);
		Scene.Kill("Guard2");
		Engine.Step(1.6f);
		Assert.Equal("Congratulations!\n Good job", m.appendixsuccess.text);
		Assert.True(m.levelClear.activeSelf);
	}

	[Fact]
	public void Mission5WinBeforeTheAlarmLeavesTheAlarmOff()
	{
		Scene.Reset(GameLevel.SixthStage);
		Mission5Manage m = Scene.Mission<Mission5Manage>(3);
		Play(m);
		// Killing all three guards before the alarm fills clears the level. Even 11 s later the
		// alarm never starts the action or shows.
		for (int i = 0; i < 3; i++) Scene.Kill("Guard" + i);
		Engine.Step(11f);
		Assert.True(m.levelClear.activeSelf);
		Assert.False(m.actionStarted || m.alarmObject.activeSelf);
		Assert.Null(State(m.guardmans[0].transform.parent.gameObject));
	}

	[Fact]
	public void Mission5BossDeathMeansTheEnemyEscaped()
	{
		Scene.Reset(GameLevel.FifthStage);
		Mission5Manage m = Scene.Mission<Mission5Manage>(1);
		Play(m);
		// A boss death on the fifth stage fails as Enemy Escaped! and hides the guard.
		Scene.Kill("Boss");
		Assert.Equal("Enemy Escaped!", m.appendixfail.text);
		Assert.True(m.levelFail.activeSelf);
		Assert.False(m.guardmans[0].activeInHierarchy);
	}

	[Fact]
	public void Mission8EightStageGuardDeathSendsTheOtherAwayAndTheBossCounts()
	{
		MissionEightManage m = Eight(GameLevel.EightStage, 2);
		Play(m);
		// Guard1's death sends the other guard's parent FSM to toRunaway and leaves the dead
		// guard's FSM untouched. The boss then counts as the last enemy, dropping the label to 0.
		Scene.Kill("Guard1");
		Assert.Equal("toRunaway", State(m.guardmans[0].transform.parent.gameObject));
		Assert.Null(State(m.guardmans[1].transform.parent.gameObject));
		Scene.Kill("Boss");
		Assert.Equal("0", m.UILeftEnemy.text);
		Engine.Step(0.1f);
		Assert.Equal("Congratulations!\n Good job", m.appendixsuccess.text);
	}

	// Path 0 waits at waypoint 3, the others at waypoint 1: Scene.Reset's seed picks path 1 of three.
	[Fact]
	public void Mission8TenthStageBossWaitsPausedOnAPathAndWakesInTheLastFiveSeconds()
	{
		foreach (int paths in new[] { 3, 1 })
		{
			MissionEightManage m = Eight(GameLevel.tenthStage, 1);
			// Trimming the list to one path forces the choice of path 0, so the pause at waypoint
			// 3 is also covered.
			Array.Resize(ref m.paths, paths);
			Play(m);
			navMove mover = m.boss.GetComponent<navMove>();
			int chosen = Array.IndexOf(m.paths, mover.pathContainer);
			// delays is private to PathMover and is read by reflection; the expected map holds one
			// 1 s pause.
			var delays = (Dictionary<int, float>)typeof(PathMover).GetField("delays", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mover);
			Assert.Equal(new Dictionary<int, float> { [chosen == 0 ? 3 : 1] = 1f }, delays);
			Assert.Equal(paths == 1 ? 0 : 1, chosen);
			// BossBehaviour is switched off by hand. After 10.1 s the boss is still at the origin,
			// where every path starts. It is switched back on only between 54.8 and 55.3 s after
			// play.
			m.boss.GetComponent<BossBehaviour>().enabled = false;
			Engine.Step(10.1f);
			Assert.Equal(Vector3.zero.ToString(), m.boss.transform.position.ToString());
			Engine.Step(44.7f);
			Assert.False(m.boss.GetComponent<BossBehaviour>().enabled);
			Engine.Step(0.5f);
			Assert.True(m.boss.GetComponent<BossBehaviour>().enabled);
		}
	}

	[Fact]
	public void Mission8OutOfAmmoWithDisableObjectsFailsAndHidesItsObjects()
	{
		// The scene is built at level 0 with two guards. DisableObjects starts disabled with one
		// crate, and the out-of-ammo fail must enable it and hide the crate.
		MissionEightManage m = Eight(0, 2);
		DisableObjects hider = m.gameObject.AddComponent<DisableObjects>();
		hider.enabled = false;
		hider.objects = new[] { Scene.Make("Crate") };
		Play(m);
		Scene.LastBulletMissed(m);
		Assert.Equal("Failed", m.appendixfail.text);
		Assert.True(hider.enabled && m.levelFail.activeSelf);
		Assert.False(hider.objects[0].activeSelf);
	}

	[Fact]
	public void Mission11ElevenStagePlayFreesTheGuardsAndTheClearLeadsOn()
	{
		Scene.Reset(GameLevel.elevenStage);
		Mission11Manage m = Scene.Mission<Mission11Manage>(3);
		m.actioncar.AddComponent<AudioSource>();
		// The movers are switched off and guard 1's start spot is moved, so the test can show that
		// play turns the movers back on and that guard 1 ends up at its start spot.
		foreach (GameObject guard in m.guardmans) guard.GetComponent<navMove>().enabled = false;
		m.guardsmansfirstpos[1].position = new Vector3(4, 0, 2);
		Play(m);
		// Play detaches each guard body from its root, enables its agent, animator and mover,
		// points its head's RootObject at the body, and sends ToIdle to the body's FSM. Mission 11
		// then matches kills by the body's own name.
		foreach (GameObject guard in m.guardmans)
		{
			Assert.Null(guard.transform.parent);
			Assert.True(guard.GetComponent<NavMeshAgent>().enabled && guard.GetComponent<MoveAnimator>().enabled && guard.GetComponent<navMove>().enabled);
			Assert.Same(guard, guard.GetComponentInChildren<Hit_Head>().RootObject);
			Assert.Equal("ToIdle", State(guard));
			Scene.Kill(guard.name);
		}
		Assert.Equal(new Vector3(4, 0, 2).ToString(), m.guardmans[1].transform.position.ToString());
		Scene.Kill("Boss");
		Engine.Step(0.1f);
		Assert.Equal("Good job", m.appendixsuccess.text);
		Engine.Step(1.5f);
		Assert.True(m.levelClear.activeSelf);
		m.homebuttonreleased();
		Assert.Equal(1, Application.loadedLevel);
		m.replybuttonreleased();
		Assert.Equal(2, Application.loadedLevel);
		m.nextbuttonreleased();
		// Next from stage eleven moves on to stage twelve and loads scene 2.
		Assert.Equal((GameLevel.tweleveStage, 2), (MainGameInfo.currentLevel, Application.loadedLevel));
	}

	[Fact]
	public void Mission11StartsByItselfAfter25Seconds()
	{
		Scene.Reset();
		Mission11Manage m = Scene.Mission<Mission11Manage>(1);
		// Without play, mission 11 starts by itself between 24.8 and 25.2 s. Its guard is still
		// under its root at that point.
		Engine.Step(24.8f);
		Assert.False(m.player.activeSelf);
		Engine.Step(0.4f);
		Assert.True(m.player.activeSelf && m.levelui.activeSelf);
		Assert.NotNull(m.guardmans[0].transform.parent);
	}

	// Fourteen uses the third enemy set and fifteen the second; OnMission16 to 20 follow the sets.
	[Theory]
	[InlineData(GameLevel.thirtheenStage, "missiononeEnemies", typeof(OnMission16), 80f, 2, 10)]
	[InlineData(GameLevel.fourteenStage, "missionthreeEnemies", typeof(OnMission18), 60f, 3, 10)]
	[InlineData(GameLevel.fifteenStage, "missiontwoEnemies", typeof(OnMission17), 70f, 3, 10)]
	[InlineData(GameLevel.sixteenStage, "missionfourEnemies", typeof(OnMission19), 50f, 2, 10)]
	[InlineData(GameLevel.seventeenStage, "missionfiveEnemies", typeof(OnMission20), 60f, 1, 5)]
	public void MultiMissionStagesTakeTheirSpotEnemiesAndCounts(GameLevel level, string enemies, Type onMission, float time, int left, int bullets)
	{
		MultiMissionManager m = Multi(level);
		// k counts stages from thirteen. For example, fifteen gives k = 2, which means spot (2, 2,
		// 0) turned 60 degrees.
		int k = level - GameLevel.thirtheenStage;
		Assert.Equal(new Vector3(k, 2, 0).ToString(), m.player.transform.position.ToString());
		Assert.Equal(Quaternion.Euler(0, 30 * k, 0).ToString(), m.player.transform.rotation.ToString());
		// FPSController.originalRotation must follow the spot's rotation, so later resets of the
		// aim return to it.
		Assert.Equal(m.player.transform.rotation.ToString(), m.player.GetComponent<FPSController>().originalRotation.ToString());
		Assert.Equal(Scene.Get<GameObject[]>(m, enemies), m.guardmans);
		// Exactly one OnMission component may be enabled, and it must be the one for this stage's
		// enemy set.
		Assert.Equal(onMission, Assert.Single(m.GetComponents<MonoBehaviour>(), c => c.enabled && c.GetType().Name.StartsWith("OnMission")).GetType());
		Assert.Equal((time, left, bullets), (MainGameInfo.missiontime, MainGameInfo.LeftEnemy, MainGameInfo.LeftBullet));
		Assert.Equal((left.ToString(), bullets.ToString()), (m.UILeftEnemy.text, m.UILeftBullet.text));
	}

	[Fact]
	public void MultiMissionLastStagePlacesItsEnemiesAndItsClearCompletesTheGame()
	{
		MultiMissionManager m = Multi(GameLevel.seventeenStage);
		// The positions lie 10 apart and are turned 60 degrees apart. A point 1.5 units back along
		// a position's forward therefore identifies the position the stage used, and all its
		// enemies must stand there.
		Transform spot = Array.Find(m.positions, p => (p.position - p.forward * 1.5f).ToString() == m.guardmans[0].transform.position.ToString());
		Assert.NotNull(spot);
		Assert.All(m.guardmans, g => Assert.Equal((spot.position - spot.forward * 1.5f).ToString(), g.transform.position.ToString()));
		Scene.Kill(m.guardmans[0].name);
		Engine.Step(0.1f);
		// Clearing seventeen, the last stage, sets FullCompleted within 0.1 s, and the clear
		// screen that follows offers no next button.
		Assert.True(MainGameInfo.FullCompleted);
		Engine.Step(1.5f);
		Assert.True(m.levelClear.activeSelf);
		Assert.False(m.nextbutton.activeSelf);
	}

	// A win or running out of ammo ends the mission: the alarm no longer fills and starts the action.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void MultiMissionEndStopsTheAlarm(bool won)
	{
		MultiMissionManager m = Multi(GameLevel.seventeenStage);
		m.playbuttonrelease();
		if (won) Scene.Kill(m.guardmans[0].name);
		else Scene.LastBulletMissed(m);
		// 10.5 s is longer than the roughly 10 s the alarm needed to start the action in the other
		// tests.
		Engine.Step(10.5f);
		Assert.True(MainGameInfo.missionend);
		Assert.False(m.actionStarted || m.AlarmObject.activeSelf);
	}
}
