using UnityEngine;

// Game state shared by every scene, and the names the scripts use for levels, outcomes and
// enemy commands.
namespace GlobalInfo
{
	public static class MainGameInfo
	{
		public static int LeftEnemy;
		public static int LeftBullet;
		public static float missiontime;
		public static bool missionend;
		// Music is on unless the player turns it off.
		public static bool musicFlag=true;
		public static bool heliDestroyed;
		public static bool shootEnable;
		public static bool FullCompleted;
		public static GameLevel currentLevel;
		public static int maxLevelIndex;
	}

	// Level 0 is the first mission; only the stages the scripts name are listed.
	public enum GameLevel
	{
		FifthStage=4, SixthStage, SeventhStage, EightStage, NinethStage, tenthStage, elevenStage,
		tweleveStage, thirtheenStage, fourteenStage, fifteenStage, sixteenStage, seventeenStage,
		missionLast=seventeenStage
	}

	public enum MissionEndState
	{
		fail_enemyEscaped=1, fail_playerdead, fail_NotAllEnemyHeadshot, fail_killhostage,
		fail_hostagekillbyenemy, success_allEnemyheadshot, success_cleared, time_over, runoutammo
	}

	public enum PublicGameLevel { mainlevel=1, battlelevel=2 }

	public struct AICommand
	{
		public int pathType;
		public int commandNo;
		public int pathNo;
	}

	public class DeadEnemyResult
	{
		public string name;
		public bool shootstate;

		public DeadEnemyResult(string name, bool shootstate)
		{
			this.name=name;
			this.shootstate=shootstate;
		}
	}

	public static class GameObjectExtension
	{
		public static PlayMakerFSM GetPlayMakerFsmByName(this GameObject go, string fsmName)
		{
			foreach(PlayMakerFSM fsm in go.GetComponents<PlayMakerFSM>())
			{
				if(fsm.FsmName==fsmName) return fsm;
			}
			return null;
		}

		public static void SendFSMEvent(this GameObject go, string fsmName, string eventName)
		{
			go.GetPlayMakerFsmByName(fsmName).SendEvent(eventName);
		}
	}

	// Path types of a fighter's command: the ends of Hide, Runaway and Attack paths differ.
	public static class TPathType
	{
		public const int Runaway=0;
		public const int Hide=1;
		public const int Attack=2;
		public const int LookingAround=3;
		public const int EndMission=4;
		public const int goBack=5;
	}

	public enum AIType { Aggresive, Idle }

	public enum BossState { Standing, Crouch, Running }

	public enum CommandType { MOVE_TO_PATH=0, DOUNTIL_FINDENEMY=1 }

	// Every patrol command walks a hide path, whose end checks and asks for the next command.
	public enum PathType { PATROL_PATH=1 }

	public enum PathNum { STARTING_PATH=0, PLAYER_TATH=0, CORRIDOR_PATH=1, CORRIDOR_PATH2=2, STARTING_PATH2=3 }
}
