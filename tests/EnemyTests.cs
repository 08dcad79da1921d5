using System;
using GlobalInfo;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	static readonly string[] ClipNames = { "Walk", "Run", "Check", "Idle", "Shot_Rifle", "Death", "HoldingWeapon", "Walking" };

	static void AddClips(GameObject go)
	{
		Animation anim = go.AddComponent<Animation>();
		// Every clip lasts 0.2 s except Death, which lasts 1.5 s.
		foreach (string clip in ClipNames) anim.AddClip(new AnimationClip { length = clip == "Death" ? 1.5f : 0.2f }, clip);
	}

	static Transform[] Points(params Vector3[] points)
	{
		// Builds a path object named Path from the given points and hands back its waypoints.
		return Scene.Path("Path", points).waypoints;
	}

	// Steps frames until the condition holds, for at most that many seconds.
	static void StepUntil(Func<bool> done, float seconds)
	{
		// Time counts up by one frame per step, so the loop runs at most about seconds / FrameTime
		// steps. If the condition never holds it just returns, and the caller's next assert fails.
		for (float t = 0f; t < seconds && !done(); t += Engine.FrameTime) Engine.Step(Engine.FrameTime);
	}

	// A fighter at the origin facing +z in the first mission's scene, its target ahead and every
	// hide path ending near it.
	static TerrorBehaviour Fighter(out Mission1Manage m)
	{
		Scene.Reset();
		m = Scene.Mission<Mission1Manage>(2);
		GameObject go = Scene.Make("Fighter");
		AddClips(go);
		go.AddComponent<CharacterController>();
		Scene.Make<Collider>("Body", go);
		TerrorBehaviour t = go.AddComponent<TerrorBehaviour>();
		t.gameManager = m.gameObject;
		t.checktime = 1f;
		t.rotInterpolation = 10f;
		t.shotAudio = go.AddComponent<AudioSource>();
		t.shotPos = Scene.Make("ShotPos", go).transform;
		t.shotPos.position = new Vector3(0, 1, 1);
		t.bullet = Scene.Make<Rigidbody>("Bullet").gameObject;
		t.muzzleflash = Scene.Make("Flash", go);
		t.muzzleflash.SetActive(false);
		t.target = Scene.Make("Target").transform;
		t.target.position = new Vector3(6, 1, 20);
		// Hide path 1 runs straight ahead along +z to z = 10. Hide paths 2 and 3 share one array
		// holding a single point at (2, 0, 12).
		t.hideawaywaypoints1 = Points(new Vector3(0, 0, 5), new Vector3(0, 0, 10));
		t.hideawaywaypoints2 = t.hideawaywaypoints3 = Points(new Vector3(2, 0, 12));
		// The runaway and attack paths each hold one point straight ahead, at z = 8 and z = 3.
		t.runawaywaypoints2 = Points(new Vector3(0, 0, 8));
		t.attackawaywaypoints4 = Points(new Vector3(0, 0, 3));
		return t;
	}

	[Fact]
	public void HidePathEndsInACheckAndTheNextPatrolCommand()
	{
		TerrorBehaviour t = Fighter(out Mission1Manage m);
		Engine.Step(0.1f);
		t.doCommand(new AICommand { pathType = TPathType.Hide, commandNo = 1, pathNo = 0 });
		Assert.True(t.animation.IsPlaying("Run"));
		// At 1.4 s in all, the fighter is expected to be checking between z = 8.4 and 9, short of
		// the last waypoint at z = 10.
		Engine.Step(1.3f);
		Assert.True(t.animation.IsPlaying("Check"));
		Assert.InRange(t.transform.position.z, 8.4f, 9f);
		// The check must outlast the next 0.5 s and then give way to Run within 0.2 s more.
		Engine.Step(0.5f);
		Assert.True(t.animation.IsPlaying("Check"));
		Engine.Step(0.2f);
		Assert.True(t.animation.IsPlaying("Run"));
		// A second check followed by another run shows the fighter carrying on with the next
		// command; each is awaited for up to 3 s.
		StepUntil(() => t.animation.IsPlaying("Check"), 3f);
		StepUntil(() => t.animation.IsPlaying("Run"), 3f);
		Assert.True(t.animation.IsPlaying("Run"));
	}

	[Fact]
	public void RunawayPathEndFailsTheMission()
	{
		TerrorBehaviour t = Fighter(out Mission1Manage m);
		Engine.Step(0.1f);
		t.doCommand(new AICommand { pathType = TPathType.Runaway, pathNo = 1 });
		// The escape is expected between 0.5 and 1 s after the command. At 0.5 s the mission has
		// not ended; at 1 s the fail screen shows the escape message and the run has stopped.
		Engine.Step(0.5f);
		Assert.False(MainGameInfo.missionend);
		Engine.Step(0.5f);
		Assert.Equal("Enemy Escaped!", m.appendixfail.text);
		Assert.True(m.levelFail.activeSelf);
		Assert.False(t.animation.IsPlaying("Run"));
	}

	[Fact]
	public void AttackPathAimsFiresAndReportsBackAfterThreeSeconds()
	{
		TerrorBehaviour t = Fighter(out Mission1Manage m);
		Engine.Step(0.1f);
		t.doCommand(new AICommand { pathType = TPathType.Attack, commandNo = 1, pathNo = 3 });
		// Waits for the first bullet clone. It must start at the muzzle position, with the flash
		// shown, the shot sound on, and the fighter facing the target within 1 degree as seen from
		// the muzzle.
		StepUntil(() => GameObject.Find("Bullet(Clone)") != null, 3f);
		GameObject bullet = GameObject.Find("Bullet(Clone)");
		Assert.Equal(t.shotPos.position.ToString(), bullet.transform.position.ToString());
		Assert.True(t.muzzleflash.activeSelf && t.shotAudio.enabled);
		Assert.InRange(Vector3.Angle(t.target.position - t.shotPos.position, t.transform.forward), 0f, 1f);
		// 0.15 s later the flash is off, while the firing clip plays and the attack goes on.
		Engine.Step(0.15f);
		Assert.False(t.muzzleflash.activeSelf);
		Assert.True(t.animation.IsPlaying("Shot_Rifle"));
		Assert.Equal(TPathType.Attack, t.getcurPathtype());
		// A second attack command while one is under way is ignored (path 0 has no attack path).
		t.doCommand(new AICommand { pathType = TPathType.Attack, commandNo = 1, pathNo = 0 });
		Engine.Step(2.5f);
		// The template Bullet is one Rigidbody, so more than 3 means at least three bullet clones
		// have been fired.
		Assert.True(UnityEngine.Object.FindObjectsOfType<Rigidbody>().Length > 3);
		// Once the attack is over, the fighter reports back by switching to a hide run.
		Assert.Equal(TPathType.Hide, t.getcurPathtype());
		Assert.True(t.animation.IsPlaying("Run"));
	}

	[Fact]
	public void AnAttackOutOfRangeHoldsFireAndStillReportsBack()
	{
		TerrorBehaviour t = Fighter(out Mission1Manage m);
		// The target at (6, 1, 20) is about 20 units from the muzzle at (0, 1, 1), the square root
		// of 36 + 361, which is twice this range.
		t.shotRange = 10f;
		Engine.Step(0.1f);
		t.doCommand(new AICommand { pathType = TPathType.Attack, commandNo = 1, pathNo = 3 });
		Engine.Step(2f);
		// At 2 s the fighter waits in Idle with the shot sound off. By 3.6 s no bullet exists, yet
		// it has still switched to Hide.
		Assert.True(t.animation.IsPlaying("Idle"));
		Assert.False(t.shotAudio.enabled);
		Engine.Step(1.6f);
		Assert.Null(GameObject.Find("Bullet(Clone)"));
		Assert.Equal(TPathType.Hide, t.getcurPathtype());
	}

	[Fact]
	public void AShotAtPeopleFailsTheMission()
	{
		TerrorBehaviour t = Fighter(out Mission1Manage m);
		// Tagging the target People makes a hit count as a civilian death. By 4.5 s the fail text
		// shows, and the fighter stays on its attack without reporting back.
		t.target.tag = "People";
		Engine.Step(0.1f);
		t.doCommand(new AICommand { pathType = TPathType.Attack, commandNo = 1, pathNo = 3 });
		Engine.Step(4.5f);
		Assert.Equal("Civilain have died", m.appendixfail.text);
		Assert.Equal(TPathType.Attack, t.getcurPathtype());
	}

	[Fact]
	public void AutoAttackShootsAtOnce()
	{
		TerrorBehaviour t = Fighter(out Mission1Manage m);
		// With the auto-attack flag set before the first step, a bullet is expected within 1 s,
		// and the fighter never leaves the origin.
		t.autoattackplayerflag = true;
		Engine.Step(1f);
		Assert.NotNull(GameObject.Find("Bullet(Clone)"));
		Assert.Equal(Vector3.zero.ToString(), t.transform.position.ToString());
	}

	[Fact]
	public void DeadActionStopsTheFighterOnceAndForAll()
	{
		TerrorBehaviour t = Fighter(out Mission1Manage m);
		Engine.Step(0.1f);
		t.doCommand(new AICommand { pathType = TPathType.Hide, commandNo = 1, pathNo = 0 });
		Engine.Step(0.5f);
		// Dying mid-run must play Death and disable both the character controller and the Body
		// collider found among the children.
		t.DeadAction(true);
		Vector3 at = t.transform.position;
		Assert.True(t.animation.IsPlaying("Death"));
		Assert.False(t.GetComponent<CharacterController>().enabled || t.GetComponentInChildren<Collider>().enabled);
		Engine.Step(0.5f);
		// A second DeadAction call 0.5 s later must restart nothing. By 1.1 s after the first
		// call, the script and the animation are both off.
		t.DeadAction(true);
		Engine.Step(0.6f);
		Assert.False(t.enabled || t.animation.enabled);
		// A later runaway command is then ignored: the path type, the position and the death clip
		// all stay as they were.
		t.doCommand(new AICommand { pathType = TPathType.Runaway, pathNo = 1 });
		Engine.Step(2f);
		Assert.Equal(TPathType.Hide, t.getcurPathtype());
		Assert.Equal(at.ToString(), t.transform.position.ToString());
		Assert.True(t.animation.IsPlaying("Death"));
	}

	[Fact]
	public void AttackEnemyRunsUpToItsTargetThenAttacks()
	{
		TerrorBehaviour t = Fighter(out Mission1Manage m);
		// The fighter starts 2 units short of the Stop object at the origin.
		t.transform.position = new Vector3(0, 0, 2);
		AttackEnemyBehaviour a = t.gameObject.AddComponent<AttackEnemyBehaviour>();
		a.target = Scene.Make("Stop").transform;
		Engine.Step(0.2f);
		// It covers one unit in 0.2 s, with Run playing and auto-attack not yet set.
		Assert.Equal(1f, t.transform.position.z, 3);
		Assert.True(t.animation.IsPlaying("Run"));
		Assert.False(t.autoattackplayerflag);
		Engine.Step(1f);
		// A second later it has stopped between 0.05 and 0.25 units short of the target, has
		// stopped running and has switched to auto-attack.
		Assert.InRange(t.transform.position.z, 0.05f, 0.25f);
		Assert.False(t.animation.IsPlaying("Run"));
		Assert.True(t.autoattackplayerflag);
	}

	/// <summary>
	/// Each call makes its own camera and templates, so a second call in one scene adds a second
	/// Missile Rigidbody and a second MainCamera object.
	/// </summary>
	static SoldierBehaviour Soldier(GameObject go, AIType type)
	{
		AddClips(go);
		SoldierBehaviour s = go.AddComponent<SoldierBehaviour>();
		s.currentType = type;
		s.shotPeriod = 1f;
		s.shotPos = Scene.Make("ShotPos", go);
		s.groundToAirMissile = Scene.Make<Rigidbody>("Missile").gameObject;
		s.blood_prefab = Scene.Make("Blood");
		s.frontDie = Scene.Make("FrontDie");
		s.backDie = Scene.Make("BackDie");
		GameObject camera = Scene.Make("Camera");
		camera.tag = "MainCamera";
		s.maincamera = camera.AddComponent<Camera>();
		return s;
	}

	static int Missiles()
	{
		// Subtracts the one Missile template. This holds only while Soldier has been called once
		// in the scene.
		return UnityEngine.Object.FindObjectsOfType<Rigidbody>().Length - 1;
	}

	[Theory]
	[InlineData(0f, 1)]
	[InlineData(180f, 0)]
	public void AggresiveSoldierWalksToAWaypointAndFiresWhenInView(float cameraYaw, int missiles)
	{
		Scene.Reset();
		SoldierBehaviour s = Soldier(Scene.Make("Soldier"), AIType.Aggresive);
		s.wayPoints = Points(new Vector3(0, 0, 100), new Vector3(60, 0, 100));
		s.target = s.maincamera.transform;
		s.target.position = new Vector3(0, 0, -50);
		s.target.eulerAngles = new Vector3(0, cameraYaw, 0);
		Engine.Step(1f);
		// After 1 s the soldier is at z ≈ 30 (checked to whole units) on its way to z = 100, and
		// it has not fired yet.
		Assert.Equal(30f, s.transform.position.z, 0);
		Assert.Equal(0, Missiles());
		Engine.Step(1.5f);
		Assert.Equal(missiles, Missiles());
		Assert.True(s.animation.IsPlaying("HoldingWeapon"));
		// At 2.5 s it holds its weapon. It must stay put for the next 0.5 s, then walk on more
		// than 10 units within the following second.
		Vector3 at = s.transform.position;
		Engine.Step(0.5f);
		Assert.Equal(at.ToString(), s.transform.position.ToString());
		Engine.Step(1f);
		Assert.True(s.animation.IsPlaying("Walking"));
		Assert.True(Vector3.Distance(at, s.transform.position) > 10f);
	}

	[Fact]
	public void AggresiveSoldierWithOneWaypointFiresThereAndGoesOn()
	{
		Scene.Reset();
		SoldierBehaviour s = Soldier(Scene.Make("Soldier"), AIType.Aggresive);
		s.wayPoints = Points(new Vector3(0, 0, 40));
		s.target = s.maincamera.transform;
		s.target.position = new Vector3(0, 0, -50);
		// Step must finish within 5 s of real time, so a single-waypoint path must not trap the
		// soldier in an endless loop. The soldier fires once there.
		Assert.True(System.Threading.Tasks.Task.Run(() => Engine.Step(2.5f)).Wait(5000));
		Assert.Equal(1, Missiles());
	}

	[Fact]
	public void IdleSoldierTurnsAndFiresEveryPeriodWhileInRange()
	{
		Scene.Reset();
		SoldierBehaviour s = Soldier(Scene.Make("Soldier"), AIType.Idle);
		s.target = s.maincamera.transform;
		s.target.position = new Vector3(20, 0, 0);
		s.target.eulerAngles = new Vector3(0, 90, 0);
		// With a period of 1 s, 2.1 s of stepping yields two missiles, and the soldier turns to
		// face the target along +x within 1 degree.
		Engine.Step(2.1f);
		Assert.Equal(2, Missiles());
		Assert.True(s.animation.IsPlaying("HoldingWeapon"));
		Assert.InRange(Vector3.Angle(Vector3.right, s.transform.forward), 0f, 1f);
		// At x = 80 the target is out of range, so no missile is added in the next 2 s.
		s.target.position = new Vector3(80, 0, 0);
		Engine.Step(2f);
		Assert.Equal(2, Missiles());
	}

	[Fact]
	public void LethalDamageLeavesBloodAndOneBodyAndIsCounted()
	{
		Scene.Reset();
		Mission3Manage m = Scene.Mission<Mission3Manage>(2);
		Engine.Step(0.1f);
		// Guard 0's parent object becomes the soldier, so its death is counted by the third
		// mission's manager.
		SoldierBehaviour s = Soldier(m.guardmans[0].transform.parent.gameObject, AIType.Idle);
		s.transform.position = new Vector3(5, 0, 5);
		// A 15-point hit leaves no blood. The two 30-point hits that follow, 75 points in all,
		// kill the soldier.
		s.Damage(15f, true);
		Assert.Null(GameObject.Find("Blood(Clone)"));
		s.Damage(30f, false);
		s.Damage(30f, false);
		// Single counts Transforms, one per object, so exactly one front body exists. It lies at
		// the soldier's position, with the blood 4 units above it.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "FrontDie(Clone)");
		Assert.Equal(new Vector3(5, 4, 5).ToString(), GameObject.Find("Blood(Clone)").transform.position.ToString());
		Assert.Equal(new Vector3(5, 0, 5).ToString(), GameObject.Find("FrontDie(Clone)").transform.position.ToString());
		Assert.Null(GameObject.Find("BackDie(Clone)"));
		// The enemy count drops to 1 and the label shows it, while the manager's private dead flag
		// for guard 0 stays false.
		Assert.Equal(1, MainGameInfo.LeftEnemy);
		Assert.Equal("1", m.UILeftEnemy.text);
		Assert.False(Scene.Get<bool[]>(m, "guardmansDeadState")[0]);
		// By the next step the dead guard's object is gone.
		Engine.Step(0.1f);
		Assert.Null(GameObject.Find("Guard0"));
		Engine.Step(1f);
		// A single 40-point hit with the other flag set kills guard 1 and leaves a back body. It
		// also sets guard 1's dead flag and brings the count to 0.
		Soldier(m.guardmans[1].transform.parent.gameObject, AIType.Idle).Damage(40f, true);
		Assert.NotNull(GameObject.Find("BackDie(Clone)"));
		Assert.True(Scene.Get<bool[]>(m, "guardmansDeadState")[1]);
		Assert.Equal(0, MainGameInfo.LeftEnemy);
	}
}
