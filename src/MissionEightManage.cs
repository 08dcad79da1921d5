/*
 * Runs one mission scene, with the shared GlobalInfo.MainGameInfo holding the enemy count, bullet
 * count, timer and end flag. Start sizes the per-guard arrays and sets the counts and a 50-second
 * timer. playbuttonrelease hides the briefing and turns on the player and the guard FSMs. Update
 * then fills an alarm bar until AIactionStart sends "SetActionStart" to every guard and the boss,
 * and after that counts the timer down while DeadResult lowers LeftEnemy as kills are reported.
 * The first end state to reach processGame locks the player, shows a result panel and sets
 * missionend, so later calls return at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SWS;
using UnityEngine;

public class MissionEightManage : MonoBehaviour
{
	public GameObject boss;

	/// <summary>
	/// Each guard's parent carries the "AIFSM" component and supplies the name DeadResult matches
	/// against; index i lines up with guardnames, guardmansDeadState and guardmansAliveState.
	/// </summary>
	public GameObject[] guardmans;

	public GameObject[] bloodeffect;

	public Transform[] guardsmansfirstpos;

	/// <summary>
	/// Parent names captured in Start and compared with DeadEnemyResult.name, so two guards with
	/// the same parent name would both resolve to the lower index.
	/// </summary>
	private string[] guardnames;

	/// <summary>
	/// Holds the shootstate reported when each guard died; guards still alive stay false, so Update
	/// only picks the headshot success when every guard died with shootstate true.
	/// </summary>
	private bool[] guardmansDeadState;

	private bool[] guardmansAliveState;

	/// <summary>
	/// Before action starts, fillAmount grows by 0.1 per second of scaled time, so an empty bar
	/// fills and triggers AIactionStart after 10 seconds.
	/// </summary>
	public UISprite alarm;

	public UILabel Utime;

	/// <summary>
	/// Copied from missiontime (50) in Start and decremented only after actionStarted is set.
	/// </summary>
	private float leftmissiontime;

	/// <summary>
	/// Guard flag that makes AIactionStart send its events once, whether it is reached from the
	/// alarm or from the fifth-stage start.
	/// </summary>
	public bool actionStarted;

	public UnityEngine.Object bossguiscript;

	public GameObject stoper;

	[SerializeField]
	private float timeslice = 2f;

	private float curtime;

	private bool deadflag1;

	private bool deadflag2;

	public GameObject actioncar;

	public GameObject exhibitoncamera;

	public GameObject MissionBriefUI;

	public GameObject player;

	private float currenttime;

	private bool playStarted;

	/// <summary>
	/// Set once an end state has been sent from Update or LeftBulletProcessGame; Update then
	/// returns at its first line for the rest of the scene.
	/// </summary>
	private bool notupdate;

	public GameObject levelClear;

	public GameObject levelFail;

	public UILabel appendixfail;

	public UILabel appendixsuccess;

	public GameObject[] disappear;

	public GameObject levelui;

	public GameObject topButtons;

	public UILabel UILeftEnemy;

	public UILabel UILeftBullet;

	public GameObject myfriend;

	public GameObject pausepanel;

	private bool pausestate;

	public GameObject pausebutton;

	public GameObject actioncamera;

	public GameObject[] arrows;

	/// <summary>
	/// On the tenth stage one entry is picked at random as the boss route.
	/// </summary>
	public PathManager[] paths;

	public PathManager[] solpaths;

	public GameObject AlarmObject;

	private void Start()
	{
		// Every guard must have a parent transform, since its name and FSM are read from the
		// parent.
		int length = this.guardmans.Length;
		this.guardmansAliveState = new bool[length];
		this.guardmansDeadState = new bool[length];
		this.guardnames = new string[length];
		for (int i = 0; i < this.guardmans.Length; i++)
		{
			this.guardnames[i] = this.guardmans[i].transform.parent.name;
			this.guardmansAliveState[i] = true;
			this.guardmansDeadState[i] = false;
		}
		// Ninth stage gets 5 enemies and 8 bullets, tenth stage 1 and 1, every other stage 2 and
		// 2; DeadResult and LeftBulletProcessGame read these shared values.
		if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.NinethStage)
		{
			GlobalInfo.MainGameInfo.LeftEnemy = 5;
			GlobalInfo.MainGameInfo.LeftBullet = 8;
		}
		else if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.tenthStage)
		{
			GlobalInfo.MainGameInfo.LeftEnemy = 1;
			GlobalInfo.MainGameInfo.LeftBullet = 1;
		}
		else
		{
			GlobalInfo.MainGameInfo.LeftEnemy = 2;
			GlobalInfo.MainGameInfo.LeftBullet = 2;
		}
		GlobalInfo.MainGameInfo.missiontime = 50f;
		// Reset here so processGame is not blocked by a missionend left true by an earlier
		// mission.
		GlobalInfo.MainGameInfo.missionend = false;
		this.leftmissiontime = GlobalInfo.MainGameInfo.missiontime;
		this.curtime = Time.time;
	}

	/// <summary>
	/// Called from playbuttonrelease, so the guards' FSMs only run once the briefing is dismissed.
	/// </summary>
	public void EnableAIFSMS()
	{
		for (int i = 0; i < this.guardmans.Length; i++)
		{
			PlayMakerFSM fsmByName = GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(this.guardmans[i].transform.parent.gameObject, "AIFSM");
			fsmByName.enabled = true;
		}
	}

	/// <summary>
	/// Reached from Update when the alarm bar fills, or straight from playbuttonrelease on the
	/// fifth stage; it hides the alarm bar's parent and shows AlarmObject.
	/// </summary>
	public void AIactionStart()
	{
		if (this.actionStarted)
		{
			return;
		}
		this.actionStarted = true;
		for (int i = 0; i < this.guardmans.Length; i++)
		{
			PlayMakerFSM fsmByName = GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(this.guardmans[i].transform.parent.gameObject, "AIFSM");
			fsmByName.SendEvent("SetActionStart");
		}
		this.alarm.transform.parent.gameObject.SetActive(false);
		PlayMakerFSM bossFsm = GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(this.boss.transform.parent.gameObject, "BossFSM");
		bossFsm.SendEvent("SetActionStart");
		this.AlarmObject.SetActive(true);
	}

	public void playbuttonrelease()
	{
		// Music plays only when the shared musicFlag is set.
		this.GetComponent<AudioSource>().enabled = GlobalInfo.MainGameInfo.musicFlag;
		this.exhibitoncamera.SetActive(false);
		this.MissionBriefUI.SetActive(false);
		this.player.SetActive(true);
		this.EnableAIFSMS();
		this.levelui.SetActive(true);
		// actioncar and stoper are optional and are skipped when not assigned.
		if (this.actioncar)
		{
			this.actioncar.SetActive(false);
		}
		this.pausebutton.SetActive(true);
		if (this.stoper)
		{
			this.stoper.GetComponent<RotateStopMark>().flag = false;
		}
		if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.FifthStage)
		{
			this.AIactionStart();
		}
		if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.tenthStage)
		{
			// Random.Range with ints excludes the upper bound, so with three paths the index is 0,
			// 1 or 2; path 0 gets SetDelay(3, 1f) and the others SetDelay(1, 1f) before the boss
			// is paused.
			int pathIndex = UnityEngine.Random.Range(0, this.paths.Length);
			this.boss.GetComponent<navMove>().SetPath(this.paths[pathIndex]);
			if (pathIndex == 0)
			{
				this.boss.GetComponent<navMove>().SetDelay(3, 1f);
			}
			else
			{
				this.boss.GetComponent<navMove>().SetDelay(1, 1f);
			}
			this.boss.GetComponent<navMove>().Pause();
		}
		this.playStarted = true;
	}

	/// <summary>
	/// Returns at once when LeftEnemy is already 0, so reports arriving after the win cannot push
	/// the count negative. Example on the ninth stage: LeftEnemy 5, a guard dies and it drops to 4,
	/// then the boss dies and its root name drops it to 3.
	/// </summary>
	public void DeadResult(GlobalInfo.DeadEnemyResult res)
	{
		if (GlobalInfo.MainGameInfo.LeftEnemy == 0)
		{
			return;
		}
		int guardIndex = 0;
		bool shootstate = res.shootstate;
		string name = res.name;
		// Stops at the first guard whose name matches; a name matching no guard leaves guardIndex
		// at 0 and changes no guard state.
		for (int i = 0; i < this.guardmans.Length; i++)
		{
			if (name == this.guardnames[i])
			{
				this.guardmansDeadState[i] = shootstate;
				this.guardmansAliveState[i] = false;
				GlobalInfo.MainGameInfo.LeftEnemy--;
				guardIndex = i;
				break;
			}
		}
		// On EightStage the other of two guards flees, so guardmans must hold exactly two entries.
		// When the boss dies, guardIndex stays 0 and guard 1 is told to run away.
		if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.EightStage)
		{
			GlobalInfo.GameObjectExtension.SendFSMEvent(this.guardmans[1 - guardIndex].transform.parent.gameObject, "AIFSM", "toRunaway");
			if (name == this.boss.transform.root.name)
			{
				GlobalInfo.MainGameInfo.LeftEnemy--;
			}
		}
		if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.NinethStage && name == this.boss.transform.root.name)
		{
			GlobalInfo.MainGameInfo.LeftEnemy--;
		}
		if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.tenthStage && name == this.boss.transform.root.name)
		{
			GlobalInfo.MainGameInfo.LeftEnemy--;
		}
		// Refreshed after every report, even when nothing matched.
		this.UILeftEnemy.text = GlobalInfo.MainGameInfo.LeftEnemy.ToString();
	}

	public void Update()
	{
		if (this.notupdate)
		{
			return;
		}
		if (this.player.activeSelf)
		{
			if (!this.actionStarted)
			{
				this.alarm.fillAmount += Time.deltaTime * 0.1f;
				if (this.alarm.fillAmount >= 1f)
				{
					Handheld.Vibrate();
					this.AIactionStart();
				}
			}
			else
			{
				// The label shows the truncated value before this frame's decrement, so 49.7
				// seconds reads "49".
				this.Utime.text = ((int)this.leftmissiontime).ToString();
				this.leftmissiontime -= Time.deltaTime;
				// From 5 seconds left the boss behaviour is switched on, and this is repeated
				// every frame until time runs out.
				if (this.leftmissiontime <= 5f)
				{
					this.boss.GetComponent<BossBehaviour>().enabled = true;
				}
				if (this.leftmissiontime <= 0f)
				{
					// notupdate is set right after, so the time-over call is made once from here.
					this.processGame((int)GlobalInfo.MissionEndState.time_over);
					this.notupdate = true;
				}
			}
		}
		// Once LeftEnemy is 0 the mission ends and notupdate stops Update, timer and boss included.
		if (GlobalInfo.MainGameInfo.LeftEnemy == 0)
		{
			// Starting from true, one guard that was not shot the headshot way turns a win into
			// success_cleared instead of success_allEnemyheadshot.
			bool allHeadshot = true;
			// With an empty guardmans array allHeadshot stays true and the headshot success is
			// chosen.
			for (int i = 0; i < this.guardmans.Length; i++)
			{
				allHeadshot &= this.guardmansDeadState[i];
			}
			if (allHeadshot)
			{
				this.processGame((int)GlobalInfo.MissionEndState.success_allEnemyheadshot);
			}
			else
			{
				this.processGame((int)GlobalInfo.MissionEndState.success_cleared);
			}
			this.notupdate = true;
		}
	}

	/// <summary>
	/// Picks the next order for the guard that finished one, from its current command and path
	/// numbers. After MOVE_TO_PATH it sends DOUNTIL_FINDENEMY on patrol path 0 or 1, each with even
	/// odds.
	/// </summary>
	public void FinishCommand(GameObject terror)
	{
		int curcommandNO = terror.GetComponent<TerrorBehaviour>().getCurcommandNO();
		int curpathNO = terror.GetComponent<TerrorBehaviour>().getCurpathNO();
		int randomPath = 0;
		// Random.Range(0, 2) yields 0 or 1, which picks between the two targets in each case
		// below.
		int randomtrans = UnityEngine.Random.Range(0, 2);
		GlobalInfo.AICommand info = new GlobalInfo.AICommand();
		if (curcommandNO == (int)GlobalInfo.CommandType.MOVE_TO_PATH)
		{
			randomPath = UnityEngine.Random.Range(0, 2);
			if (randomPath == 0)
			{
				info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
				info.commandNo = (int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
				info.pathNo = 0;
			}
			else
			{
				info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
				info.commandNo = (int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
				info.pathNo = 1;
			}
			terror.SendMessage("doCommand", info, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			info.commandNo++;
		}
		if (curcommandNO != (int)GlobalInfo.CommandType.MOVE_TO_PATH)
		{
			for (randomPath = UnityEngine.Random.Range(0, 4); curpathNO == randomPath; randomPath = UnityEngine.Random.Range(0, 4))
			{
			}
			// Path 0 or 1 moves to path 2 or 0, path 2 to 3 or 0, path 3 to 2 or 1; any other path
			// number sends no command.
			switch (curpathNO)
			{
			case 0:
				if (randomtrans == 0)
				{
					info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					info.pathNo = 2;
				}
				else
				{
					info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					info.pathNo = 0;
				}
				terror.SendMessage("doCommand", info, SendMessageOptions.DontRequireReceiver);
				break;
			case 1:
				if (randomtrans == 0)
				{
					info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					info.pathNo = 2;
				}
				else
				{
					info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					info.pathNo = 0;
				}
				terror.SendMessage("doCommand", info, SendMessageOptions.DontRequireReceiver);
				break;
			case 2:
				if (randomtrans == 0)
				{
					info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					info.pathNo = 3;
				}
				else
				{
					info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					info.pathNo = 0;
				}
				terror.SendMessage("doCommand", info, SendMessageOptions.DontRequireReceiver);
				break;
			case 3:
				if (randomtrans == 0)
				{
					info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					info.pathNo = 2;
				}
				else
				{
					info.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					info.pathNo = 1;
				}
				terror.SendMessage("doCommand", info, SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so the 1.5-second wait stalls while paused; a kill reported
	/// during the wait brings LeftEnemy to 0 and prevents the out-of-ammo failure.
	/// </summary>
	private IEnumerator LeftBulletProcessGame()
	{
		yield return new WaitForSeconds(1.5f);
		if (GlobalInfo.MainGameInfo.LeftBullet == 0 && GlobalInfo.MainGameInfo.LeftEnemy != 0)
		{
			this.processGame((int)GlobalInfo.MissionEndState.runoutammo);
			this.notupdate = true;
		}
	}

	/// <summary>
	/// Only the first call per mission does anything, because missionend is checked first and set
	/// last. Player input, gun and alarm are turned off before the end state is handled.
	/// </summary>
	public void processGame(int msendstate)
	{
		if (GlobalInfo.MainGameInfo.missionend)
		{
			return;
		}
		GlobalInfo.MissionEndState missionEndState = (GlobalInfo.MissionEndState)msendstate;
		this.player.GetComponent<FPSInputController>().enabled = false;
		this.player.GetComponent<TouchController>().enabled = false;
		this.player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		this.player.GetComponent<FPSController>().enabled = false;
		this.AlarmObject.SetActive(false);
		// Off the tenth stage the boss behaviour is only disabled when the component is present.
		if (GlobalInfo.MainGameInfo.currentLevel != GlobalInfo.GameLevel.tenthStage && this.boss.GetComponent<BossBehaviour>())
		{
			this.boss.GetComponent<BossBehaviour>().enabled = false;
		}
		string output = string.Empty;
		if (this.player)
		{
			this.player.GetComponent<FPSInputController>().enabled = false;
			this.player.GetComponent<TouchController>().enabled = false;
			this.player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		}
		switch (missionEndState)
		{
		case GlobalInfo.MissionEndState.fail_NotAllEnemyHeadshot:
			output = "Head Shots Missed";
			this.topButtons.SetActive(false);
			this.levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd(false);
			break;
		case GlobalInfo.MissionEndState.fail_playerdead:
			output = "Failed";
			this.boss.transform.parent.gameObject.SetActive(false);
			for (int i = 0; i < this.guardmans.Length; i++)
			{
				this.guardmans[i].transform.parent.gameObject.SetActive(false);
			}
			this.topButtons.SetActive(false);
			this.levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd(false);
			break;
		case GlobalInfo.MissionEndState.fail_enemyEscaped:
			output = "Enemy Escaped!";
			this.appendixfail.text = output;
			this.topButtons.SetActive(false);
			this.levelFail.SetActive(true);
			this.boss.GetComponent<BossBehaviour>().enabled = false;
			for (int i = 0; i < this.guardmans.Length; i++)
			{
				this.guardmans[i].transform.parent.gameObject.SetActive(false);
			}
			AdmobAd.Instance().LoadInterstitialAd(false);
			break;
		case GlobalInfo.MissionEndState.fail_killhostage:
			// These two hostage states only set the message; no result panel is shown for them.
			output = "Civilain have died";
			break;
		case GlobalInfo.MissionEndState.fail_hostagekillbyenemy:
			output = "Civilain have died";
			break;
		case GlobalInfo.MissionEndState.success_allEnemyheadshot:
			output = "Excellent!\n Good job";
			// The clear panel appears 1.5 seconds later through Invoke, which also waits on scaled
			// time.
			Invoke("doActiveClear", 1.5f);
			if (GlobalInfo.MainGameInfo.currentLevel != GlobalInfo.GameLevel.tenthStage)
			{
				// MaxLevel keeps the larger of the saved value and the next level: with
				// currentLevel at 7 and a saved 5, both MaxLevel and maxLevelIndex become 8.
				PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)(GlobalInfo.MainGameInfo.currentLevel + 1)));
				GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)(GlobalInfo.MainGameInfo.currentLevel + 1));
			}
			else
			{
				PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)(GlobalInfo.MainGameInfo.currentLevel + 1)));
				GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)(GlobalInfo.MainGameInfo.currentLevel + 1));
			}
			break;
		case GlobalInfo.MissionEndState.success_cleared:
			output = "Congratulations!\n Good job";
			Invoke("doActiveClear", 1.5f);
			if (GlobalInfo.MainGameInfo.currentLevel != GlobalInfo.GameLevel.tenthStage)
			{
				PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)(GlobalInfo.MainGameInfo.currentLevel + 1)));
				GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)(GlobalInfo.MainGameInfo.currentLevel + 1));
			}
			else
			{
				PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)(GlobalInfo.MainGameInfo.currentLevel + 1)));
				GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)(GlobalInfo.MainGameInfo.currentLevel + 1));
			}
			break;
		case GlobalInfo.MissionEndState.time_over:
			output = "Time Over";
			this.boss.transform.parent.gameObject.SetActive(false);
			for (int i = 0; i < this.guardmans.Length; i++)
			{
				this.guardmans[i].SetActive(false);
			}
			this.appendixfail.text = output;
			this.topButtons.SetActive(false);
			this.levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd(false);
			break;
		case GlobalInfo.MissionEndState.runoutammo:
			output = "Out of Ammo";
			this.boss.transform.parent.gameObject.SetActive(false);
			for (int i = 0; i < this.guardmans.Length; i++)
			{
				this.guardmans[i].transform.parent.gameObject.SetActive(false);
			}
			// When a DisableObjects component is attached, the message becomes "Failed" and that
			// component is enabled.
			if (this.GetComponent<DisableObjects>())
			{
				output = "Failed";
				this.GetComponent<DisableObjects>().enabled = true;
			}
			this.topButtons.SetActive(false);
			this.levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd(false);
			break;
		}
		// Both labels receive the same text after the switch, whichever panel is showing.
		this.appendixsuccess.text = output;
		this.appendixfail.text = output;
		this.pausebutton.SetActive(false);
		GlobalInfo.MainGameInfo.missionend = true;
	}

	/// <summary>
	/// Time.timeScale 0 freezes the deltaTime-driven timer and alarm, pending Invoke calls and
	/// WaitForSeconds, and AudioListener.pause silences all audio until resume.
	/// </summary>
	public void pausebuttonreleased()
	{
		this.actioncamera.SetActive(false);
		this.pausepanel.SetActive(true);
		this.topButtons.SetActive(false);
		AudioListener.pause = true;
		this.pausebutton.SetActive(false);
		this.player.GetComponent<TouchController>().enabled = false;
		this.player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		Time.timeScale = 0f;
		this.boss.GetComponent<BossBehaviour>().enabled = false;
		AdmobAd.Instance().LoadInterstitialAd(false);
	}

	public void resumebuttonreleased()
	{
		this.actioncamera.SetActive(true);
		this.pausepanel.SetActive(false);
		AudioListener.pause = false;
		this.player.GetComponent<TouchController>().enabled = true;
		this.pausebutton.SetActive(true);
		this.player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(true);
		Time.timeScale = 1f;
		// The tenth stage is left out here, as in processGame, so its boss behaviour is not
		// re-enabled on resume.
		if (GlobalInfo.MainGameInfo.currentLevel != GlobalInfo.GameLevel.tenthStage)
		{
			this.boss.GetComponent<BossBehaviour>().enabled = true;
		}
		this.topButtons.SetActive(true);
	}

	public void homebuttonreleased()
	{
		// timeScale and the audio pause are reset because a pause may have left them at 0 and
		// true.
		Application.LoadLevel(1);
		AudioListener.pause = false;
		Time.timeScale = 1f;
	}

	public void replybuttonreleased()
	{
		// Reloads this mission by build index: currentLevel's value plus 3, so a value of 7 loads
		// scene 10.
		Application.LoadLevel((int)(GlobalInfo.MainGameInfo.currentLevel + 3));
		AudioListener.pause = false;
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Called through Invoke 1.5 seconds after either success state.
	/// </summary>
	public void doActiveClear()
	{
		this.topButtons.SetActive(false);
		this.levelClear.SetActive(true);
		this.boss.transform.parent.gameObject.SetActive(false);
		AdmobAd.Instance().LoadInterstitialAd(false);
	}

	public void nextbuttonreleased()
	{
		// The new level is kept in the shared GlobalInfo while scene 2 loads.
		GlobalInfo.MainGameInfo.currentLevel += 1;
		Application.LoadLevel(2);
		AudioListener.pause = false;
		Time.timeScale = 1f;
	}
}
