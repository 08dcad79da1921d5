/*
 * Runs one sniper mission in the scene: it sets up the guards, counts down an alarm, then a
 * mission timer, and turns enemy deaths and timeouts into one end state. Start sizes the per-guard
 * arrays and seeds the shared GlobalInfo.MainGameInfo counters for the current stage.
 * playbuttonrelease switches from the briefing to play and arms the guards' AIFSM machines. Update
 * fills the alarm until AIactionStart fires, then runs the timer. DeadResult lowers LeftEnemy, and
 * Update or the boss check then calls processGame, whose missionend flag lets only the first end
 * state take effect.
 */
using Holoville.HOTween;
using SWS;
using System;
using System.Collections;
using UnityEngine;

public class Mission5Manage : MonoBehaviour
{
    public GameObject boss;
    public GameObject[] guardmans;
    public GameObject[] bloodeffect;
    public Transform[] guardsmansfirstpos;
    /// <summary>
    /// Parent object names of the guards, in the same order as guardmans; DeadResult matches
    /// reported deaths against these, not against the guard objects' own names.
    /// </summary>
    private string[] guardnames;
    /// <summary>
    /// Per guard, the shootstate reported when it died; guards never reported keep the false set in
    /// Start, so they also block the all-headshot result.
    /// </summary>
    private bool[] guardmansDeadState;
    private bool[] guardmansAliveState;
    public UISprite alarm;
    public UILabel Utime;
    /// <summary>
    /// Seconds of mission time still left, copied from missiontime in Start and only lowered once
    /// actionStarted is true.
    /// </summary>
    private float leftmissiontime;
    public bool actionStarted;
    public UnityEngine.Object bossguiscript;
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
    /// Set once an end state is reached; it stops Update from running the alarm, the timer or the
    /// win check again.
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
    public PathManager[] solpaths;
    public GameObject alarmObject;

    private void Start()
    {
        // All three per-guard arrays share this length, so index i refers to the same guard in
        // each.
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
        // Default targets are 1 kill and 2 bullets; the sixth and seventh stages override them
        // with 3/3 and 4/4.
        GlobalInfo.MainGameInfo.LeftEnemy = 1;
        GlobalInfo.MainGameInfo.LeftBullet = 2;
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.SixthStage)
        {
            GlobalInfo.MainGameInfo.LeftEnemy = 3;
            GlobalInfo.MainGameInfo.LeftBullet = 3;
        }
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.SeventhStage)
        {
            GlobalInfo.MainGameInfo.LeftEnemy = 4;
            GlobalInfo.MainGameInfo.LeftBullet = 4;
        }
        GlobalInfo.MainGameInfo.missiontime = 50f;
        GlobalInfo.MainGameInfo.missionend = false;
        // Copied after missiontime is set to 50, so every stage gets a 50 second countdown once
        // the action starts.
        this.leftmissiontime = GlobalInfo.MainGameInfo.missiontime;
        this.curtime = Time.time;
    }

    public void EnableAIFSMS()
    {
        for (int i = 0; i < this.guardmans.Length; i++)
        {
            // Each guard's FSM sits on the parent of the object held in guardmans, the same parent
            // whose name is stored in guardnames.
            PlayMakerFSM playMakerFSM = GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(this.guardmans[i].transform.parent.gameObject, "AIFSM");
            playMakerFSM.enabled = true;
        }
    }

    public void AIactionStart()
    {
        // actionStarted makes this run once, whether it is reached from the alarm in Update or
        // straight from playbuttonrelease.
        if (this.actionStarted)
        {
            return;
        }
        this.actionStarted = true;
       
        this.alarmObject.SetActive(true);
        for (int i = 0; i < this.guardmans.Length; i++)
        {
            PlayMakerFSM playMakerFSM = GlobalInfo.GameObjectExtension.GetPlayMakerFsmByName(this.guardmans[i].transform.parent.gameObject, "AIFSM");
            playMakerFSM.SendEvent("SetActionStart");
        }
        // The alarm sprite's parent is hidden because Update stops filling the alarm once
        // actionStarted is true.
        this.alarm.transform.parent.gameObject.SetActive(false);
    }

    public void playbuttonrelease()
    {
        this.GetComponent<AudioSource>().enabled = GlobalInfo.MainGameInfo.musicFlag;
        this.exhibitoncamera.SetActive(false);
        this.MissionBriefUI.SetActive(false);
        this.player.SetActive(true);
        this.boss.transform.parent.gameObject.SetActive(false);
        this.EnableAIFSMS();
        this.levelui.SetActive(true);
        this.pausebutton.SetActive(true);
        // On the fifth stage the guards are put into action at once, so the alarm fill phase in
        // Update is skipped.
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.FifthStage)
        {
            this.AIactionStart();
        }
        this.playStarted = true;
    }

    public void DeadResult(GlobalInfo.DeadEnemyResult res)
    {
        // After the kill target is met, later death reports change nothing, so LeftEnemy never
        // drops below zero through this method.
        if (GlobalInfo.MainGameInfo.LeftEnemy == 0)
        {
            return;
        }
        string name = res.name;
        // On the sixth stage, killing the first listed guard shows every object in arrows.
        if (GlobalInfo.MainGameInfo.currentLevel == GlobalInfo.GameLevel.SixthStage &&
            res.name == this.guardnames[0])
        {
            for (int i = 0; i < this.arrows.Length; i++)
            {
                this.arrows[i].SetActive(true);
            }
        }
        bool shootstate = res.shootstate;
        // Only the first guard whose name matches is updated, so a repeated report for the same
        // name still lowers LeftEnemy again.
        for (int i = 0; i < this.guardmans.Length; i++)
        {
            if (name == this.guardnames[i])
            {
                this.guardmansDeadState[i] = shootstate;
                this.guardmansAliveState[i] = false;
                GlobalInfo.MainGameInfo.LeftEnemy--;
                break;
            }
        }
        // The boss is matched by root name, not parent name, and ends the mission as an escape
        // regardless of how many guards remain.
        if (name == this.boss.transform.root.name)
        {
            this.processGame((int)GlobalInfo.MissionEndState.fail_enemyEscaped);
        }
        // The label is refreshed on every call, even when the name matched no guard.
        this.UILeftEnemy.text = GlobalInfo.MainGameInfo.LeftEnemy.ToString();
    }

    public void Update()
    {
        if (this.notupdate)
        {
            return;
        }
        // The alarm and the timer only advance while the player object is active, which
        // playbuttonrelease turns on.
        if (this.player.activeSelf)
        {
            if (!this.actionStarted)
            {
                // Adds a tenth of elapsed seconds per frame; from an empty sprite at fillAmount 0
                // it reaches 1 after 10 seconds and starts the action.
                this.alarm.fillAmount += Time.deltaTime * 0.1f;
                if (this.alarm.fillAmount >= 1f)
                {
                    Handheld.Vibrate();
                    this.AIactionStart();
                }
            }
            else
            {
                // The label shows the truncated value before this frame's decrement; with 49.7
                // seconds left it shows 49.
                this.Utime.text = ((int)this.leftmissiontime).ToString();
                this.leftmissiontime -= Time.deltaTime;
                // The LeftEnemy check below still runs in this same frame, but processGame ignores
                // it because missionend is already true.
                if (this.leftmissiontime <= 0f)
                {
                    this.processGame((int)GlobalInfo.MissionEndState.time_over);
                    this.notupdate = true;
                }
            }
        }
        // Once LeftEnemy hits 0 the mission ends and notupdate stops Update, alarm included.
        if (GlobalInfo.MainGameInfo.LeftEnemy == 0)
        {
            bool allHeadshot = true;
            for (int i = 0; i < this.guardmans.Length; i++)
            {
                // All-headshot win needs every guard's recorded shootstate true; a single guard
                // killed without it turns LeftEnemy reaching 0 into success_cleared instead.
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

    public void FinishCommand(GameObject terror)
    {
        int curcommandNO = terror.GetComponent<TerrorBehaviour>().getCurcommandNO();
        int curpathNO = terror.GetComponent<TerrorBehaviour>().getCurpathNO();
        int randomPath = 0;
        GlobalInfo.AICommand aICommand = new GlobalInfo.AICommand();

        // Random.Range with int bounds excludes the upper bound, so randomtrans is 0 or 1.
        int randomtrans = UnityEngine.Random.Range(0, 2);

        // After a move-to-path command the guard is sent to patrol path 0 or 1, chosen at random,
        // with a do-until-find-enemy command, and the method returns there.
        if (curcommandNO == (int)GlobalInfo.CommandType.MOVE_TO_PATH)
        {
            randomPath = UnityEngine.Random.Range(0, 2);
            if (randomPath == 0)
            {
                aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                aICommand.commandNo = (int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
                aICommand.pathNo = 0;

            }
            else
            {
                aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                aICommand.commandNo = (int)GlobalInfo.CommandType.DOUNTIL_FINDENEMY;
                aICommand.pathNo = 1;
            }
            terror.SendMessage("doCommand", aICommand, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // For any other command the fresh command's commandNo is raised by one before a patrol
            // path is chosen below.
            aICommand.commandNo++;
        }
        if (curcommandNO == (int)GlobalInfo.CommandType.MOVE_TO_PATH)
        {
            return;
        }
        do
        {
            randomPath = UnityEngine.Random.Range(0, 4);
        }
        while (curpathNO == randomPath);
        // Next path depends on the current path plus the coin flip randomtrans: paths 0 and 1 go to
        // 2 or 0, path 2 to 3 or 0, path 3 to 2 or 1. Any other path sends no command.
        switch (curpathNO)
        {
            case 0:
                if (randomtrans == 0)
                {
                    aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    aICommand.pathNo = 2;
                }
                else
                {
                    aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    aICommand.pathNo = 0;
                }
                terror.SendMessage("doCommand", aICommand, SendMessageOptions.DontRequireReceiver);
                break;
            case 1:
                if (randomtrans == 0)
                {
                    aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    aICommand.pathNo = 2;
                }
                else
                {
                    aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    aICommand.pathNo = 0;
                }
                terror.SendMessage("doCommand", aICommand, SendMessageOptions.DontRequireReceiver);
                break;
            case 2:
                if (randomtrans == 0)
                {
                    aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    aICommand.pathNo = 3;
                }
                else
                {
                    aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    aICommand.pathNo = 0;
                }
                terror.SendMessage("doCommand", aICommand, SendMessageOptions.DontRequireReceiver);
                break;
            case 3:
                if (randomtrans == 0)
                {
                    aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    aICommand.pathNo = 2;
                }
                else
                {
                    aICommand.pathType = (int)GlobalInfo.PathType.PATROL_PATH;
                    aICommand.pathNo = 1;
                }
                terror.SendMessage("doCommand", aICommand, SendMessageOptions.DontRequireReceiver);
                break;
        }
    }

    private IEnumerator LeftBulletProcessGame()
    {
        // WaitForSeconds uses scaled time, so the 1.5 second delay stops while the game is paused.
        yield return new WaitForSeconds(1.5f);
        // Ends the mission only when the bullets are gone and kills are still needed; a final shot
        // that meets the target therefore counts as a win.
        if (GlobalInfo.MainGameInfo.LeftBullet == 0 && GlobalInfo.MainGameInfo.LeftEnemy != 0)
        {
            this.processGame((int)GlobalInfo.MissionEndState.runoutammo);
            this.notupdate = true;
        }
    }

    /// <summary>
    /// msendstate is cast to MissionEndState.
    /// </summary>
    public void processGame(int msendstate)
    {
        // Only the first call takes effect; missionend is set at the end and is reset only by
        // Start.
        if (GlobalInfo.MainGameInfo.missionend)
        {
            return;
        }
        GlobalInfo.MissionEndState state = (GlobalInfo.MissionEndState)msendstate;
        // Player input, the gun, the boss behaviour and the alarm object are switched off for
        // every end state before the result is shown.
        this.player.GetComponent<FPSInputController>().enabled = false;
        this.player.GetComponent<TouchController>().enabled = false;
        this.player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
        this.boss.GetComponent<BossBehaviour>().enabled = false;
        this.player.GetComponent<FPSController>().enabled = false;
        alarmObject.SetActive(false);
        string output = string.Empty;
        if (this.player)
        {
            this.player.GetComponent<FPSInputController>().enabled = false;
            this.player.GetComponent<TouchController>().enabled = false;
            this.player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
        }
        // Each failure state shows the fail panel at once, and the two hostage states only set the
        // text, while the success states show the clear panel 1.5 seconds later through
        // doActiveClear.
        switch (state)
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
                // This text is set again after the switch, so its value here is replaced.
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
                output = "Civilain have died";
            
                break;

            case GlobalInfo.MissionEndState.fail_hostagekillbyenemy:
                output = "Civilain have died";
                break;

            case GlobalInfo.MissionEndState.success_allEnemyheadshot:
                output = "Excellent!\n Good job";
                Invoke("doActiveClear", 1.5f);
                // The unlocked level only grows: if MaxLevel is stored as 3 and currentLevel casts
                // to 4, 5 is written, and replaying an earlier level keeps 5.
                PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1));
                GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1);
                break;

            case GlobalInfo.MissionEndState.success_cleared:
                output = "Congratulations!\n Good job";
                Invoke("doActiveClear", 1.5f);

                PlayerPrefs.SetInt("MaxLevel", Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1));
                GlobalInfo.MainGameInfo.maxLevelIndex = Mathf.Max(PlayerPrefs.GetInt("MaxLevel"), (int)GlobalInfo.MainGameInfo.currentLevel + 1);
                break;

            case GlobalInfo.MissionEndState.time_over:
                output = "Time Over";
                this.boss.transform.parent.gameObject.SetActive(false);
                for (int i = 0; i < this.guardmans.Length; i++)
                {
                    this.guardmans[i].transform.parent.gameObject.SetActive(false);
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
                this.topButtons.SetActive(false);
                this.levelFail.SetActive(true);
                AdmobAd.Instance().LoadInterstitialAd(false);
                break;

            default:
                break;
          
        }
        // Both labels get the same text; the default case leaves them empty.
        this.appendixsuccess.text = output;
        this.appendixfail.text = output;
        this.pausebutton.SetActive(false);
        GlobalInfo.MainGameInfo.missionend = true;
    }

    public void pausebuttonreleased()
    {
        this.actioncamera.SetActive(false);
        this.pausepanel.SetActive(true);
        this.topButtons.SetActive(false);
        AudioListener.pause = true;
        this.pausebutton.SetActive(false);
        this.player.GetComponent<TouchController>().enabled = false;
        this.player.GetComponent<GunHanddle>().CurrentGun.gameObject.SetActive(false);
        // A time scale of 0 makes Time.deltaTime 0, which freezes the alarm fill and the mission
        // timer in Update and delays any pending Invoke.
        Time.timeScale = 0f;
        // Disabled here and enabled again in resumebuttonreleased, so pause and resume must stay
        // paired.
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
        this.boss.GetComponent<BossBehaviour>().enabled = true;
        this.topButtons.SetActive(true);
    }

    public void homebuttonreleased()
    {
        // Time.timeScale and AudioListener.pause are static and carry over into the loaded scene,
        // so they are reset here after a pause.
        Application.LoadLevel(1);
        AudioListener.pause = false;
        Time.timeScale = 1f;
    }

    public void replybuttonreleased()
    {
        // The scene to reload is found by adding 3 to the level value; the next button instead
        // raises currentLevel and loads scene 2.
        Application.LoadLevel((int)GlobalInfo.MainGameInfo.currentLevel + 3);
        AudioListener.pause = false;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Called by name through Invoke from processGame, so renaming it stops the clear panel from
    /// appearing.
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
        // The level is raised before loading, so scene 2 reads the next level from the shared game
        // info.
        GlobalInfo.MainGameInfo.currentLevel++;
        Application.LoadLevel(2);
        AudioListener.pause = false;
        Time.timeScale = 1f;
    }
}
