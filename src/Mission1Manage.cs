/*
 * Runs a one-target mission. Start seeds the shared GlobalInfo.MainGameInfo counters, and
 * AutoPlayButton waits two seconds before playbuttonrelease swaps the briefing for live play and
 * places the guards and boss. While actionStarted is true, Update counts the timer down. A boss
 * kill reported through DeadResult, or the delayed ammo check, leads to processGame, which freezes
 * player input, picks the result text and opens the fail or clear screen; missionend makes it run
 * only once. The pause, resume, home, retry and next handlers switch Time.timeScale and audio and
 * load scenes by build index.
 */
using UnityEngine;
using System.Collections;

public class Mission1Manage : MonoBehaviour 
{	
	public GameObject boss;
	public GameObject[] guardmans;
	public GameObject[] bloodeffect;
	/// <summary>
	/// Spawn points: entries 0 and 1 place the first two guards and entry 2 places the boss, so at
	/// least three are needed.
	/// </summary>
	public Transform[] guardsmansfirstpos;
	
	private string[] guardnames;
	private bool[] guardmansDeadState;
	private bool[] guardmansAliveState;
	public PlayMakerFSM solmanager;
	public UISprite alarm;
	public UILabel Utime;
	/// <summary>
	/// Seconds left in the countdown, copied from missiontime in Start and lowered by Update.
	/// </summary>
	private float leftmissiontime;
	/// <summary>
	/// Not set in this class; Update only runs the countdown while it is true.
	/// </summary>
	public bool actionStarted;
	
	public Object bossguiscript;
	
	private float curtime;
	private float timeslice=2f;
	
	private bool deadflag1;
	private bool deadflag2;
	
	public GameObject actioncar;
	public GameObject exhibitoncamera;
	public GameObject MissionBriefUI;
	public GameObject player;
	private float currenttime;
	private bool playStarted;
	/// <summary>
	/// Once true, Update returns at once; it is set when the mission ends or the timer reaches
	/// zero.
	/// </summary>
	private bool notupdate;
	public GameObject levelClear;
	public GameObject levelFail;
	public UILabel appendixfail;
	public UILabel appendixsuccess;
	public GameObject[] disappear;

	public GameObject levelui;
	public GameObject topButtons;
	
	public GameObject pausepanel;
	private bool pausestate;
	public GameObject pausebutton;
	
	public GameObject actioncamera;

	public UILabel UILeftEnemy;
	public UILabel UILeftBullet;
	public GameObject myfriend;
	
	void Start() 
	{
		// These static values are the shared mission state: one enemy, three bullets and 21
		// seconds. Clearing missionend lets processGame run again in this scene.
		GlobalInfo.MainGameInfo.LeftEnemy=1;
		GlobalInfo.MainGameInfo.LeftBullet=3;
		GlobalInfo.MainGameInfo.missiontime=21f;
		GlobalInfo.MainGameInfo.missionend=false;
		leftmissiontime=GlobalInfo.MainGameInfo.missiontime;
		curtime=Time.time;
	}
	
	public void AutoPlayButton()
	{
		// Audio stays paused for the two-second delay; Invoke uses scaled time, so a timeScale of
		// 0 would hold the call back.
		AudioListener.pause=true;
		Invoke("playbuttonrelease",2);
	}
	public void playbuttonrelease()
	{
		// The music source follows the saved musicFlag, and the listener is unpaused after
		// AutoPlayButton paused it.
		GetComponent<AudioSource>().enabled = GlobalInfo.MainGameInfo.musicFlag;
		AudioListener.pause = false;
		exhibitoncamera.SetActive(false);
		MissionBriefUI.SetActive(false);
		player.SetActive(true);
		// Moves the PlayMaker FSM on solmanager into its Wait6 state.
		solmanager.ChangeState("Wait6");
		// Only the first two guards are placed, so guardmans needs at least two entries.
		for(int i=0;i<2;i++)
		{
			guardmans[i].transform.position=guardsmansfirstpos[i].position;
			guardmans[i].transform.rotation=guardsmansfirstpos[i].rotation;
		}
		boss.transform.position = guardsmansfirstpos[2].position;
		boss.transform.rotation = guardsmansfirstpos[2].rotation;
		for (int i = 0; i < disappear.Length; i++)
		{
			disappear[i].SetActive(false);
		}
		// actioncar is optional; a missing reference is skipped.
		if(actioncar)
		{	actioncar.SetActive(true);}
		levelui.SetActive(true);
		pausebutton.SetActive(true);
		playStarted=true;
	}

	//使用者打死所有敵人但沒爆頭成功的時候呼叫
	IEnumerator LeftBulletProcessGame()
	{
		// After 1.5 seconds the mission fails for lack of ammo only if no bullets are left and an
		// enemy still stands, so a kill inside that window prevents the failure.
		yield return new WaitForSeconds(1.5f);
		if(GlobalInfo.MainGameInfo.LeftBullet==0 && GlobalInfo.MainGameInfo.LeftEnemy!=0)
		{
			processGame((int)GlobalInfo.MissionEndState.runoutammo);	
			notupdate=true;
		}
	}
	public void DeadResult(GlobalInfo.DeadEnemyResult res)
	{
		// With LeftEnemy already at 0 the mission is decided, so later reports are ignored.
		if(GlobalInfo.MainGameInfo.LeftEnemy==0){return;}
		string dname = res.name;
		bool dshootstate = res.shootstate;	
		
		//special case 比較 boss name
		if(dname ==boss.transform.root.name)
		{
			// Only a report carrying the boss's root object name counts here, and it ends the
			// mission as a success whatever res.shootstate holds. Example: LeftEnemy goes from 1
			// to 0 and processGame shows "Good job".
			GlobalInfo.MainGameInfo.LeftEnemy --;
			processGame((int)GlobalInfo.MissionEndState.success_allEnemyheadshot);
			notupdate=true;
		}
			
		UILeftEnemy.text=GlobalInfo.MainGameInfo.LeftEnemy.ToString();
	}
	
	
	public void Update() 
	{
		if(notupdate){return;}
		
		if(actionStarted)
		{
			// The label shows whole seconds, truncated: 20.7 shows "20", and the first frame shows
			// "21".
			int lefttime=(int)leftmissiontime;
			Utime.text=lefttime.ToString();
			leftmissiontime-=Time.deltaTime;
			// At zero, Update only stops itself through notupdate.
			if(leftmissiontime<=0)
			{
				notupdate=true;
			}
		}
	}
	
	public void FinishCommand(GameObject terror)
	{	
		// Picks the next order for an enemy that has finished one, using the current command and
		// path numbers read from its TerrorBehaviour.
		int curno = terror.GetComponent<TerrorBehaviour>().getCurcommandNO();
		int curpno = terror.GetComponent<TerrorBehaviour>().getCurpathNO();
		int no = 0;
		
		// Random.Range with int bounds excludes the max, so randomtrans is 0 or 1 and chooses
		// between the two paths in each case below.
		int randomtrans =Random.Range(0,2);
		GlobalInfo.AICommand aic = new GlobalInfo.AICommand();
		//命令號碼的計數
		switch(curno)
		{
			// After MOVE_TO_PATH the enemy gets patrol path 0 or 1 at even odds, with the order to
			// keep going until it finds the enemy.
			case (int)GlobalInfo.CommandType.MOVE_TO_PATH: 
				no = Random.Range(0,2);
				if(no==0)
				{	
					aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					aic.commandNo = (int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
					aic.pathNo = 0;
					
				}
				else
				{	
					aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
					aic.commandNo = (int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
					aic.pathNo = 1;
				}

				terror.SendMessage("doCommand",aic,SendMessageOptions.DontRequireReceiver);
				break;
			default:
				//處理在另外的命令內
				aic.commandNo++;
				break;
		}
			
		//換廻廊的處理
		if(curno!=(int)GlobalInfo.CommandType.MOVE_TO_PATH)
		{
			// Redraws until the value differs from the current path; with curpno in 0–3, this ends
			// on one of the other three values.
			no = Random.Range(0,4);
			while(curpno==no){	no = Random.Range(0,4);}
			// CORRIDOR_PATH and PLAYER_TATH lead to CORRIDOR_PATH2 or STARTING_PATH,
			// CORRIDOR_PATH2 leads to STARTING_PATH2 or STARTING_PATH, and STARTING_PATH2 leads to
			// CORRIDOR_PATH2 or CORRIDOR_PATH. Any other path sends no command.
			switch(curpno)
			{
				case (int)GlobalInfo.PathNum.CORRIDOR_PATH:
						if(randomtrans==0)
						{ 
							aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
							aic.pathNo = (int)GlobalInfo.PathNum.CORRIDOR_PATH2;
						}
						else
						{
							aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
							aic.pathNo = (int)GlobalInfo.PathNum.STARTING_PATH;
						}
						terror.SendMessage("doCommand",aic,SendMessageOptions.DontRequireReceiver);
						break;
				case (int)GlobalInfo.PathNum.PLAYER_TATH:
						if(randomtrans==0)
						{ 
							aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
							aic.pathNo = (int)GlobalInfo.PathNum.CORRIDOR_PATH2;
						}
						else
						{
							aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
							aic.pathNo = (int)GlobalInfo.PathNum.STARTING_PATH;
						}
						terror.SendMessage("doCommand",aic,SendMessageOptions.DontRequireReceiver);
						break;
				case (int)GlobalInfo.PathNum.CORRIDOR_PATH2:
						if(randomtrans==0)
						{ 
							aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
							aic.pathNo = (int)GlobalInfo.PathNum.STARTING_PATH2;
						}
						else
						{
							aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
							aic.pathNo = (int)GlobalInfo.PathNum.STARTING_PATH;
						}
						terror.SendMessage("doCommand",aic,SendMessageOptions.DontRequireReceiver);
						break;
				case (int)GlobalInfo.PathNum.STARTING_PATH2:
						if(randomtrans==0)
						{ 
							aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
							aic.pathNo = (int)GlobalInfo.PathNum.CORRIDOR_PATH2;
						}
						else
						{
							aic.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
							aic.pathNo = (int)GlobalInfo.PathNum.CORRIDOR_PATH;
						}
						terror.SendMessage("doCommand",aic,SendMessageOptions.DontRequireReceiver);
						break;
			}
			
			
			
		}
	}
			
	
	//遊戲結束就會用到他
	public void processGame(int msendstate)
	{
		// missionend makes this run once per mission; a second end state arriving later is
		// dropped.
		if(GlobalInfo.MainGameInfo.missionend){return;}
		
		GlobalInfo.MissionEndState m = (GlobalInfo.MissionEndState)msendstate;
		// Player input, the gun and the boss AI are stopped before any result is shown.
		player.GetComponent<FPSInputController>().enabled=false;
		player.GetComponent<TouchController>().enabled = false;
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		player.GetComponent<FPSController>().enabled= false;
		boss.GetComponent<BossBehaviour>().enabled=false;
		
		
		string output=string.Empty;
		
		
		if(player)
		{
			player.GetComponent<FPSInputController>().enabled=false;
			player.GetComponent<TouchController>().enabled = false;
			player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		}
		
		// Only fail_playerdead, runoutammo and fail_enemyEscaped open levelFail here, and the two
		// success states open levelClear through doActiveClear; the other states only set the
		// text.
		switch(m)
		{
			case GlobalInfo.MissionEndState.fail_NotAllEnemyHeadshot:
				output = "Head Shots Missed";
				break;
			case GlobalInfo.MissionEndState.fail_playerdead:
				output = "Failed";
				boss.transform.parent.gameObject.SetActive(false);
				topButtons.SetActive(false);
				levelFail.SetActive(true);
				break;
			case GlobalInfo.MissionEndState.runoutammo:
				output = "Out of Ammo";
				boss.transform.parent.gameObject.SetActive(false);
				topButtons.SetActive(false);
				levelFail.SetActive(true);
				AdmobAd.Instance().LoadInterstitialAd(false);
				break;
			case GlobalInfo.MissionEndState.fail_enemyEscaped:
				output="Enemy Escaped!";
			appendixfail.text=output;
				topButtons.SetActive(false);
				levelFail.SetActive(true);
				AdmobAd.Instance().LoadInterstitialAd(false);
				break;
			case GlobalInfo.MissionEndState.fail_killhostage:
				output="Civilain have died";
				break;
			case GlobalInfo.MissionEndState.fail_hostagekillbyenemy:
				output="Civilain have died";
				break;
			case GlobalInfo.MissionEndState.success_allEnemyheadshot:
				output="Good job";
				Invoke("doActiveClear", 1.5f);
				// MaxLevel keeps the highest unlocked level: a saved 3 with currentLevel 4 stores
				// max(3, 5) = 5, while a saved 6 stays 6.
				PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1));
				GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1);
				break;
			case GlobalInfo.MissionEndState.success_cleared:
				output="Good job";
				Invoke("doActiveClear", 1.5f);
				PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1));
				GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1);
				break;
			case GlobalInfo.MissionEndState.time_over:
				break;
			default:
			break;
		}	
		
		//不管勝利or失敗
		appendixsuccess.text = output;
		appendixfail.text = output;
		pausebutton.SetActive(false);
		// Set last, so the check at the top of this method turns away every later call.
		GlobalInfo.MainGameInfo.missionend=true;
	}
	
	public void homebuttonreleased()
	{
		// timeScale is reset before loading because pausing sets it to 0, and it is global and
		// carries into the next scene.
		Time.timeScale=1.0f;
		Application.LoadLevel(1);
		AudioListener.pause=false;
	}
	
	public void replybuttonreleased()
	{
		Time.timeScale = 1.0f;
		// Retry loads build index 2 and leaves currentLevel unchanged.
		Application.LoadLevel(2);
		AudioListener.pause=false;
	}
	
	public void pausebuttonreleased()
	{
		actioncamera.SetActive(false);
		pausepanel.SetActive(true);
		topButtons.SetActive(false);
		AudioListener.pause=true;
		pausebutton.SetActive(false);
		//when game is pause:player cannot fire the bullet!
		player.GetComponent<TouchController>().enabled=false;
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		// A timeScale of 0 makes Time.deltaTime 0, so the countdown freezes and pending Invoke
		// calls wait.
		Time.timeScale=0.0f;
		boss.GetComponent<BossBehaviour>().enabled=false;
		AdmobAd.Instance().LoadInterstitialAd(false);
	}
	
	public void resumebuttonreleased()
	{
		actioncamera.SetActive(true);
		pausepanel.SetActive(false);
		AudioListener.pause=false;
		//when game is running:player can fire the bullet!
		player.GetComponent<TouchController>().enabled=true;
		pausebutton.SetActive(true);
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(true);
		Time.timeScale=1.0f;
		boss.GetComponent<BossBehaviour>().enabled=true; 
		topButtons.SetActive(true);
	}	
	
	
	public void nextbuttonreleased()
	{
		Time.timeScale=1.0f;
		// currentLevel is raised before build index 2 is loaded.
		GlobalInfo.MainGameInfo.currentLevel++;
		Application.LoadLevel(2);
		AudioListener.pause=false;
	}		
	/// <summary>
	/// Runs through Invoke 1.5 seconds after a success. It hides the boss's parent object, shows
	/// the clear screen and loads an interstitial ad.
	/// </summary>
	public void doActiveClear() 
	{
		topButtons.SetActive(false);
		levelClear.SetActive(true);
		boss.transform.parent.gameObject.SetActive(false);
		AdmobAd.Instance().LoadInterstitialAd(false);
	}
}
