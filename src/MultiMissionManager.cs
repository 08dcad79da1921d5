/*
 * Runs the sniper missions from thirtheenStage to seventeenStage, keyed on the shared
 * GlobalInfo.MainGameInfo.currentLevel. Awake places the player at a per-level sniper spot, and
 * Start picks that level's enemy list, enables its OnMission component and writes the time limit,
 * enemy count and bullet count into MainGameInfo. After playbuttonrelease activates the player,
 * Update fills the alarm bar until AIactionStart alerts the guards, then counts the mission time
 * down. DeadResult lowers LeftEnemy, processGame ends the mission once, guarded by
 * MainGameInfo.missionend, and the button handlers pause, resume or load scenes.
 */
using UnityEngine;
using System.Collections;

public class MultiMissionManager : MonoBehaviour {
	public GameObject[] guardmans;
	public GameObject[] bloodeffect;
	public Transform[] guardsmansfirstpos;
	/// <summary>
	/// guardnames, guardmansDeadState and guardmansAliveState are sized in Start to match
	/// guardmans, so index i in each refers to the same guard; DeadResult finds a guard by matching
	/// its name here.
	/// </summary>
	private string[] guardnames;
	private bool[] guardmansDeadState;
	private bool[] guardmansAliveState;
	public PlayMakerFSM solmanager;
	public UISprite alarm;
	public UILabel Utime;
	/// <summary>
	/// Seconds left, copied from MainGameInfo.missiontime in Start and counted down by Update only
	/// after actionStarted is set.
	/// </summary>
	private float leftmissiontime;
	public bool actionStarted;
	/// <summary>
	/// Delay in seconds, measured from curtime, before the deadflag1 branch of Update kills
	/// guardmans[1].
	/// </summary>
	private float timeslice=2f;
	public Object bossguiscript;
	
	/// <summary>
	/// Time.time captured at the end of Start.
	/// </summary>
	float curtime;
	bool  deadflag1=false;
	bool  deadflag2=false;
	public GameObject actioncar;
	public GameObject exhibitoncamera;
	public GameObject MissionBriefUI; 
	
	public GameObject player;
	
	private float currenttime=0;
	private bool playStarted=false;
	/// <summary>
	/// Set once an end state is reached, so Update does nothing more.
	/// </summary>
	private bool notupdate=false;
	public GameObject levelClear;
	public GameObject levelFail;
	public UILabel appendixfail;
	public UILabel appendixsuccess;
	public GameObject[] disappear;
	public GameObject levelui;
	public GameObject topButtons;
	
	public GameObject pausepanel;
	private bool pausestate = false;
	public GameObject pausebutton;
	public GameObject actioncamera;
	
	public UILabel UILeftEnemy;
	public UILabel UILeftBullet;
	
	public GameObject myfriend;
	
	public GameObject largebloodparticle;
	
	public GameObject Sniperpos;
	/// <summary>
	/// Replaced in Awake by the children of Sniperpos, so values set in the inspector are
	/// overwritten.
	/// </summary>
	public Transform[] sniperPositions; 
	
	public GameObject[] missiononeEnemies;
	public GameObject[] missiontwoEnemies;
	public GameObject[] missionthreeEnemies;
	public GameObject[] missionfourEnemies;
	public GameObject[] missionfiveEnemies;
	public Transform[] positions;
	
	public GameObject nextbutton;
 	
	public GameObject AlarmObject;
	/// <summary>
	/// Collects the transforms under pos. GetComponentsInChildren puts pos's own Transform first,
	/// so index 0 is skipped: a pos with three children returns four transforms and yields a
	/// three-element array. Deeper descendants are included as well.
	/// </summary>
	void ChangeOnetoMulti(GameObject pos, out Transform[] positions)
	{
		Transform[] trans=pos.GetComponentsInChildren<Transform>();
		positions=new Transform[trans.Length-1];
		for(int i=1;i<trans.Length;i++)
		{
			positions[i-1]=trans[i];
		}
	}
	void Awake()
	{
		ChangeOnetoMulti(Sniperpos,out sniperPositions);
		
		// The spot is chosen by the offset of currentLevel from thirtheenStage, so thirtheenStage
		// uses the first child of Sniperpos and a level one step after it uses the second.
		player.transform.position=sniperPositions[((int)( GlobalInfo.MainGameInfo.currentLevel) - (int)GlobalInfo.GameLevel.thirtheenStage)].position;
		player.transform.rotation=sniperPositions[((int)( GlobalInfo.MainGameInfo.currentLevel) - (int)GlobalInfo.GameLevel.thirtheenStage)].rotation;
		
		// Recorded after position and rotation are set, so FPSController gets the placed pose as
		// its original rotation.
		player.GetComponent<FPSController>().originalRotation=player.transform.localRotation;
	}
	// Use this for initialization
	void Start () {	
		int i=0;
		// Each level takes its own enemy array and enables its own mission component:
		// thirtheenStage uses missiononeEnemies with OnMission16, fourteenStage
		// missionthreeEnemies with OnMission18, fifteenStage missiontwoEnemies with OnMission17,
		// sixteenStage missionfourEnemies with OnMission19 and seventeenStage missionfiveEnemies
		// with OnMission20.
		switch(GlobalInfo.MainGameInfo.currentLevel)
		{
		case GlobalInfo.GameLevel.fourteenStage:
			i=missionthreeEnemies.Length;
			guardmans=new GameObject[i];
			guardmansAliveState=new bool[i];
			guardmansDeadState=new bool[i];
			guardnames=new string[i];
			
			for(int j=0;j<i;j++)
			{
				guardmans[j]=missionthreeEnemies[j];
			}
			GetComponent<OnMission18 >().enabled=true;
			break;
		case GlobalInfo.GameLevel.fifteenStage:
			i=missiontwoEnemies.Length;
			guardmans=new GameObject[i];
			guardmansAliveState=new bool[i];
			guardmansDeadState=new bool[i];
			guardnames=new string[i];
			
			for(int j=0;j<i;j++)
			{
				guardmans[j]=missiontwoEnemies[j];
			}
			GetComponent<OnMission17 >().enabled=true;
			break;
		case GlobalInfo.GameLevel.sixteenStage:
			i=missionfourEnemies.Length;
			guardmans=new GameObject[i];
			guardmansAliveState=new bool[i];
			guardmansDeadState=new bool[i];
			guardnames=new string[i];
			for(int j=0;j<i;j++)
			{
				guardmans[j]=missionfourEnemies[j];
			}        
			for(int j=0;j<guardmans.Length;j++)
			{
				guardnames[j]=guardmans[j].name;
				guardmans[j].transform.parent=null;
				guardmansDeadState[j]=false;
			}
			GetComponent<OnMission19 >().enabled=true;
			break;
		case GlobalInfo.GameLevel.thirtheenStage:
			i=missiononeEnemies.Length;
			guardmans=new GameObject[i];
			guardmansAliveState=new bool[i];
			guardmansDeadState=new bool[i];
			guardnames=new string[i];
			for(int j=0;j<i;j++)
			{
				guardmans[j]=missiononeEnemies[j];
			}
			GetComponent<OnMission16 >().enabled=true;			
			break;
		case GlobalInfo.GameLevel.seventeenStage:
			i=missionfiveEnemies.Length;
			guardmans=new GameObject[i];
			guardmansAliveState=new bool[i];
			guardmansDeadState=new bool[i];
			guardnames=new string[i];
			
			// Random.Range with ints excludes the upper bound, so m is 0 to 5 and positions needs
			// at least six entries; every mission-five enemy is placed at the same spot, 1.5 units
			// behind positions[m] along its forward axis.
			int m=Random.Range(0,6);
			for(int j=0;j<i;j++)
			{
				guardmans[j]=missionfiveEnemies[j];
				guardmans[j].transform.position=positions[m].transform.position-positions[m].transform.forward*1.5f;
			}
			GetComponent<OnMission20 >().enabled=true;
			break;
		}
		
		
		// Activates each guard, records its name for DeadResult and detaches it from its parent so
		// it is positioned in world space on its own.
		for(int j=0;j<guardmans.Length;j++)
		{
			guardmans[j].SetActive(true);			
			guardnames[j]=guardmans[j].name;
			guardmans[j].transform.parent=null;
			guardmansDeadState[j]=false;
		}
		
		// Writes the level's limits into shared state; for thirtheenStage the player gets 80
		// seconds and 10 bullets to bring LeftEnemy from 2 to 0, which Update treats as success.
		switch(GlobalInfo.MainGameInfo.currentLevel)
		{
		case GlobalInfo.GameLevel.thirtheenStage:
			GlobalInfo.MainGameInfo.missiontime=80f;
			GlobalInfo.MainGameInfo.LeftEnemy=2;
			GlobalInfo.MainGameInfo.LeftBullet=10;
 
			break;
		case GlobalInfo.GameLevel.fifteenStage:
			GlobalInfo.MainGameInfo.missiontime=70f;
			GlobalInfo.MainGameInfo.LeftEnemy=3;
			GlobalInfo.MainGameInfo.LeftBullet=10;
			break;
		case GlobalInfo.GameLevel.fourteenStage:
			GlobalInfo.MainGameInfo.missiontime=60f;
			GlobalInfo.MainGameInfo.LeftEnemy=3;
			GlobalInfo.MainGameInfo.LeftBullet=10;
 
			break;
		case GlobalInfo.GameLevel.sixteenStage:
			GlobalInfo.MainGameInfo.missiontime=50f;
			GlobalInfo.MainGameInfo.LeftEnemy=2;
			GlobalInfo.MainGameInfo.LeftBullet=10;
			
			break;
		case GlobalInfo.GameLevel.seventeenStage:
			GlobalInfo.MainGameInfo.missiontime=60f;
			GlobalInfo.MainGameInfo.LeftEnemy=1;
			GlobalInfo.MainGameInfo.LeftBullet=5;
			
			break;
		}
		
		UILeftEnemy.text=GlobalInfo.MainGameInfo.LeftEnemy.ToString();
		UILeftBullet.text=GlobalInfo.MainGameInfo.LeftBullet.ToString();
		
		// Cleared here so processGame accepts an end state for this run.
		GlobalInfo.MainGameInfo.missionend=false;
		leftmissiontime=GlobalInfo.MainGameInfo.missiontime;
		
		curtime=Time.time;
	}	
	
	/// <summary>
	/// Mutes all audio, then calls playbuttonrelease two seconds later; Invoke runs on scaled time.
	/// </summary>
	public void AutoPlayButton()
	{
		AudioListener.pause = true;
		base.Invoke("playbuttonrelease",2f);
	}
	/// <summary>
	/// Starts play: shows the player, which lets Update run the alarm and timer, and hides the
	/// briefing and the preview camera. The AudioSource is enabled only when the music flag is set.
	/// </summary>
	public void playbuttonrelease()
	{
		AudioListener.pause = false;
		
		GetComponent<AudioSource>().enabled = GlobalInfo.MainGameInfo.musicFlag;
		
		exhibitoncamera.SetActive(false);
		MissionBriefUI.SetActive(false);
		
		player.SetActive(true);
		
		// For elevenStage each guard is moved to the entry of guardsmansfirstpos with the same
		// index, its movement components are enabled and its FSM gets ToIdle.
		if(GlobalInfo.MainGameInfo.currentLevel==GlobalInfo.GameLevel.elevenStage)
		{
			for(int i=0;i<guardmans.Length;i++)
			{
				guardmans[i].transform.parent=null;
				guardmans[i].GetComponent<SWS.MoveAnimator>().enabled=true;
				guardmans[i].GetComponent<SWS.navMove>().enabled=true;
				guardmans[i].GetComponentInChildren<Hit_Head>().RootObject = guardmans[i].gameObject;
				guardmans[i].transform.position=guardsmansfirstpos[i].position;
				guardmans[i].transform.rotation=guardsmansfirstpos[i].rotation;
				guardmans[i].GetComponent<PlayMakerFSM >().SendEvent("ToIdle");
				
			}
		}
		for(int i=0;i<disappear.Length;i++)
		{
			disappear[i].SetActive(false);
		}
		levelui.SetActive(true);
		pausebutton.SetActive(true);
		playStarted=true;
		
		if(GlobalInfo.MainGameInfo.currentLevel==GlobalInfo.GameLevel.thirtheenStage)
		{
			actioncar.GetComponent<AudioSource>().enabled=false;
		}
	}
	/// <summary>
	/// Waits 1.5 seconds before checking, so a kill reported through DeadResult in that time can
	/// bring LeftEnemy to 0 and prevent the runoutammo failure.
	/// </summary>
	IEnumerator LeftBulletProcessGame()
	{
		yield return new WaitForSeconds(1.5f);
		if(GlobalInfo.MainGameInfo.LeftBullet==0 && GlobalInfo.MainGameInfo.LeftEnemy!=0)
		{
			processGame((int)GlobalInfo.MissionEndState.runoutammo);
			notupdate=true;
		}
	}
	
	/// <summary>
	/// Does nothing once LeftEnemy is 0. Only the first guard whose recorded name matches res.name
	/// is updated, and LeftEnemy drops by one; an unmatched name changes no count but still
	/// refreshes the label.
	/// </summary>
	public void DeadResult(GlobalInfo.DeadEnemyResult res)
	{
		if(GlobalInfo.MainGameInfo.LeftEnemy==0)
		{
			return;
		}
		string name=res.name;
		bool shootstate=res.shootstate;
		for(int i=0;i<guardmans.Length;i++)
		{
			if(name==guardnames[i])
			{
				guardmansDeadState[i]=shootstate;
				guardmansAliveState[i]=false;
				GlobalInfo.MainGameInfo.LeftEnemy--;
				break;
			}
		}
		UILeftEnemy.text=GlobalInfo.MainGameInfo.LeftEnemy.ToString();
 	}
	
	/// <summary>
	/// Runs only once per mission because of actionStarted. In fourteenStage and seventeenStage the
	/// guards' AIFSM gets no SetActionStart event; the alarm bar is hidden in every case.
	/// </summary>
	public void AIactionStart()
	{
		if(actionStarted)
		{
			return;
		}
		actionStarted=true;
		AlarmObject.SetActive(true);
		for(int i=0;i<guardmans.Length;i++)
		{
			var aifsm=GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(guardmans[i].gameObject,"AIFSM");
			if(GlobalInfo.MainGameInfo.currentLevel!=GlobalInfo.GameLevel.fourteenStage && 
			   GlobalInfo.MainGameInfo.currentLevel!=GlobalInfo.GameLevel.seventeenStage)
			{
				aifsm.SendEvent("SetActionStart");
			}
			
		}
		alarm.transform.parent.gameObject.SetActive(false);
	}
	
	public void Update()
	{
		if (notupdate)
		{
			return;
		}
		
		// Nothing counts while the player is inactive, which holds until playbuttonrelease.
		if(player.activeSelf)
		{
			if(!actionStarted)
			{
				// Fills at 0.1 per second, so an empty bar reaches 1 after about 10 seconds, when
				// AIactionStart is called.
				alarm.fillAmount+=Time.deltaTime*0.1f;
				if (alarm.fillAmount==1.0f)
				{
					AIactionStart();
				}
			}
			else
			{
				// The label shows the whole seconds left before this frame's subtraction; 79.6
				// seconds left shows 79.
				int timeint=((int)leftmissiontime);
				
				Utime.text=timeint.ToString();
				
				leftmissiontime-=Time.deltaTime;
				if(leftmissiontime<=0)						
				{		
					processGame((int)GlobalInfo.MissionEndState.time_over);					
					notupdate=true;
				}
			}
		}
		// Once LeftEnemy is 0 the mission ends and notupdate stops Update.
		if(GlobalInfo.MainGameInfo.LeftEnemy==0)
		{					
			processGame((int)GlobalInfo.MissionEndState.success_cleared);
			notupdate=true;
		}
		
		// Once deadflag1 is set and timeslice (2 seconds) has passed since curtime, guardmans[1]
		// takes 100 damage, its blood effect shows, shooting is enabled and myfriend is told to
		// change state; deadflag2 keeps this to a single run.
		if(deadflag1  && !deadflag2)
		{
			if(Time.time-curtime>timeslice)
			{
				//auto dead bad guy 2	
				guardmans[1].GetComponent<Status>().ApplyDamage(100,transform.forward,2,true);
				
				bloodeffect[1].SetActive(true);
				deadflag2=true;
				GlobalInfo.MainGameInfo.shootEnable=true;
				
				myfriend.SendMessage("ChangeState",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Chooses the next patrol path for a guard that finished its command, using the current
	/// command and path numbers read from its TerrorBehaviour.
	/// </summary>
	public void FinishCommand(GameObject terror)
	{
		int commandNo=terror.GetComponent<TerrorBehaviour>().getCurcommandNO();
		int pathNo=terror.GetComponent<TerrorBehaviour>().getCurpathNO();
		
		
		int random=0;
		// Random.Range(0, 2) gives 0 or 1, used below to pick between two paths.
		int left_right=Random.Range(0,2);
		
		GlobalInfo.AICommand aiCommand=new GlobalInfo.AICommand();
		switch (commandNo)
		{
		// A guard that finished MOVE_TO_PATH is sent to patrol path 0 or 1 at random, patrolling
		// until it finds the enemy.
		case (int)GlobalInfo.CommandType.MOVE_TO_PATH:
			random=Random.Range(0,2);
			if(random==0)
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.commandNo=(int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
				aiCommand.pathNo=0;
			}
			else
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.commandNo=(int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
				aiCommand.pathNo=1;
				
			}
			terror.SendMessage("doCommand",aiCommand,SendMessageOptions.DontRequireReceiver);
			break;
		default:
			aiCommand.commandNo++;
			break;
		}
		
		// A commandNo of 0 has already received its command above. Any pathNo outside 0 to 3
		// below sends no command.
		if(commandNo == (int)GlobalInfo.CommandType.MOVE_TO_PATH)
		{
			return;
		}
		
		random=Random.Range(0,4);
		while(pathNo==random)
		{
			random=Random.Range(0,4);
		}
		
		// Each finished path maps to one of two next paths chosen by left_right; for example
		// pathNo 2 sends path 3 when left_right is 0 and path 0 otherwise.
		switch(pathNo)
		{
		case 0://cross01 rotateFL01-R
			if(left_right==0)
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.pathNo=2;
			}
			else
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.pathNo=0;
			}
			terror.SendMessage("doCommand",aiCommand,SendMessageOptions.DontRequireReceiver);
			break;
		case 1://cross02  ct-ct-T03-R
			if(left_right==0)
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.pathNo=2;
			}
			else
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.pathNo=0;
			}
			terror.SendMessage("doCommand",aiCommand,SendMessageOptions.DontRequireReceiver);
			break;
		case 2://rotateFL01-R cross 01
			if(left_right==0)
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.pathNo=3;
			}
			else
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.pathNo=0;
			}
			terror.SendMessage("doCommand",aiCommand,SendMessageOptions.DontRequireReceiver);
			break;
		case 3://rotateFL03-R cross 05
			if(left_right==0)
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.pathNo=2;
			}
			else
			{
				aiCommand.pathType=(int)GlobalInfo.PathType.PATROL_PATH;
				aiCommand.pathNo=1;
			}
			terror.SendMessage("doCommand",aiCommand,SendMessageOptions.DontRequireReceiver);
			break;
		}
	}
	/// <summary>
	/// Only the first end state of a mission is handled; missionend is set at the end, so later
	/// calls return at once. Player input and the gun are turned off before the result is shown.
	/// </summary>
	public void processGame(int msendstate)
	{
		if(GlobalInfo.MainGameInfo.missionend)
		{
			return;
		}
		GlobalInfo.MissionEndState sendstate = (GlobalInfo.MissionEndState)msendstate;
		
		player.GetComponent<FPSInputController>().enabled=false;
		player.GetComponent<TouchController>().enabled=false;
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		player.GetComponent<FPSController>().enabled=false;
		AlarmObject.SetActive(false);
		string informationofcontent=string.Empty;
		
		if(player!=null)
		{
			player.GetComponent<FPSInputController>().enabled=false;
			player.GetComponent<TouchController>().enabled=false;
			player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		}

		
		switch(sendstate)
		{
		case GlobalInfo.MissionEndState.fail_NotAllEnemyHeadshot:
			informationofcontent="Head Shots Missed";
			break;
		// Player death, running out of ammo and time_over each hide every guard, hide the top
		// buttons, show levelFail and request an interstitial ad; fail_enemyEscaped does the same
		// except hiding the guards.
		case GlobalInfo.MissionEndState.fail_playerdead:
			if(GlobalInfo.MainGameInfo.currentLevel==GlobalInfo.GameLevel.elevenStage)
			{
				informationofcontent="Suffered by sniper";
			}
			else
			{
				informationofcontent="failed";
			}
			
			for(int i=0;i<guardmans.Length;i++)
			{
				guardmans[i].SetActive(false);
			}

			topButtons.SetActive(false);
			levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd(false);	
			break;
		case GlobalInfo.MissionEndState.runoutammo:
			if(GlobalInfo.MainGameInfo.currentLevel==GlobalInfo.GameLevel.thirtheenStage)
			{
				informationofcontent="HeadShot Missed";
			}
			else
			{
				informationofcontent="Out of Ammo";
			}

			for(int i=0;i<guardmans.Length;i++)
			{
				guardmans[i].SetActive(false);
			}
			topButtons.SetActive(false);
			levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd(false);	
			break;
		case GlobalInfo.MissionEndState.fail_enemyEscaped:
			informationofcontent="Enemy Escaped!";
			appendixfail.text=informationofcontent;
			topButtons.SetActive(false);
			levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd(false);	
			break;
		case GlobalInfo.MissionEndState.fail_killhostage:
			informationofcontent="Civilain have died";
			break;
		case GlobalInfo.MissionEndState.fail_hostagekillbyenemy:
			informationofcontent="Civilain have died";
			break;
		case GlobalInfo.MissionEndState.success_allEnemyheadshot:
			informationofcontent="Good job";
			if( GlobalInfo.MainGameInfo.currentLevel!=GlobalInfo.GameLevel.missionLast)
			{
				// Raises the saved MaxLevel to at least the next level: if currentLevel converts
				// to 13 and MaxLevel holds 10, both MaxLevel and maxLevelIndex become 14. A
				// missing key reads as 0.
				PlayerPrefs.SetInt("MaxLevel",Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int)(GlobalInfo.MainGameInfo.currentLevel) + 1));
				GlobalInfo.MainGameInfo.maxLevelIndex=Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int)(GlobalInfo.MainGameInfo.currentLevel) + 1);
			}
			else
			{
				GlobalInfo.MainGameInfo.FullCompleted=true;
			}
			
			break;
		case GlobalInfo.MissionEndState.success_cleared:
			informationofcontent="Good job";
			
			// The clear panel appears 1.5 seconds later through doActiveClear.
			base.Invoke("doActiveClear",1.5f);			
			if( GlobalInfo.MainGameInfo.currentLevel!=GlobalInfo.GameLevel.missionLast)
			{
				PlayerPrefs.SetInt("MaxLevel",Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int)(GlobalInfo.MainGameInfo.currentLevel) + 1));
				GlobalInfo.MainGameInfo.maxLevelIndex=Mathf.Max(PlayerPrefs.GetInt("MaxLevel"),(int)(GlobalInfo.MainGameInfo.currentLevel) + 1);
			}
			else
			{
				GlobalInfo.MainGameInfo.FullCompleted=true;
			}
			break;
		case GlobalInfo.MissionEndState.time_over:
			informationofcontent="Time Over";
			for(int i=0;i<guardmans.Length;i++)
			{
				guardmans[i].gameObject.SetActive(false);
			}
			appendixfail.text=informationofcontent;
			topButtons.SetActive(false);
			
			levelFail.SetActive(true);
			AdmobAd.Instance().LoadInterstitialAd(false);	
			break;
		}
		
		// Both labels get the same text whichever panel is shown, overwriting the assignments made
		// in the cases above.
		appendixsuccess.text=informationofcontent;
		appendixfail.text=informationofcontent;
		
		pausebutton.SetActive(false);
		GlobalInfo.MainGameInfo.missionend=true;
		
	}
	
	public void homebuttonreleased()
	{
		// Time.timeScale persists across scene loads, so it is reset here in case the game was
		// paused at 0.
		Time.timeScale=1;
		Application.LoadLevel(1);
		AudioListener.pause = false;
	}
	public void replybuttonreleased()
	{
		Time.timeScale=1;
		// Scene 2 is reloaded with currentLevel unchanged, so the same mission starts again.
		Application.LoadLevel(2);
		AudioListener.pause = false;
	}
	public void pausebuttonreleased()
	{
		actioncamera.SetActive(false);
		pausepanel.SetActive(true);
		topButtons.SetActive(false);
		AudioListener.pause = true;
		pausebutton.SetActive(false);
		
		player.GetComponent<TouchController>().enabled=false;
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
		// With timeScale at 0, Time.deltaTime is 0, so Update's timer and alarm stop while paused.
		Time.timeScale=0;
		AdmobAd.Instance().LoadInterstitialAd(false);	
	}
	public void resumebuttonreleased()
	{
		actioncamera.SetActive(true);
		pausepanel.SetActive(false);
		AudioListener.pause=false;
		player.GetComponent<TouchController>().enabled=true;
		pausebutton.SetActive(true);
		player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(true);
		Time.timeScale=1;
		topButtons.SetActive(true);
	}
	
	public void nextbuttonreleased()
	{
			Time.timeScale=1;
			// currentLevel is advanced before scene 2 loads, so Awake and Start there set up the
			// next mission.
			GlobalInfo.MainGameInfo.currentLevel++;
			
			Application.LoadLevel(2);
			AudioListener.pause = false;
	}
	
	
	/// <summary>
	/// Shows the clear panel; at missionLast the next button is hidden since no level follows.
	/// </summary>
	public void doActiveClear()
	{
		topButtons.SetActive(false);
		levelClear.SetActive(true);
		if(GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.missionLast)
		{
			nextbutton.SetActive(false);
		}
		
		AdmobAd.Instance().LoadInterstitialAd(false);	
	}
}
