/*
 * Runs a two-enemy mission that starts with an alarm. After playbuttonrelease places the boss,
 * Update fills the alarm bar while the player is active. A full bar calls AIactionStart, which
 * wakes the boss and the first guard through PlayMaker events and starts the countdown. DeadResult
 * matches kill reports against the guard names cached in Start and against the boss's root name,
 * lowering the shared LeftEnemy count. Update ends the mission through processGame on a zero count
 * (success) or an expired timer (time_over), and missionend makes processGame run only once.
 */
using UnityEngine;
using System.Collections;

public class Mission2Manage : MonoBehaviour 
{	
	public GameObject boss;
	public GameObject[] guardmans;
	public GameObject[] bloodeffect;
	/// <summary>
	/// Only entry 0 is used here, as the boss's start point.
	/// </summary>
	public Transform[] guardsmansfirstpos;
	
	/// <summary>
	/// These three arrays run parallel to guardmans by index: the cached name, the shootstate from
	/// the kill report, and whether the guard is still alive.
	/// </summary>
	private string[] guardnames;
	private bool[] guardmansDeadState;
	private bool[] guardmansAliveState;
	public UISprite alarm;
	public UILabel Utime;
	private float leftmissiontime;
	/// <summary>
	/// False while the alarm fills; AIactionStart sets it, and Update then runs the countdown.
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
	/// Once true, Update returns at once; it is set after processGame is called from Update or from
	/// the ammo check.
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
	
	public GameObject arrow;
	/// <summary>
	/// Shown when the action starts and hidden for every end state in processGame.
	/// </summary>
	public GameObject AlarmObject;
	
	void Start() 
	{
		// The arrays are sized from guardmans so that DeadResult can match names by index.
		int guardnums=guardmans.Length;
		guardmansAliveState = new bool[guardnums];
		guardmansDeadState = new bool[guardnums];
		
		guardnames=new string[guardnums];
		for(int i=0;i<guardmans.Length;i++)
		{
			guardnames[i]=guardmans[i].name;
			guardmansAliveState[i]=true;
			guardmansDeadState[i]=false;
		}
		// Two enemies to kill, three bullets and 21 seconds. Clearing missionend lets processGame
		// run again in this scene.
		GlobalInfo.MainGameInfo.LeftEnemy=2;
		GlobalInfo.MainGameInfo.LeftBullet=3;
		GlobalInfo.MainGameInfo.missiontime=21f;
		GlobalInfo.MainGameInfo.missionend=false;
		leftmissiontime=GlobalInfo.MainGameInfo.missiontime;
		curtime=Time.time;
	}
	
	public void AutoPlayButton()
	{
		AudioListener.pause=true;
		Invoke("playbuttonrelease",2);
	}
	
	public void AIactionStart()
	{
		// Audio is unpaused on every call, before the actionStarted check; the rest runs only
		// once.
		AudioListener.pause=false;
		if(actionStarted){return;}
		Debug.Log("ActionStart");
		actionStarted=true;
		AlarmObject.SetActive(true);
		// Sends PlayMaker events to the FSM on the boss's parent and to the FSM named AIFSM on
		// guardmans[0]; only the first guard is woken here.
		boss.transform.parent.GetComponent<PlayMakerFSM>().SendEvent("toBossBehaviour");
		PlayMakerFSM pfsm = GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(guardmans[0], "AIFSM");
		pfsm.SendEvent("toSoldierBehaviour");
		// Hides the alarm bar's parent once the alarm has gone off.
		alarm.gameObject.transform.parent.gameObject.SetActive(false);
	}
	
	public void playbuttonrelease()
	{
		GetComponent<AudioSource>().enabled = GlobalInfo.MainGameInfo.musicFlag;
		// The boss FSM gets toFoldIdle at play start; AIactionStart later sends toBossBehaviour.
		boss.transform.parent.GetComponent<PlayMakerFSM>().SendEvent("toFoldIdle");
		exhibitoncamera.SetActive(false);
		MissionBriefUI.SetActive(false);
		player.SetActive(true);
		// Only the boss is moved; the guards keep their scene positions.
		boss.transform.position = guardsmansfirstpos[0].position;
		boss.transform.rotation = guardsmansfirstpos[0].rotation;
		levelui.SetActive(true);
		pausebutton.SetActive(true);
		playStarted = true;
	}
	
	public void DeadResult(GlobalInfo.DeadEnemyResult res)
	{
		// With LeftEnemy already at 0 the mission is decided, so later reports are ignored.
		if(GlobalInfo.MainGameInfo.LeftEnemy==0){return;}
		string dname = res.name;
		bool dshootstate = res.shootstate;	

		// The first guard whose cached name matches is marked dead with its shootstate, and
		// LeftEnemy drops by one. A repeat report for the same name subtracts again.
		for(int i=0;i<guardmans.Length;i++)
		{
			if(dname==guardnames[i])
			{
				guardmansDeadState[i]=dshootstate;
				guardmansAliveState[i]=false;
				GlobalInfo.MainGameInfo.LeftEnemy--;
				break;
			}
		}
		//special case 比較 boss name
		if(dname ==boss.transform.root.name)
		{
			// The boss is matched by its root object's name and also subtracts one. Example: 2
			// drops to 1 after the guard dies and to 0 after the boss dies, and Update then ends
			// the mission as a success.
			GlobalInfo.MainGameInfo.LeftEnemy --;
		}
			
		UILeftEnemy.text=GlobalInfo.MainGameInfo.LeftEnemy.ToString();
	}
	
	public void Update() 
	{
		if(notupdate){return;}
		// Nothing in this block runs until playbuttonrelease activates the player.
		if(player.activeSelf)
		{
			if(!actionStarted)
			{
				// At 0.1 per second of scaled time the bar goes from 0 to 1 in about ten seconds,
				// and pausing holds it. The exact 1.0f test needs fillAmount to land on 1.
				alarm.fillAmount+=Time.deltaTime*0.1f;
				if(alarm.fillAmount==1.0f) AIactionStart();
			}
			else
			{
				// Whole seconds, truncated: 20.7 shows "20".
				int lefttime=(int)leftmissiontime;
				Utime.text=lefttime.ToString();
				leftmissiontime-=Time.deltaTime;
				
				//倒數結束但沒有成功的時候
				if(leftmissiontime<=0)
				{	
					// Running out of time ends the mission with time_over, which hides the boss
					// and the first guard and opens levelFail.
					processGame((int)GlobalInfo.MissionEndState.time_over);
					notupdate=true;
				}
			}
		}
		
		//擊殺敵人時直接顯示勝利
		if(GlobalInfo.MainGameInfo.LeftEnemy==0&&!GlobalInfo.MainGameInfo.missionend)
		{
			// Checked every frame, even before the alarm, so killing both enemies at any point
			// ends the mission as success_allEnemyheadshot.
			processGame((int)GlobalInfo.MissionEndState.success_allEnemyheadshot);
			notupdate=true;
		}
	}
	
	public void nextbuttonreleased()
	{
		Time.timeScale=1.0f;
		// currentLevel is raised before build index 2 is loaded.
		GlobalInfo.MainGameInfo.currentLevel++;
		Application.LoadLevel(2);
		AudioListener.pause=false;
	}	
	
	public void FinishCommand(GameObject terror)
	{	
		// Works as in Mission1Manage. After MOVE_TO_PATH it sends patrol path 0 or 1; otherwise
		// randomtrans picks one of two paths based on the current path, and paths outside the four
		// cases get no command.
		int curno = terror.GetComponent<TerrorBehaviour>().getCurcommandNO();
		int curpno = terror.GetComponent<TerrorBehaviour>().getCurpathNO();
		int no = 0;
		
		int randomtrans =Random.Range(0,2);
		GlobalInfo.AICommand aic = new GlobalInfo.AICommand();
		//命令號碼的計數
		switch(curno)
		{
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
		player.GetComponent<FPSInputController>().enabled=false;
		player.GetComponent<TouchController>().enabled= false;
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		player.GetComponent<FPSController>().enabled=false;
		boss.GetComponent<BossBehaviour>().enabled=false;
		
		string output=string.Empty;
		
		
		if(player)
		{
			player.GetComponent<FPSInputController>().enabled=false;
			player.GetComponent<TouchController>().enabled= false;
			player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		}
		// The alarm object is hidden for every end state.
		AlarmObject.SetActive(false);
		switch(m)
		{
			case GlobalInfo.MissionEndState.fail_NotAllEnemyHeadshot:
				output = "Head Shots Missed";
				break;
			// Player death hides the boss's parent and guardmans[0] itself, not the guard's
			// parent.
			case GlobalInfo.MissionEndState.fail_playerdead:
				output = "Failed";
				boss.transform.parent.gameObject.SetActive(false);
				guardmans[0].SetActive(false);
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
				// The same text goes on both screens; the clear screen opens 1.5 seconds later.
				output="Excellent!\n Good job";
				Invoke("doActiveClear",1.5f);
				// MaxLevel keeps the highest unlocked level: a saved 3 with currentLevel 4 stores
				// max(3, 5) = 5.
				PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1));
				GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1);
				break;
			case GlobalInfo.MissionEndState.success_cleared:
				output="Good job";
				Invoke("doActiveClear",1.5f);
				PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1));
				GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1);
				break;
			case GlobalInfo.MissionEndState.time_over:
				output="Time Over";
				boss.transform.parent.gameObject.SetActive(false);
					guardmans[0].SetActive(false);
				appendixfail.text=output;
				topButtons.SetActive(false);
				levelFail.SetActive(true);
				AdmobAd.Instance().LoadInterstitialAd(false);
				break;
			case GlobalInfo.MissionEndState.runoutammo:
				output="Out of Ammo";
				boss.transform.parent.gameObject.SetActive(false);
				// Unlike the other failures, this hides the parent of every guard, not only the
				// first.
				for(int i=0;i<guardmans.Length;i++)
				{
					guardmans[i].transform.parent.gameObject.SetActive(false);
				}
				topButtons.SetActive(false);
				levelFail.SetActive(true);
				AdmobAd.Instance().LoadInterstitialAd(false);
				break;
			default:
			break;
		}	
		
		//不管勝利or失敗
		appendixsuccess.text = output;
		appendixfail.text=output;
		pausebutton.SetActive(false);
		// Set last, so the check at the top of this method turns away every later call.
		GlobalInfo.MainGameInfo.missionend=true;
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
		// A timeScale of 0 makes Time.deltaTime 0, so both the alarm fill and the countdown
		// freeze.
		Time.timeScale=0.0f;
		boss.GetComponent<BossBehaviour>().enabled=false;
		AdmobAd.Instance().LoadInterstitialAd(false);
	}
	
	//使用者打死所有敵人但沒爆頭成功的時候呼叫
	IEnumerator LeftBulletProcessGame()
	{
		// After 1.5 seconds the mission fails for lack of ammo only if no bullets are left and an
		// enemy still stands.
		yield return new WaitForSeconds(1.5f);
		if(GlobalInfo.MainGameInfo.LeftBullet==0 && GlobalInfo.MainGameInfo.LeftEnemy!=0)
		{
			processGame((int)GlobalInfo.MissionEndState.runoutammo);	
			notupdate=true;
		}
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
	
	
	public void homebuttonreleased()
	{
		Time.timeScale=1.0f;
		// timeScale is reset before loading because pausing sets it to 0, and it carries into the
		// next scene.
		Application.LoadLevel(1);
		AudioListener.pause=false;
	}
	
	public void replybuttonreleased()
	{
		Time.timeScale = 1.0f;
		// Retry loads build index currentLevel + 3, so currentLevel 1 loads scene 4.
		Application.LoadLevel((int)GlobalInfo.MainGameInfo.currentLevel + 3);
		AudioListener.pause=false;
	}

	public void doActiveClear() 
	{
		// Runs through Invoke 1.5 seconds after a success. It hides the boss's parent object,
		// shows the clear screen and loads an interstitial ad.
		topButtons.SetActive(false);
		levelClear.SetActive(true);
		boss.transform.parent.gameObject.SetActive(false);
		AdmobAd.Instance().LoadInterstitialAd(false);
	}
		
}
