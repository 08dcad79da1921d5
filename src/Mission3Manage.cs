/*
 * Runs one mission scene. Start resets the shared MainGameInfo counters to 2 enemies, 3 bullets
 * and 50 seconds, and records each guard's parent name. The play button hides the briefing,
 * activates the player and sends the guards and the boss along their paths. Update fills an alarm
 * until it starts the AI and then counts the mission clock down, while DeadResult lowers LeftEnemy
 * for each reported death. Every ending goes through processGame, which the missionend flag lets
 * act only once per scene; the pause, resume, home, replay and next handlers switch Time.timeScale
 * and load scenes by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GlobalInfo;
using SWS;
public class Mission3Manage : MonoBehaviour {

	public GameObject boss;
	public GameObject[] guardmans;
	public GameObject[] bloodeffect;
	public Transform[] guardsmansfirstpos;
	/// <summary>
	/// Parent names of guardmans, index-aligned with it; DeadResult compares each death report's
	/// name against these.
	/// </summary>
	string[] guardnames;
	/// <summary>
	/// Per guard, the shootstate from its death report; false until that guard is reported.
	/// </summary>
	bool[] guardmansDeadState;
	bool[] guardmansAliveState;
	public UISprite alarm;
	public UILabel Utime;
	/// <summary>
	/// Seconds left once the AI action has begun, starting from MainGameInfo.missiontime.
	/// </summary>
	float leftmissiontime;
	/// <summary>
	/// Set once by AIactionStart; until then Update fills the alarm instead of running the clock.
	/// </summary>
	public bool actionStarted;
	public UnityEngine.Object bossguiscript;
	float timeslice = 2.0f;
	float curtime;
	bool deadflag1;
	bool deadflag2;
	public GameObject actioncar;
	public GameObject exhibitoncamera;
	
	public GameObject MissionBriefUI;
	
	public GameObject player;
	
	float currenttime;
	bool playStarted;
	/// <summary>
	/// Once true, Update returns at once; each path in Update that ends the mission sets it, as
	/// does the ammo coroutine.
	/// </summary>
	bool notupdate;

	public GameObject levelClear;
	public GameObject levelFail;
	
	public UILabel appendixfail;
	public UILabel appendixsuccess;

	public GameObject[] disappear;//VIP, boss의 사망여부에 따른 UI 표시 결과들

	public GameObject levelui;
	
	public GameObject topButtons;
	
	public UILabel UILeftEnemy;
	public UILabel UILeftBullet;

	public GameObject myfriend;
	
	public GameObject pausepanel;
	bool pausestate;
	public GameObject pausebutton;
	
	public GameObject actioncamera;

	public GameObject arrow;

	public GameObject alarmObject;

	/// <summary>
	/// Index 0 and 1 are the first two guards' paths and index 2 is the boss path, so at least
	/// three entries are needed.
	/// </summary>
	public PathManager[] solpaths;

	// Use this for initialization
	void Start () {
		// The arrays are sized from guardmans, and each guard needs a parent transform because its
		// name is read below.
		int length = guardmans.Length;
		guardmansAliveState = new bool[length];
		guardmansDeadState = new bool[length];
		guardnames = new string[length];	
	
		for(int i=0; i<guardmans.Length; i++){
			guardnames[i] = guardmans[i].transform.parent.name;
			guardmansAliveState[i] = true;
			guardmansDeadState[i] = false;
		}
		
		
		// Shared counters are reset here, so a replay starts from full values; LeftEnemy 2 matches
		// the two guards that AIactionStart and playbuttonrelease address.
		MainGameInfo.LeftEnemy = 2;
		MainGameInfo.LeftBullet = 3;
		MainGameInfo.missiontime = 50;
		MainGameInfo.missionend = false;
		leftmissiontime = MainGameInfo.missiontime;
		curtime = Time.time;
	}

	public void AIactionStart(){
		// Re-entry guard, so the alarm object and the FSM events fire only once per scene.
		if(actionStarted){
			return;
		}
		actionStarted = true;
		alarmObject.SetActive(true);
		// Only the first two guards are switched: each stops its navMove and its parent's AIFSM
		// gets toSoldierBehaviour, then the boss's parent FSM gets toBossBehaviour.
		for(int i=0; i<2; i++){
			guardmans[i].GetComponent<navMove>().Stop();
			PlayMakerFSM fsm = GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(guardmans[i].transform.parent.gameObject, "AIFSM");
			fsm.SendEvent("toSoldierBehaviour");
		}
		boss.transform.parent.GetComponent<PlayMakerFSM>().SendEvent("toBossBehaviour");
		alarm.transform.parent.gameObject.SetActive(false);
	}

	public void AutoPlayButton(){
		// Mutes all audio and starts play two seconds later through playbuttonrelease; Invoke runs
		// on scaled time, so a paused game delays it.
		AudioListener.pause = true;
		Invoke("playbuttonrelease", 2f);
	}
	
	public void playbuttonrelease(){
		// The music source follows the saved music flag before the global audio pause is lifted.
		GetComponent<AudioSource>().enabled = GlobalInfo.MainGameInfo.musicFlag;
		AudioListener.pause = false;
		exhibitoncamera.SetActive(false);
		MissionBriefUI.SetActive(false);
		player.SetActive(true);
		// Guards 0 and 1 take solpaths 0 and 1, and the boss takes solpaths 2.
		for(int i=0; i<2; i++){
			guardmans[i].GetComponent<navMove>().SetPath(solpaths[i]);
		}
		boss.GetComponent<navMove>().SetPath(solpaths[2]);
		levelui.SetActive(true);
		pausebutton.SetActive(true);
		playStarted = true;
	}
	
	public void DeadResult(GlobalInfo.DeadEnemyResult res){
		// Reports are ignored once the count is 0, so this method never takes LeftEnemy below 0.
		if(MainGameInfo.LeftEnemy == 0)
			return;
		
		string name = res.name;
		bool shootstate = res.shootstate;
		
		// Only the first guard with a matching name is updated. A repeat report for the same guard
		// still decrements, because the alive flag is not checked; two reports for one guard take
		// LeftEnemy from 2 to 0.
		for(int i=0; i<guardmans.Length; i++){
			if(name==guardnames[i]){
				guardmansDeadState[i] = shootstate;
				guardmansAliveState[i] = false;
				MainGameInfo.LeftEnemy--;
				break;
			}
		}

		// Any report carrying the boss root's name ends the mission as an escape.
		if(name==boss.transform.root.name){
			processGame((int)MissionEndState.fail_enemyEscaped);
		}
		UILeftEnemy.text = MainGameInfo.LeftEnemy.ToString();		
	}

	public void Update(){
		if(notupdate)
			return;
		// Nothing advances while the player object is inactive, which is the case during the
		// briefing.
		if(player.activeSelf){
			if(!actionStarted){
				// The fill grows by 0.1 per second of scaled time, so an empty gauge reaches 1
				// after about ten seconds and starts the AI.
				alarm.fillAmount += Time.deltaTime*0.1f;
				if(alarm.fillAmount==1){
					AIactionStart();
				}
			}else{
				// The label shows the whole seconds before this frame's decrement, so 49.7 shows
				// 49; at 0 or below the mission ends as time_over.
				int lefttime = (int)leftmissiontime;
				Utime.text = lefttime.ToString();
				leftmissiontime -= Time.deltaTime;
				if(leftmissiontime <=0){
					processGame((int)MissionEndState.time_over);
					notupdate = true;
				}
			}
		}


		// Once LeftEnemy is 0 the mission ends and Update stops, so the clock and alarm stop too.
		if( MainGameInfo.LeftEnemy == 0){
			processGame((int)MissionEndState.success_cleared);
			notupdate = true;
		}
	}
	
	public void FinishCommand(GameObject terror){
		// Chooses the next AI command for a guard that finished its current one. It reads the
		// command and path numbers from TerrorBehaviour and replies through the doCommand message,
		// which may have no receiver.
		int commandNO = terror.GetComponent<TerrorBehaviour>().getCurcommandNO();
		int pathno = terror.GetComponent<TerrorBehaviour>().getCurpathNO();
		
		int tpathNO = 0;
		int randomind = UnityEngine.Random.Range(0,2);
		AICommand newcommand = new AICommand();
		
		switch(commandNO){
		// After MOVE_TO_PATH the guard gets DOUNTIL_FINDENEMY on patrol path 0 or 1 at even odds,
		// and the method returns below.
		case (int)CommandType.MOVE_TO_PATH:
			tpathNO = UnityEngine.Random.Range(0,2);
			if(tpathNO==0){
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.commandNo = (int)CommandType.DOUNTIL_FINDENEMY;
				newcommand.pathNo = 0;
			}else{
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.commandNo = (int)CommandType.DOUNTIL_FINDENEMY;
				newcommand.pathNo = 1;
			}
			terror.SendMessage("doCommand", newcommand, SendMessageOptions.DontRequireReceiver);
			break;
		default:
			// For any other command this raises the fresh AICommand's commandNo by one from its
			// default value, and the cases below keep that value.
			newcommand.commandNo++;
			break;
		
		}
		
		if(commandNO==(int)CommandType.MOVE_TO_PATH)
			return;
		
		// Redraws from 0 to 3 until the value differs from the current path; with a pathno outside
		// 0 to 3 the first draw ends the loop.
		tpathNO = UnityEngine.Random.Range(0,4);
		while(pathno == tpathNO)
			tpathNO = UnityEngine.Random.Range(0,4);
		
		// The next patrol path depends on the current path and on randomind: 0 gives 2 or 0, 1
		// gives 2 or 0, 2 gives 3 or 0, and 3 gives 2 or 1. Any other pathno sends no command.
		switch(pathno){
		case 0:
			if(randomind == 0){
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.pathNo = 2;
			}else{
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.pathNo = 0;
			}
			terror.SendMessage("doCommand", newcommand, SendMessageOptions.DontRequireReceiver);
			break;
		case 1:
			if(randomind == 0){
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.pathNo = 2;
			}else{
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.pathNo = 0;
			}
			terror.SendMessage("doCommand", newcommand, SendMessageOptions.DontRequireReceiver);
			break;
		case 2:
			if(randomind == 0){
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.pathNo = 3;
			}else{
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.pathNo = 0;
			}
			terror.SendMessage("doCommand", newcommand, SendMessageOptions.DontRequireReceiver);
			break;
		case 3:
			if(randomind == 0){
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.pathNo = 2;
			}else{
				newcommand.pathType = (int)PathType.PATROL_PATH;
				newcommand.pathNo = 1;
			}
			terror.SendMessage("doCommand", newcommand, SendMessageOptions.DontRequireReceiver);
			break;
		}
	}
	
	/// <summary>
	/// Waits 1.5 s before judging ammo, so a kill reported within that time is counted first; the
	/// mission ends as runoutammo only when bullets are 0 and enemies remain.
	/// </summary>
	IEnumerator LeftBulletProcessGame(){
		yield return new WaitForSeconds(1.5f);
		if( MainGameInfo.LeftBullet == 0 && MainGameInfo.LeftEnemy != 0){
			processGame((int)MissionEndState.runoutammo);
			notupdate = true;
		}
	}
	
	public void processGame(int msendstate){
		// The first caller wins: missionend is set at the end, so any later end state in the same
		// scene is ignored.
		if(MainGameInfo.missionend)
			return;
		// The int must match a MissionEndState value.
		MissionEndState mstate = (MissionEndState)msendstate;

		// Player input, the gun and the boss behaviour are switched off for every end state before
		// the switch runs.
		player.GetComponent<FPSInputController>().enabled = false;
		player.GetComponent<TouchController>().enabled = false;
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		boss.GetComponent<BossBehaviour>().enabled = false;

		player.GetComponent<FPSController>().enabled = false;
		alarmObject.SetActive(false);

		string res = string.Empty;
		
		if(player){
			player.GetComponent<FPSInputController>().enabled = false;
			player.GetComponent<TouchController>().enabled = false;
			player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		}
		
		switch(mstate){
		case MissionEndState.fail_NotAllEnemyHeadshot:       
			res = "Head Shots Missed";
			break;
		case MissionEndState.fail_playerdead:
			res = "Failed";
			// A player death hides the boss and the first two guards before the fail panel
			// appears.
			boss.transform.parent.gameObject.SetActive(false);
			for(int i=0; i<2; i++){
				guardmans[i].transform.parent.gameObject.SetActive(false);
			}
			topButtons.SetActive(false);
			levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd (false);
			break;
		case MissionEndState.fail_enemyEscaped:
			res = "Boss Dead";
			appendixfail.text = res;
			topButtons.SetActive(false);
			levelFail.SetActive(true);
			boss.GetComponent<BossBehaviour>().enabled = false;
			for(int i=0; i<2; i++){
				guardmans[i].transform.parent.gameObject.SetActive(false);
			}
			AdmobAd.Instance().LoadInterstitialAd (false);
			break;
		// The hostage cases only set the result text and show no panel.
		case MissionEndState.fail_killhostage:
			res = "Civilain have died";
			break;
		case MissionEndState.fail_hostagekillbyenemy:
			res = "Civilain have died";
			break;
		case MissionEndState.success_allEnemyheadshot:
			res = "Excellent!\n Good job";
			// The stored MaxLevel only grows: a stored 3 with currentLevel 4 saves 5, while a
			// stored 6 keeps 6; a missing key reads as 0. This case shows no result panel.
			PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int) MainGameInfo.currentLevel+1));
			MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int)MainGameInfo.currentLevel+1);
			break;
		case MissionEndState.success_cleared:
			res = "Congratulations!\n Good job";
			// The clear panel appears 1.5 s later through doActiveClear.
			Invoke("doActiveClear", 1.5f);
			PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int) MainGameInfo.currentLevel+1));
			MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int)MainGameInfo.currentLevel+1);
			break;
		case MissionEndState.time_over:
			res = "Time Over";
			boss.transform.parent.gameObject.SetActive(false);
			for(int i= 0; i< guardmans.Length; i++){
				guardmans[i].transform.parent.gameObject.SetActive(false);
			}
			appendixfail.text = res;
			topButtons.SetActive(false);
			levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd (false);
			break;
		case MissionEndState.runoutammo:
			res = "Out of Ammo";
			boss.transform.parent.gameObject.SetActive(false);
			for(int i= 0; i< guardmans.Length; i++){
				guardmans[i].transform.parent.gameObject.SetActive(false);
			}
			topButtons.SetActive(false);
			levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd (false);
			break;
		default:break;
		}

		// Both labels get the same text, which overwrites the appendixfail text set in some cases
		// above.
		appendixsuccess.text = res;
		appendixfail.text = res;
		pausebutton.SetActive(false);
		MainGameInfo.missionend = true;
		
	}
	
	/// <summary>
	/// Freezes the game. A timeScale of 0 makes Time.deltaTime 0, so the alarm and the clock stop
	/// and pending Invoke calls wait; resumebuttonreleased undoes each step.
	/// </summary>
	public void pausebuttonreleased(){
		actioncamera.SetActive(false);
		pausepanel.SetActive(true);
		topButtons.SetActive(false);
		AudioListener.pause = true;
		pausebutton.SetActive(false);
		player.GetComponent<TouchController>().enabled = false;
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		Time.timeScale = 0f;
		boss.GetComponent<BossBehaviour>().enabled = false;
		AdmobAd.Instance().LoadInterstitialAd (false);
	}
	
	public void resumebuttonreleased(){
		actioncamera.SetActive(true);
		pausepanel.SetActive(false);
		AudioListener.pause = false;
		player.GetComponent<TouchController>().enabled = true;
		pausebutton.SetActive(true);
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(true);
		Time.timeScale = 1f;
		boss.GetComponent<BossBehaviour>().enabled = true;
		topButtons.SetActive(true);
	}
	
	public void homebuttonreleased(){
		// Loads scene index 1. Time scale and audio are restored because both would otherwise
		// carry a pause into the loaded scene.
		Application.LoadLevel(1);
		Time.timeScale = 1f;
		AudioListener.pause = false;
	}
	
	public void replybuttonreleased(){
		// Reloads this level, whose scene index is currentLevel plus 3; currentLevel 2 loads scene
		// 5.
		Application.LoadLevel(3+(int)(MainGameInfo.currentLevel));
		Time.timeScale = 1f;
		AudioListener.pause = false;
    }
	
	public void doActiveClear(){
		// Runs through Invoke 1.5 s after a cleared mission; it swaps the top buttons for the
		// clear panel and hides the boss.
		topButtons.SetActive(false);
		levelClear.SetActive(true);
		boss.transform.parent.gameObject.SetActive(false);
		AdmobAd.Instance().LoadInterstitialAd (false);
	}
	
	public void nextbuttonreleased(){
		// Advances the shared level by one and loads scene 2, whereas replay loads the level scene
		// directly.
		MainGameInfo.currentLevel = (GameLevel)((int)MainGameInfo.currentLevel+1);
		Application.LoadLevel(2);
		AudioListener.pause = false;
		Time.timeScale = 1f;
    }
}
