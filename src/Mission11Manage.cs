/*
 * Runs one mission scene. Start writes the level's time limit, enemy count and bullet count into
 * the shared GlobalInfo.MainGameInfo and records each guard's name. playbuttonrelease is called
 * directly or automatically 25 seconds after Start; it hides the briefing, places the guards, boss
 * and vehicle at their start points and shows the level UI. Update fills an alarm bar until
 * AIactionStart sets the enemies moving, then counts down the mission clock. It ends the mission
 * through processGame on time-out, or when DeadResult has brought LeftEnemy to zero. processGame
 * shows the outcome and saves progress, and the button handlers pause, resume or load scenes.
 */
using System.Collections;
using GlobalInfo;
using UnityEngine;

public class Mission11Manage : MonoBehaviour
{
    public GameObject boss;
    public GameObject[] guardmans;
    public GameObject[] bloodeffect;
    /// <summary>
    /// Start points used by playbuttonrelease: index i for guard i on elevenStage, index 3 for the
    /// boss and index 4 for actioncar, so the array needs at least five entries whenever actioncar
    /// is assigned.
    /// </summary>
    public Transform[] guardsmansfirstpos;
    public PlayMakerFSM solmanager;
    public UISprite alarm;
    public UILabel Utime;
    /// <summary>
    /// Seconds left on the mission clock, copied from missiontime in Start; it only counts down
    /// once actionStarted is true.
    /// </summary>
    private float leftmissiontime;
    /// <summary>
    /// Set once by AIactionStart; it switches Update from filling the alarm bar to running the
    /// mission clock.
    /// </summary>
    public bool actionStarted = false;
    public Object bossguiscript;
    /// <summary>
    /// Time.time taken in Start, the reference for the 25-second automatic start in Update.
    /// </summary>
    private float curtime;
    private bool deadflag1;
    private bool deadflag2;
    public GameObject actioncar;
    public GameObject exhibitoncamera;
    public GameObject MissionBriefUI;
    public GameObject player;
    private float currenttime;
    private bool playStarted = false;
    /// <summary>
    /// Set after Update or LeftBulletProcessGame passes an end state to processGame, so Update
    /// stops doing anything for the rest of the scene.
    /// </summary>
    private bool notupdate = false;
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
    public GameObject AlarmObject;
    /// <summary>
    /// Guard names captured in Start, so DeadResult can match a reported name to an index in
    /// guardmans.
    /// </summary>
    private string[] guardnames;
    private bool[] guardmansDeadState;
    /// <summary>
    /// Per guard: the shootstate reported on death, and whether the guard is still counted as
    /// alive.
    /// </summary>
    private bool[] guardmansAliveState;
    // Use this for initialization
    void Start()
    {
        // The three arrays are sized to guardmans.Length, so index i refers to the same guard in
        // each.
        int i = guardmans.Length;
        guardmansAliveState = new bool[i];
        guardmansDeadState = new bool[i];
        guardnames = new string[i];
        for (int j = 0; j < guardmans.Length; j++)
        {
            guardnames[j] = guardmans[j].name;
            guardmansAliveState[j] = true;
            guardmansDeadState[j] = false;
        }
        
        // Level table: thirteen and fourteen get 60 s, 3 enemies and 8 bullets; eleven gets 50 s,
        // 4 enemies and 10 bullets; every other level gets 30 s, 1 enemy and 1 bullet.
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.thirtheenStage || GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.fourteenStage)
        {
            GlobalInfo.MainGameInfo.missiontime = 60.0f;
            GlobalInfo.MainGameInfo.LeftEnemy = 3;
            GlobalInfo.MainGameInfo.LeftBullet = 8;
        }
        else if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.elevenStage)
        {
            GlobalInfo.MainGameInfo.missiontime = 50.0f;
            GlobalInfo.MainGameInfo.LeftEnemy = 4;
            GlobalInfo.MainGameInfo.LeftBullet = 10;
        }
        else
        {
            GlobalInfo.MainGameInfo.missiontime = 30.0f;
            GlobalInfo.MainGameInfo.LeftEnemy = 1;
            GlobalInfo.MainGameInfo.LeftBullet = 1;
        }
                

        // MainGameInfo is accessed statically, so its values survive scene loads; a finished
        // mission leaves missionend true, and without this reset processGame would ignore every
        // end state in this run.
        GlobalInfo.MainGameInfo.missionend = false;
        leftmissiontime = GlobalInfo.MainGameInfo.missiontime;

        // The 25-second automatic start is measured from this moment.
        curtime = Time.time;        
    }
    
    /// <summary>
    /// Starts play. Guard, boss and vehicle placement must happen here, before the player is active
    /// and Update starts the alarm.
    /// </summary>
    public void playbuttonrelease()
    {
        //bgmusic
        GetComponent<AudioSource>().enabled = GlobalInfo.MainGameInfo.musicFlag;
        exhibitoncamera.SetActive(false);
        MissionBriefUI.SetActive(false);        
        player.SetActive(true);

        // The guards are detached from their parent so their world position can be set directly.
        // Their navigation and movement components are switched on, Hit_Head is pointed at the
        // guard's root object, and each guard is sent "ToIdle" at its start point.
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.elevenStage)
        {
            for (int i = 0; i < guardmans.Length; i++)
            {
                guardmans[i].transform.parent = null;
                guardmans[i].GetComponent<NavMeshAgent>().enabled = true;
                guardmans[i].GetComponent<SWS.MoveAnimator>().enabled = true;
                guardmans[i].GetComponent<SWS.navMove>().enabled = true;
                guardmans[i].GetComponentInChildren<Hit_Head>().RootObject = guardmans[i].gameObject;
                guardmans[i].transform.position = guardsmansfirstpos[i].position;
                guardmans[i].transform.rotation = guardsmansfirstpos[i].rotation;
                guardmans[i].GetComponent<PlayMakerFSM>().SendEvent("ToIdle");
                
            }
            actioncar.GetComponent<AudioSource>().enabled = false;
        }
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.elevenStage)
        {
            boss.transform.position = guardsmansfirstpos[3].position;
            boss.transform.rotation = guardsmansfirstpos[3].rotation;
        }
        // Every object in disappear is hidden when play begins.
        for (int i = 0; i < disappear.Length; i++)
        {
            disappear[i].SetActive(false);
        }        
        // Unity's null check on actioncar lets scenes without a vehicle skip this block.
        if (actioncar)
        {
            actioncar.SetActive(true);
            if (actioncar.GetComponent<TruckBehaviour>())
            {
                actioncar.GetComponent<TruckBehaviour>().enabled = false;
            }
            actioncar.transform.position = guardsmansfirstpos[4].position;
            actioncar.transform.rotation = guardsmansfirstpos[4].rotation;            
        }
        levelui.SetActive(true);
        pausebutton.SetActive(true);
        // Setting playStarted stops Update from calling this method again after 25 seconds.
        playStarted = true;
        // On the twelfth stage the boss's FSM starts acting at once instead of waiting for the
        // alarm.
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.tweleveStage)
        {
            boss.transform.parent.GetComponent<PlayMakerFSM>().SendEvent("SetActionStart");
        }
    }
    /// <summary>
    /// Waits 1.5 s, then ends the mission as out of ammo if no bullets remain but enemies do. A
    /// kill that DeadResult reports during the wait brings LeftEnemy to zero and cancels this
    /// failure.
    /// </summary>
    IEnumerator LeftBulletProcessGame()
    {
        yield return new WaitForSeconds(1.5f);
        if (GlobalInfo.MainGameInfo.LeftBullet == 0 && GlobalInfo.MainGameInfo.LeftEnemy != 0)
        {
            processGame((int)GlobalInfo.MissionEndState.runoutammo);
            notupdate = true;
        }
    }
    /// <summary>
    /// Called with each enemy death. It lowers LeftEnemy once for the first guard whose recorded
    /// name matches, and again if the name equals the boss's root object name. Example: LeftEnemy 3
    /// and a guard's name → 2, and the label shows "2".
    /// </summary>
    public void DeadResult(GlobalInfo.DeadEnemyResult res)
    {
        // Once the count is zero no more reports are taken, which keeps it from going negative
        // after success.
        if (GlobalInfo.MainGameInfo.LeftEnemy == 0) return;

        string name = res.name;
        bool shootstate = res.shootstate;

        for (int i = 0; i < guardmans.Length; i++)
        {
            if (name == guardnames[i])
            {
                guardmansDeadState[i] = shootstate;
                guardmansAliveState[i] = false;
                GlobalInfo.MainGameInfo.LeftEnemy--;
                break;
            }
        }
        if (name == boss.transform.root.name)
        {
            GlobalInfo.MainGameInfo.LeftEnemy--;
        }
        UILeftEnemy.text = GlobalInfo.MainGameInfo.LeftEnemy.ToString();
    }

    /// <summary>
    /// The actionStarted guard makes this run only once, whether it comes from the full alarm bar
    /// or another caller.
    /// </summary>
    public void AIactionStart()
    {
        if (actionStarted) return;

        // The alarm object is shown on every level except twelve and thirteen.
        if (GlobalInfo.MainGameInfo.currentLevel != GlobalInfo.GameLevel.tweleveStage
            && GlobalInfo.MainGameInfo.currentLevel != GlobalInfo.GameLevel.thirtheenStage)
        {
            AlarmObject.SetActive(true);
        }

        actionStarted = true;
        // On elevenStage each guard's "AIFSM" FSM and the boss parent's FSM receive
        // "SetActionStart"; other levels change no AI state here.
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.elevenStage)
        {
            for (int i = 0; i < guardmans.Length; i++)
            {
                PlayMakerFSM aifsm = guardmans[i].gameObject.GetPlayMakerFsmByName("AIFSM");
                aifsm.SendEvent("SetActionStart");
            }
        }
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.elevenStage)
        {
            boss.transform.parent.GetComponent<PlayMakerFSM>().SendEvent("SetActionStart");
        }        
        // The alarm bar's parent is hidden once action begins, so the bar is no longer seen.
        alarm.transform.parent.gameObject.SetActive(false);        
    }
    // Update is called once per frame
    public void Update()
    {
        if (notupdate)
        {
            return;
        }
        // If the play button has not been pressed within 25 seconds of Start, the mission starts
        // on its own. Setting playStarted in playbuttonrelease stops this from running again.
        if (!playStarted && Time.time - curtime > 25.0f)
        {
            playbuttonrelease();
        }
        // The alarm and the clock only advance while the player object is active, which
        // playbuttonrelease guarantees.
        if (player.activeSelf)
        {
            if (!actionStarted)
            {
                // The bar gains 0.1 per second, so from empty it takes about 10 seconds of play
                // before AIactionStart is called.
                alarm.fillAmount += Time.deltaTime * 0.1f;
                if (alarm.fillAmount == 1.0f) AIactionStart();
            }
            else
            {
                // The label shows the truncated value before this frame's decrement; for example,
                // 49.7 s left shows "49".
                int leftmissiontimeInt = (int)leftmissiontime;
                Utime.text = leftmissiontimeInt.ToString();
                leftmissiontime -= Time.deltaTime;
                if (leftmissiontime <= 0)
                {
                    processGame((int)GlobalInfo.MissionEndState.time_over);
                    notupdate = true;
                }
            }

        }

        // This check runs every frame even before play starts; notupdate keeps it from calling
        // processGame again.
        if (GlobalInfo.MainGameInfo.LeftEnemy == 0)//success
        {
            processGame((int)GlobalInfo.MissionEndState.success_cleared);
            notupdate = true;
        }
    }

    /// <summary>
    /// Picks the next command for an enemy that has finished its current one and sends it through
    /// SendMessage "doCommand"; DontRequireReceiver means nothing is raised if no component handles
    /// it.
    /// </summary>
    public void FinishCommand(GameObject terror)
    {
        int commandNo = terror.GetComponent<TerrorBehaviour>().getCurcommandNO();
        int pathNo = terror.GetComponent<TerrorBehaviour>().getCurpathNO();
        int rand = 0;        
        int rand2 = Random.Range(0, 2);
        
        GlobalInfo.AICommand tempcommand = new GlobalInfo.AICommand();
        switch (commandNo)
        {
            // After MOVE_TO_PATH, a coin flip sends the enemy to patrol path 0 or 1 until it finds
            // an enemy.
            case (int)GlobalInfo.CommandType.MOVE_TO_PATH:
                rand = Random.Range(0, 2);
                if (rand == 0)
                {
                    tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    tempcommand.commandNo = (int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
                    tempcommand.pathNo = 0;
                }
                else
                {
                    tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    tempcommand.commandNo = (int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
                    tempcommand.pathNo = 1;
                }
                terror.SendMessage("doCommand",tempcommand,SendMessageOptions.DontRequireReceiver);
                break;
            default:
                tempcommand.commandNo++;
                break;
        }
        // For every other command, the next patrol path depends on the current pathNo and the coin
        // flip rand2: 0→2 or 0, 1→2 or 0, 2→3 or 0, 3→2 or 1. For example, pathNo 2 with rand2 0
        // gives path 3. A pathNo outside 0–3 sends nothing.
        if (commandNo != (int)GlobalInfo.CommandType.MOVE_TO_PATH)
        {
            rand = Random.Range(0, 4);
            while (pathNo == rand)
            {
                rand = Random.Range(0, 4);
            }
            switch (pathNo)
            {
                case 0:
                    if (rand2 == 0)
                    {
                        tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                        tempcommand.pathNo = 2;
                    }
                    else
                    {
                        tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                        tempcommand.pathNo = 0;
                    }

                    terror.SendMessage("doCommand", tempcommand, SendMessageOptions.DontRequireReceiver);

                    break;
                case 1:
                    if (rand2 == 0)
                    {
                        tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                        tempcommand.pathNo = 2;
                    }
                    else
                    {
                        tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                        tempcommand.pathNo = 0;
                    }

                    terror.SendMessage("doCommand", tempcommand, SendMessageOptions.DontRequireReceiver);
                    break;
                case 2:
                    if (rand2 == 0)
                    {
                        tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                        tempcommand.pathNo = 3;
                    }
                    else
                    {
                        tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                        tempcommand.pathNo = 0;
                    }
                    terror.SendMessage("doCommand", tempcommand, SendMessageOptions.DontRequireReceiver);
                    break;
                case 3:
                    if (rand2 == 0)
                    {
                        tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                        tempcommand.pathNo = 2;
                    }
                    else
                    {
                        tempcommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                        tempcommand.pathNo = 1;
                    }
                    terror.SendMessage("doCommand", tempcommand, SendMessageOptions.DontRequireReceiver);
                    break;
            }
        }
    }    

    public void processGame(int msendstate)
    {
        // Only the first end state counts. Each later call returns here because missionend is set
        // at the end.
        if (GlobalInfo.MainGameInfo.missionend)
        {
            return;
        }
        // Player input, movement and the current gun are shut off, and the boss behaviour and the
        // alarm object are disabled, before the outcome is shown.
        GlobalInfo.MissionEndState endState = (GlobalInfo.MissionEndState)msendstate;
        player.GetComponent<FPSInputController>().enabled = false;
        player.GetComponent<TouchController>().enabled = false;
        player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
        player.GetComponent<FPSController>().enabled = false;
        if (boss.GetComponent<BossBehaviour>())
        {
            boss.GetComponent<BossBehaviour>().enabled = false;
        }
        AlarmObject.SetActive(false);
        string appendixstring = string.Empty;

        if (player)
        {
            player.GetComponent<FPSInputController>().enabled = false;
            player.GetComponent<TouchController>().enabled = false;
            player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
        }
        // Only the player-dead, out-of-ammo, escaped and time-over cases open the fail panel here.
        // success_cleared opens the clear panel 1.5 s later through doActiveClear, and the
        // remaining cases only set the text.
        switch (endState)
        {
            case GlobalInfo.MissionEndState.fail_NotAllEnemyHeadshot:
                appendixstring = "Head Shots Missed";
                break;
            case GlobalInfo.MissionEndState.fail_playerdead:
                if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.elevenStage)
                {
                    appendixstring = "Suffered by sniper";
                }
                else
                {
                    appendixstring = "failed";
                }
                // Player death hides the boss's parent object along with the fail panel.
                boss.transform.parent.gameObject.SetActive(false);
                topButtons.SetActive(false);
                levelFail.SetActive(true);
                AdmobAd.Instance().LoadInterstitialAd(false);
                break;
            case GlobalInfo.MissionEndState.runoutammo:
                // Out of ammo hides the boss and, on every level except eleven, all the guards.
                if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.thirtheenStage)
                {
                    appendixstring = "HeadShot Missed";
                }
                else
                {
                    appendixstring = "Out of Ammo";
                }
                boss.transform.parent.gameObject.SetActive(false);
                if (GlobalInfo.MainGameInfo.currentLevel != GlobalInfo.GameLevel.elevenStage)
                {
                    for (int i = 0; i < guardmans.Length; i++)
                    {
                        guardmans[i].transform.gameObject.SetActive(false);
                    }
                }
                topButtons.SetActive(false);
                levelFail.SetActive(true);
                AdmobAd.Instance().LoadInterstitialAd(false); 
                break;
            case GlobalInfo.MissionEndState.fail_enemyEscaped:
                appendixstring = "Enemy Escaped!";
                appendixfail.text = appendixstring;
                topButtons.SetActive(false);
                levelFail.SetActive(true);
                AdmobAd.Instance().LoadInterstitialAd(false); 
                break;
            case GlobalInfo.MissionEndState.fail_killhostage:
                appendixstring = "Civilain have died";
                break;
            case GlobalInfo.MissionEndState.fail_hostagekillbyenemy:
                appendixstring = "Civilain have died";
                break;
            case GlobalInfo.MissionEndState.success_allEnemyheadshot:                
                appendixstring = "Good job";
                // MaxLevel only grows. For example, stored 12 and a current level value of 9 keeps
                // 12, while stored 5 becomes 10.
                PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1));
                GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1);
                break;
            case GlobalInfo.MissionEndState.success_cleared:
                appendixstring = "Good job";
                // Invoke runs on scaled time, so pausing during the 1.5 s delays the clear panel.
                base.Invoke("doActiveClear", 1.5f);
                PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1));
                GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1);
                break;
            case GlobalInfo.MissionEndState.time_over:
                appendixstring = "Time Over";               
                boss.transform.parent.gameObject.SetActive(false);
                for (int i = 0; i < guardmans.Length; i++)
                {
                    guardmans[i].gameObject.SetActive(false);
                }
                appendixfail.text = appendixstring;
                topButtons.SetActive(false);
                levelFail.SetActive(true);
                AdmobAd.Instance().LoadInterstitialAd(false); 
                break;
        }
        // Both labels get the text, so whichever panel is shown carries it.
        appendixsuccess.text = appendixstring;
        appendixfail.text = appendixstring;
        pausebutton.SetActive(false);
        // Set last, so any later call returns at the guard above.
        GlobalInfo.MainGameInfo.missionend = true;
    }    
    public void homebuttonreleased()
    {
        // timeScale is reset because the pause handler sets it to 0 and the value persists across
        // scene loads.
        Time.timeScale = 1.0f;
        Application.LoadLevel((int)GlobalInfo.PublicGameLevel.mainlevel);
        AudioListener.pause = false;

    }
    public void replybuttonreleased()
    {
        Time.timeScale = 1.0f;
        // Reloads the battle scene with the same currentLevel, so Start rebuilds the same mission.
        Application.LoadLevel((int)GlobalInfo.PublicGameLevel.battlelevel); 
        AudioListener.pause = false;
    }
    /// <summary>
    /// Freezing time with timeScale 0 makes Time.deltaTime 0, so the alarm bar and the mission
    /// clock in Update stop, and Time.time stops advancing for the automatic start.
    /// </summary>
    public void pausebuttonreleased()
    {
        actioncamera.SetActive(false);
        pausepanel.SetActive(true);
        topButtons.SetActive(false);                
        AudioListener.pause = true;
        pausebutton.SetActive(false);
        player.GetComponent<TouchController>().enabled = false;
        player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
        if (boss.GetComponent<BossBehaviour>())
        {
            boss.GetComponent<BossBehaviour>().enabled = false;
        }
        Time.timeScale = 0.0f;
        AdmobAd.Instance().LoadInterstitialAd(false);
    }
    /// <summary>
    /// Reverses pausebuttonreleased: camera, input, gun, boss behaviour, audio and time scale are
    /// restored.
    /// </summary>
    public void resumebuttonreleased()
    {
        actioncamera.SetActive(true);
        pausepanel.SetActive(false);
        AudioListener.pause = false;
        player.GetComponent<TouchController>().enabled = true;
        pausebutton.SetActive(true);
        player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(true);
        Time.timeScale = 1.0f;
        if (boss.GetComponent<BossBehaviour>())
        {
            boss.GetComponent<BossBehaviour>().enabled = true;
        }
        topButtons.SetActive(true);
    }
    public void nextbuttonreleased()
    {
        Time.timeScale = 1.0f;
        // The level is advanced before the reload, so Start in the new scene reads the next
        // level's settings.
        GlobalInfo.MainGameInfo.currentLevel++;
        Application.LoadLevel((int)GlobalInfo.PublicGameLevel.battlelevel);
        AudioListener.pause = false;
    }
    /// <summary>
    /// Called through Invoke from processGame for success_cleared; it shows the clear panel and
    /// hides the boss's parent object.
    /// </summary>
    public void doActiveClear()
    {
        topButtons.SetActive(false);
        levelClear.SetActive(true);
        boss.transform.parent.gameObject.SetActive(false);
        AdmobAd.Instance().LoadInterstitialAd(false); 
    }
}
