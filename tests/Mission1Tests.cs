/*
 * Drives Mission1Manage through Scene and the Engine clock, checking the handoff from the brief to
 * play, the win and fail endings, the saved MaxLevel, pause and the countdown, the scene buttons,
 * and how each mission manager routes a fighter's next patrol command. Each test starts from
 * Scene.Reset, so the static MainGameInfo values do not carry over from one test to the next. Play
 * bundles the usual opening: two guards, autoplay, then enough time for the intro to finish, with
 * actionStarted set by hand so no test waits on an alarm.
 */
using System;
using System.Collections.Generic;
using GlobalInfo;
using UnityEngine;
using Xunit;

public class Mission1Tests
{
	/// <summary>
	/// The 0.1 s step lets the manager wake before AutoPlayButton is pressed. The 2.1 s step
	/// outlasts the intro, which the first test shows is still running at 1 s and over by 2.1 s.
	/// </summary>
	static Mission1Manage Play()
	{
		Scene.Reset();
		Mission1Manage m = Scene.Mission<Mission1Manage>(2);
		Engine.Step(0.1f);
		m.AutoPlayButton();
		Engine.Step(2.1f);
		m.actionStarted = true;
		return m;
	}

	[Fact]
	public void PlayThenTheBossKillWins()
	{
		Scene.Reset();
		Mission1Manage m = Scene.Mission<Mission1Manage>(2);
		// The third guard's start spot is moved before the first step, so the check after the
		// intro can show the boss placed at that spot.
		m.guardsmansfirstpos[2].position = new Vector3(3, 0, 9);
		Engine.Step(0.1f);
		m.AutoPlayButton();
		Engine.Step(1f);
		// One second in, the intro is still running: audio is paused and the player is hidden.
		Assert.True(AudioListener.pause);
		Assert.False(m.player.activeSelf);
		Engine.Step(1.1f);
		Assert.False(AudioListener.pause);
		Assert.True(m.player.activeSelf && m.levelui.activeSelf && m.pausebutton.activeSelf);
		Assert.False(m.MissionBriefUI.activeSelf || m.exhibitoncamera.activeSelf);
		// After the intro the soldier manager's FSM is expected to be in state Wait6, and the
		// brief and exhibition camera are off.
		Assert.Equal("Wait6", m.solmanager.ActiveStateName);
		Assert.Equal(new Vector3(3, 0, 9).ToString(), m.boss.transform.position.ToString());

		m.actionStarted = true;
		Engine.Step(2.5f);
		// With actionStarted forced, 2.5 s of play brings the shown clock to 18. The same value is
		// checked again after the clear screen, so the clock stops once the mission ends.
		Assert.Equal("18", m.Utime.text);
		// Mission 1 matches a guard by its root object's name. This guard's death alone does not
		// end the mission; the boss kill does.
		Scene.Kill(m.guardmans[0].transform.root.name);
		Assert.False(MainGameInfo.missionend);
		Scene.Kill("Boss");
		Assert.Equal("0", m.UILeftEnemy.text);
		Assert.Equal("Good job", m.appendixsuccess.text);
		// A win writes the same text into both the success and fail labels.
		Assert.Equal("Good job", m.appendixfail.text);
		Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
		Assert.False(m.player.GetComponent<FPSInputController>().enabled || m.player.GetComponent<FPSController>().enabled);
		Assert.False(m.player.GetComponent<GunHanddle>().CurrentGun.activeSelf);
		// A second report of the boss kill must not count again, so the enemy count stays at 0.
		Scene.Kill("Boss");
		Assert.Equal(0, MainGameInfo.LeftEnemy);
		// The clear screen follows the win after a delay of under 1.6 s, not at once.
		Engine.Step(1.6f);
		Assert.True(m.levelClear.activeSelf);
		Assert.Equal("18", m.Utime.text);
	}

	[Fact]
	public void PlayerDeathFailsAndOnlyTheFirstEndCounts()
	{
		Mission1Manage m = Play();
		// The player's death ends the mission first. The later boss kill and a direct success call
		// must change neither the labels, the screens nor MaxLevel.
		m.player.AddComponent<FPSStatus>().SendFailMessagetoGameManger((int)MissionEndState.fail_playerdead);
		Assert.Equal("Failed", m.appendixfail.text);
		Assert.True(m.levelFail.activeSelf);
		Assert.False(m.topButtons.activeSelf || m.boss.transform.parent.gameObject.activeSelf);
		Scene.Kill("Boss");
		m.processGame((int)MissionEndState.success_cleared);
		Engine.Step(2f);
		Assert.Equal("Failed", m.appendixsuccess.text);
		Assert.False(m.levelClear.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("MaxLevel"));
	}

	[Fact]
	public void MaxLevelIsNeverLowered()
	{
		Mission1Manage m = Play();
		// This is set after play starts, so the boss kill meets a saved level above mission 1's.
		// The manager must keep 5 and copy it into maxLevelIndex.
		PlayerPrefs.SetInt("MaxLevel", 5);
		Scene.Kill("Boss");
		Assert.Equal(5, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Equal(5, MainGameInfo.maxLevelIndex);
	}

	[Fact]
	public void PauseFreezesTheCountdownWhichStopsAtZero()
	{
		Mission1Manage m = Play();
		// Pausing 1.5 s into play freezes the clock through 5 s of engine time. After resume, one
		// more second lowers it by one. Thirty more seconds drive it to 0 without ending mission
		// 1.
		Engine.Step(1.5f);
		m.pausebuttonreleased();
		Assert.True(m.pausepanel.activeSelf && AudioListener.pause);
		Assert.False(m.player.GetComponent<TouchController>().enabled || m.boss.GetComponent<BossBehaviour>().enabled);
		string shown = m.Utime.text;
		Engine.Step(5f);
		Assert.Equal(shown, m.Utime.text);
		m.resumebuttonreleased();
		Assert.True(m.player.GetComponent<GunHanddle>().CurrentGun.activeSelf && m.topButtons.activeSelf);
		Engine.Step(1f);
		Assert.Equal((int.Parse(shown) - 1).ToString(), m.Utime.text);
		Engine.Step(30f);
		Assert.Equal("0", m.Utime.text);
		Assert.False(MainGameInfo.missionend);
	}

	[Fact]
	public void ButtonsLoadTheirScenes()
	{
		Mission1Manage m = Play();
		m.pausebuttonreleased();
		// Home, pressed from the pause panel, puts timeScale back to 1 and loads scene 1. Replay
		// loads scene 2, and next moves currentLevel from 0 to 1.
		m.homebuttonreleased();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
		m.replybuttonreleased();
		Assert.Equal(2, Application.loadedLevel);
		m.nextbuttonreleased();
		Assert.Equal((GameLevel)1, MainGameInfo.currentLevel);
	}

	// After command 0 a fighter patrols path 0 or 1 as command 1; then paths 0 and 1 lead to 2
	// or 0, 2 to 3 or 0, 3 to 2 or 1, and any other path gets no command.
	[Theory]
	[InlineData(typeof(Mission1Manage))]
	[InlineData(typeof(Mission2Manage))]
	[InlineData(typeof(Mission3Manage))]
	[InlineData(typeof(Mission4Manage))]
	[InlineData(typeof(Mission5Manage))]
	[InlineData(typeof(MissionEightManage))]
	[InlineData(typeof(Mission11Manage))]
	[InlineData(typeof(MultiMissionManager))]
	public void FinishCommandRoutesThePatrol(Type managerType)
	{
		Scene.Reset();
		GameObject gm = Scene.Make("GameManager");
		// The manager type arrives as a runtime Type, so the generic AddComponent is built with
		// MakeGenericMethod.
		typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(managerType).Invoke(gm, null);
		GameObject fighter = Scene.Make("Fighter");
		fighter.AddComponent<Animation>();
		TerrorBehaviour terror = fighter.AddComponent<TerrorBehaviour>();
		// Each tuple holds the given command, the given path, and the sorted results expected over
		// 20 tries, written as pathtype:command/path. For example, (1, 3) should give path 1 or 2
		// under command 1, while path 4 keeps what doCommand set. With the seed fixed by
		// Scene.Reset, twenty tries are expected to reach both random branches.
		var cases = new[] { (0, 3, "1:1/0 1:1/1"), (1, 0, "1:1/0 1:1/2"), (1, 1, "1:1/0 1:1/2"), (1, 2, "1:1/0 1:1/3"), (1, 3, "1:1/1 1:1/2"), (1, 4, "1:1/4") };
		foreach ((int command, int path, string next) in cases)
		{
			var seen = new SortedSet<string>();
			for (int i = 0; i < 20; i++)
			{
				terror.doCommand(new AICommand { pathType = TPathType.Hide, commandNo = command, pathNo = path });
				// The fighter object is passed as the message argument, so the manager knows which
				// fighter finished.
				gm.SendMessage("FinishCommand", fighter);
				seen.Add(terror.getcurPathtype() + ":" + terror.getCurcommandNO() + "/" + terror.getCurpathNO());
			}
			Assert.Equal(next, string.Join(" ", seen));
		}
	}
}
