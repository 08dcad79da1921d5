/*
 * Runs a mission scene with three guards. Start resets MainGameInfo to 3 enemies, 3 bullets and 50
 * seconds, and records each guard's parent name. The play button hides the briefing, activates the
 * player, deactivates the boss's parent and enables each guard's AIFSM. The filling alarm in
 * Update then sends SetActionStart to those FSMs and starts the clock. DeadResult lowers LeftEnemy
 * and stores each death's shootstate, which Update uses to pick a headshot success or failure once
 * no enemies remain; processGame handles every ending once per scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SWS;
using GlobalInfo;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class Mission4Manage : MonoBehaviour {
	
	public GameObject boss;
	public GameObject[] guardmans;
	public GameObject[] bloodeffect;
	public Transform[] guardsmansfirstpos;
	/// <summary>
	/// Parent names of the guards, in the same order as guardmans, used to match death reports.
	/// </summary>
	string[] guardnames;
	/// <summary>
	/// The shootstate recorded at each guard's death; Update requires all three to be true for
	/// success.
	/// </summary>
	bool[] guardmansDeadState;
	bool[] guardmansAliveState;
	public UISprite alarm;
	public UILabel Utime;
	/// <summary>
	/// Countdown in seconds, started from missiontime and decremented only after the action begins.
	/// </summary>
	float leftmissiontime;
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
	/// Stops all Update work once any ending has been triggered from Update or the ammo coroutine.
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

	public PathManager[] solpaths;

	// Use this for initialization
	void Start () {
		// Every guard must have a parent, because the parent's name is the key DeadResult matches.
		int length = guardmans.Length;
		guardmansAliveState = new bool[length];
		guardmansDeadState = new bool[length];
		guardnames = new string[length];	
		
		for(int i=0; i<guardmans.Length; i++){
			guardnames[i] = guardmans[i].transform.parent.name;
			guardmansAliveState[i] = true;
			guardmansDeadState[i] = false;
		}
		
		
		// LeftEnemy 3 matches the three guards whose FSMs are enabled and whose shootstate Update
		// checks.
		MainGameInfo.LeftEnemy = 3;
		MainGameInfo.LeftBullet = 3;
		MainGameInfo.missiontime = 50;
		MainGameInfo.missionend = false;
		leftmissiontime = MainGameInfo.missiontime;
		curtime = Time.time;
	}

	/// <summary>
	/// Turns on the AIFSM of the first three guards, so guardmans needs at least three parented
	/// entries.
	/// </summary>
	public void EnableAIFSMS(){
		for(int i=0; i<3; i++){
			PlayMakerFSM fsm = GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(guardmans[i].transform.parent.gameObject, "AIFSM");
			fsm.enabled = true;
		}
	}
	
	public void AIactionStart(){
		// Guard against a second start, so the alarm and the events are sent once.
		if(actionStarted){
			return;
		}
		actionStarted = true;
		Debug.Log("ActionStart");
		alarmObject.SetActive(true);
		// Each of the three guard FSMs gets SetActionStart; the boss receives no event here.
		for(int i= 0; i<3; i++){
			PlayMakerFSM fsm = GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(guardmans[i].transform.parent.gameObject, "AIFSM");
			fsm.SendEvent("SetActionStart");
		}

		alarm.transform.parent.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Starts play at once with no audio pause or delay.
	/// </summary>
	public void playbuttonrelease(){
		GetComponent<AudioSource>().enabled = GlobalInfo.MainGameInfo.musicFlag;
		exhibitoncamera.SetActive(false);
		MissionBriefUI.SetActive(false);
		player.SetActive(true);

		// The boss's parent is deactivated before the guard FSMs are enabled.
		boss.transform.parent.gameObject.SetActive(false);
		EnableAIFSMS();

		levelui.SetActive(true);
		pausebutton.SetActive(true);
		playStarted = true;
	}
	
	public void DeadResult(GlobalInfo.DeadEnemyResult res){
		// Reports after LeftEnemy reaches 0 are dropped, which keeps the count from going negative
		// here.
		if(MainGameInfo.LeftEnemy == 0)
			return;
		
		string name = res.name;
		bool shootstate = res.shootstate;
		
		// The first matching guard records its shootstate and lowers the count by one; because the
		// alive flag is not read, a second report for that guard lowers it again.
		for(int i=0; i<guardmans.Length; i++){
			if(name==guardnames[i]){
				guardmansDeadState[i] = shootstate;
				guardmansAliveState[i] = false;
				MainGameInfo.LeftEnemy--;
				break;
			}
		}
		
		// This check runs after the guard loop, so a name matching both would first decrement the
		// count and then end the mission as fail_enemyEscaped.
		if(name==boss.transform.root.name){
			processGame((int)MissionEndState.fail_enemyEscaped);
		}
		UILeftEnemy.text = MainGameInfo.LeftEnemy.ToString();		
	}
	
	public void Update(){
		if(notupdate)
			return;
		// The briefing keeps the player inactive, and nothing below this check runs until play
		// starts.
		if(player.activeSelf){
			if(!actionStarted){
				// At 0.1 per second of scaled time an empty gauge fills in about ten seconds,
				// which triggers AIactionStart.
				alarm.fillAmount += Time.deltaTime*0.1f;
				if(alarm.fillAmount==1){
					AIactionStart();
				}
			}else{
				// The label is set before the decrement and shows the integer part, so 12.9
				// seconds shows 12.
				int lefttime = (int)leftmissiontime;
				Utime.text = lefttime.ToString();
				leftmissiontime -= Time.deltaTime;
				if(leftmissiontime <=0){
					processGame((int)MissionEndState.time_over);
					notupdate = true;
				}
			}
		}
		
		
		if( MainGameInfo.LeftEnemy == 0){
			// The result is a success only if all three guards have shootstate true. A single
			// false gives fail_NotAllEnemyHeadshot.
			bool allHeadshot = true;
			for(int i=0; i<3; i++)
				allHeadshot &= guardmansDeadState[i];
			if(allHeadshot){
				processGame((int)MissionEndState.success_allEnemyheadshot);
			}
			else{
				processGame((int)MissionEndState.fail_NotAllEnemyHeadshot);
			}
			// Update stops here, so the clock and alarm do not run on the result screen.
			notupdate = true;
		}
	}
	
	public void FinishCommand(GameObject terror){
		// Works out a guard's next command from its current command and path numbers, and sends it
		// back through doCommand without requiring a receiver.
		int commandNO = terror.GetComponent<TerrorBehaviour>().getCurcommandNO();
		int pathno = terror.GetComponent<TerrorBehaviour>().getCurpathNO();
		
		int tpathNO = 0;
		int randomind = UnityEngine.Random.Range(0,2);
		AICommand newcommand = new AICommand();
		
		switch(commandNO){
		// A finished MOVE_TO_PATH leads to DOUNTIL_FINDENEMY on patrol path 0 or 1 with equal
		// chance, after which the method returns.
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
			// Other commands raise the new AICommand's commandNo by one from its default, and the
			// path cases below leave it unchanged.
			newcommand.commandNo++;
			break;
			
		}
		
		if(commandNO==(int)CommandType.MOVE_TO_PATH)
			return;
		
		// Repeats the draw from 0 to 3 while it equals pathno; a pathno outside that range stops
		// the loop after one draw.
		tpathNO = UnityEngine.Random.Range(0,4);
		while(pathno == tpathNO)
			tpathNO = UnityEngine.Random.Range(0,4);
		
		// The patrol path is chosen from the current one by randomind: 0 or 1 lead to 2 or 0, 2
		// leads to 3 or 0, and 3 leads to 2 or 1. Other pathno values send nothing.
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
	
	IEnumerator LeftBulletProcessGame(){
		// After 1.5 s the ammo check runs, so late kills are counted first; it fails the mission
		// only with no bullets and at least one enemy left.
		yield return new WaitForSeconds(1.5f);
		if( MainGameInfo.LeftBullet == 0 && MainGameInfo.LeftEnemy != 0){
			processGame((int)MissionEndState.runoutammo);
			notupdate = true;
		}
	}
	
	public void processGame(int msendstate){
		// Only the first end state applies, since missionend turns true at the end of this call.
		if(MainGameInfo.missionend)
			return;
		MissionEndState mstate = (MissionEndState)msendstate;

		// Input, the gun and the boss behaviour are disabled for every outcome before the cases
		// run.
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
		// A missed headshot shows the fail panel at once.
		case MissionEndState.fail_NotAllEnemyHeadshot:       
			res = "Head Shots Missed";
			topButtons.SetActive(false);
			levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd (false);
			break;
		case MissionEndState.fail_playerdead:
			res = "Failed";
			boss.transform.parent.gameObject.SetActive(false);
			// Uses a fixed count of three guards, while time_over and runoutammo loop over all of
			// guardmans.
			for(int i= 0; i< 3; i++){
				guardmans[i].transform.parent.gameObject.SetActive(false);
			}
			topButtons.SetActive(false);
			levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd (false);
			break;
		case MissionEndState.fail_enemyEscaped:
			res = "Enemy Escaped!";
			appendixfail.text = res;
			topButtons.SetActive(false);
			levelFail.SetActive(true);
			boss.GetComponent<BossBehaviour>().enabled = false;
			for(int i=0; i<3; i++){
				guardmans[i].transform.parent.gameObject.SetActive(false);
			}
			AdmobAd.Instance().LoadInterstitialAd (false);
			break;
		case MissionEndState.fail_killhostage:
			// Both hostage outcomes set only the text and show no panel.
			res = "Civilain have died";
			break;
		case MissionEndState.fail_hostagekillbyenemy:
			res = "Civilain have died";
			break;
		case MissionEndState.success_allEnemyheadshot:
			res = "Excellent!\n Good job";
			// Both success cases open the clear panel 1.5 s later through doActiveClear.
			Invoke("doActiveClear", 1.5f);
			// Saves the larger of the stored MaxLevel and currentLevel plus 1; a stored 2 with
			// currentLevel 5 becomes 6, and a missing key reads as 0.
			PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int) MainGameInfo.currentLevel+1));
			MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int)MainGameInfo.currentLevel+1);
			break;
		case MissionEndState.success_cleared:
			res = "Congratulations!\n Good job";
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
		
		// Both labels end with the same text, replacing any appendixfail value set inside the
		// cases.
		appendixsuccess.text = res;
		appendixfail.text = res;
		pausebutton.SetActive(false);
		MainGameInfo.missionend = true;
		
	}
	
	public void pausebuttonreleased(){
		// Pausing sets timeScale to 0, which makes Time.deltaTime 0 and halts the alarm, the clock
		// and scaled Invoke timers until resume restores each step.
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
		// Audio and timeScale are restored because both persist across scene loads and would leave
		// the menu paused.
		Application.LoadLevel(1);
		AudioListener.pause = false;
		Time.timeScale = 1f;
	}
	
	public void replybuttonreleased(){
		// The current level's scene is at index currentLevel plus 3, so level 1 reloads scene 4.
		Application.LoadLevel(3+(int)(MainGameInfo.currentLevel));
		AudioListener.pause = false;
		Time.timeScale = 1f;
    }
	
	/// <summary>
	/// Invoked 1.5 s after either success to show the clear panel in place of the top buttons.
	/// </summary>
	public void doActiveClear(){
		topButtons.SetActive(false);
		levelClear.SetActive(true);
		boss.transform.parent.gameObject.SetActive(false);
		AdmobAd.Instance().LoadInterstitialAd (false);
	}
	
	public void nextbuttonreleased(){
		// Moves the shared level on by one and opens scene 2.
		MainGameInfo.currentLevel = (GameLevel)((int)MainGameInfo.currentLevel+1);
		Application.LoadLevel(2);
		AudioListener.pause = false;
		Time.timeScale = 1f;
    }
}
