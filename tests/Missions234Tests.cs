/*
 * Covers missions 2, 3 and 4 on levels 1, 2 and 3: how the alarm bar fills and starts the action,
 * when the clock starts, which kills win or fail, and the delays before the end screens. Load and
 * PlayFour build the scene through Scene.Mission and let it wake for 0.1 s. AIFSM looks up an
 * object's FSM by name. KillAllThenClear reports headshot kills for a given number of guards,
 * checks the result label by 1.4 s while the clear screen is still hidden, expects that screen by
 * 1.6 s, and then checks the saved MaxLevel.
 */
using System;
using GlobalInfo;
using SWS;
using UnityEngine;
using Xunit;

public class Missions234Tests
{
	// The mission's scene at that level, loaded and awake, with the brief still showing.
	static T Load<T>(int level, int guards) where T : MonoBehaviour, new()
	{
		// Casting the level into MainGameInfo.currentLevel lets the manager set itself up for that
		// stage.
		Scene.Reset((GameLevel)level);
		T m = Scene.Mission<T>(guards);
		Engine.Step(0.1f);
		return m;
	}

	static PlayMakerFSM AIFSM(GameObject go)
	{
		return GameObjectExtension.GetPlayMakerFsmByName(go, "AIFSM");
	}

	// Every guard's death by headshot: the result shows at once, the clear screen 1.5 s later.
	static void KillAllThenClear(int guards, string result, UILabel label, GameObject levelClear, int maxLevel)
	{
		// Scene.Enemy names the roots Guard0, Guard1 and so on, and each Kill counts as a headshot
		// by default.
		for (int i = 0; i < guards; i++) Scene.Kill("Guard" + i);
		Engine.Step(1.4f);
		Assert.Equal(result, label.text);
		Assert.False(levelClear.activeSelf);
		Engine.Step(0.2f);
		Assert.True(levelClear.activeSelf);
		Assert.Equal(maxLevel, PlayerPrefs.GetInt("MaxLevel"));
	}

	[Fact]
	public void AlarmStartsTheActionOnceThenTheGuardAndBossDeathsWin()
	{
		Mission2Manage m = Load<Mission2Manage>(1, 2);
		m.AutoPlayButton();
		Engine.Step(2.1f);
		Assert.True(m.player.activeSelf);
		// The alarm fills from play: after 5 s the bar is near half, and 5.1 s later it is full.
		// At that point the action starts, the alarm shows and the bar's parent hides.
		Engine.Step(5f);
		Assert.InRange(m.alarm.fillAmount, 0.49f, 0.52f);
		Assert.False(m.actionStarted || m.AlarmObject.activeSelf);
		Engine.Step(5.1f);
		Assert.True(m.actionStarted && m.AlarmObject.activeSelf);
		Assert.False(m.alarm.transform.parent.gameObject.activeSelf);
		Assert.Equal("toBossBehaviour", m.boss.transform.parent.GetComponent<PlayMakerFSM>().ActiveStateName);
		PlayMakerFSM guard = AIFSM(m.guardmans[0]);
		Assert.Equal("toSoldierBehaviour", guard.ActiveStateName);
		// A guard moved to Patrol by hand must stay there when AIactionStart is called again, so
		// the start event is sent only once.
		guard.ChangeState("Patrol");
		m.AIactionStart();
		Assert.Equal("Patrol", guard.ActiveStateName);

		// The clock counts from the action: 2.5 s after the alarm it reads 18.
		Engine.Step(2.5f);
		Assert.Equal("18", m.Utime.text);
		// Mission 2 addresses the guard object itself (its own AIFSM), and matches its own name.
		Scene.Kill(m.guardmans[0].name);
		Assert.False(MainGameInfo.missionend);
		Scene.Kill("Boss");
		Engine.Step(0.1f);
		Assert.Equal("Excellent!\n Good job", m.appendixsuccess.text);
		Assert.Equal("Excellent!\n Good job", m.appendixfail.text);
		Assert.Equal(2, PlayerPrefs.GetInt("MaxLevel"));
		// The clock stops at the win, so its value is the same when the clear screen appears 1.5 s
		// later.
		string shown = m.Utime.text;
		Engine.Step(1.5f);
		Assert.True(m.levelClear.activeSelf);
		Assert.Equal(shown, m.Utime.text);
	}

	[Fact]
	public void MissionTwoClockRunsFromTheActionAndTimeOverFails()
	{
		// playbuttonrelease skips the intro. The clock label stays empty until the action starts,
		// at about 10 s, and it reads 0 at 30.6 s without ending the mission. The Time Over fail
		// comes within another 0.6 s.
		Mission2Manage m = Load<Mission2Manage>(1, 2);
		m.playbuttonrelease();
		Engine.Step(9.9f);
		Assert.Equal(string.Empty, m.Utime.text);
		Engine.Step(20.7f);
		Assert.Equal("0", m.Utime.text);
		Assert.False(MainGameInfo.missionend);
		Engine.Step(0.6f);
		Assert.Equal("Time Over", m.appendixfail.text);
		Assert.True(m.levelFail.activeSelf);
		Assert.False(m.topButtons.activeSelf || m.boss.transform.parent.gameObject.activeSelf || m.guardmans[0].activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("MaxLevel"));
	}

	[Fact]
	public void GuardsWalkUntilTheActionAndBothGuardsDeadClear()
	{
		Mission3Manage m = Load<Mission3Manage>(2, 2);
		// Three straight paths run along z at x = 0, 4 and 8. They replace solpaths before play,
		// so walker i is expected on path i.
		m.solpaths = Array.ConvertAll(new[] { 0, 1, 2 }, i => Scene.Path("Walk" + i, new Vector3(4 * i, 0, 0), new Vector3(4 * i, 0, 500)));
		GameObject[] walkers = { m.guardmans[0], m.guardmans[1], m.boss };
		m.AutoPlayButton();
		// 4.1 s after autoplay the two guards and the boss stand on their own path's x and have
		// moved forward along z.
		Engine.Step(4.1f);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(4f * i, walkers[i].transform.position.x);
			Assert.True(walkers[i].transform.position.z > 0f);
		}
		// After 8 s more the alarm starts the action. Guard 1 then stays put for the next second
		// while the boss keeps walking.
		Engine.Step(8f);
		Assert.True(m.actionStarted && m.alarmObject.activeSelf);
		string guardAt = m.guardmans[1].transform.position.ToString();
		float bossZ = m.boss.transform.position.z;
		Engine.Step(1f);
		Assert.Equal(guardAt, m.guardmans[1].transform.position.ToString());
		Assert.True(m.boss.transform.position.z > bossZ);
		// In mission 3 the event goes to the FSM on each guard's parent, whereas mission 2
		// addresses the body's own FSM.
		foreach (GameObject guard in m.guardmans) Assert.Equal("toSoldierBehaviour", AIFSM(guard.transform.parent.gameObject).ActiveStateName);

		// Two headshots clear mission 3 and save MaxLevel 3.
		KillAllThenClear(2, "Congratulations!\n Good job", m.appendixsuccess, m.levelClear, 3);
	}

	[Fact]
	public void KillingTheBossFailsMissionThree()
	{
		Mission3Manage m = Load<Mission3Manage>(2, 2);
		m.playbuttonrelease();
		// Mission 3 fails as soon as the boss dies, even with a guard still standing, and that
		// guard's root is hidden.
		Scene.Kill("Guard0");
		Scene.Kill("Boss");
		Assert.Equal("Boss Dead", m.appendixfail.text);
		Assert.True(m.levelFail.activeSelf);
		Assert.False(m.guardmans[1].transform.parent.gameObject.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("MaxLevel"));
	}

	// Mission 4's guards, their FSMs off in the scene, played.
	static Mission4Manage PlayFour(out PlayMakerFSM[] fsms)
	{
		Scene.Reset((GameLevel)3);
		Mission4Manage m = Scene.Mission<Mission4Manage>(3);
		fsms = Array.ConvertAll(m.guardmans, g => AIFSM(g.transform.parent.gameObject));
		// The FSMs are switched off before the first step, so the test can show the manager leaves
		// them off until play.
		foreach (PlayMakerFSM fsm in fsms) fsm.enabled = false;
		Engine.Step(0.1f);
		Assert.DoesNotContain(fsms, f => f.enabled);
		m.playbuttonrelease();
		return m;
	}

	[Fact]
	public void GuardsWakeOnPlayAndThreeHeadshotsWin()
	{
		Mission4Manage m = PlayFour(out PlayMakerFSM[] fsms);
		Assert.All(fsms, f => Assert.True(f.enabled));
		Assert.False(m.boss.transform.parent.gameObject.activeSelf);
		// 10.1 s after play every guard's FSM has reached SetActionStart.
		Engine.Step(10.1f);
		Assert.All(fsms, f => Assert.Equal("SetActionStart", f.ActiveStateName));
		KillAllThenClear(3, "Excellent!\n Good job", m.appendixsuccess, m.levelClear, 4);
	}

	[Fact]
	public void OneBodyShotFailsMissionFour()
	{
		Mission4Manage m = PlayFour(out _);
		Scene.Kill("Guard0");
		// Guard1's kill is a body shot. Once all three are dead the success label reads Head Shots
		// Missed, and the fail screen shows instead of the clear screen within 2 s.
		Scene.Kill("Guard1", false);
		Scene.Kill("Guard2");
		Engine.Step(2f);
		Assert.Equal("Head Shots Missed", m.appendixsuccess.text);
		Assert.True(m.levelFail.activeSelf);
		Assert.False(m.levelClear.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("MaxLevel"));
	}

	[Fact]
	public void TheLastBulletMissingFailsMissionFourOutOfAmmo()
	{
		Mission4Manage m = PlayFour(out _);
		Scene.Kill("Guard0");
		// Scene.LastBulletMissed sets the bullets to 0 and checks the mission is still open at 1.4
		// s. The out-of-ammo fail then hides the guard still standing.
		Scene.LastBulletMissed(m);
		Assert.Equal("Out of Ammo", m.appendixfail.text);
		Assert.True(m.levelFail.activeSelf);
		Assert.False(m.guardmans[2].transform.parent.gameObject.activeSelf);
	}
}
