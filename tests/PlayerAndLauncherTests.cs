/*
 * Tests the player's damage handling in FPSStatus and the anti-helicopter launcher with its two
 * bullet types. Player builds mission 1 on play, with a main camera under the player and the blood
 * canvas, health slider and pain and death clips filled in. Prefab keeps a template under an
 * inactive parent. Launcher sets up the shot point, the two animations and a bullet prefab aimed
 * at a given helicopter spot. Bullets counts live AntiHeliBullet1 objects, and Engine.Log records
 * each PlayClipAtPoint call with the clip's name.
 */
using System;
using GlobalInfo;
using UnityEngine;
using Xunit;

public class PlayerAndLauncherTests
{
	/// <summary>
	/// A Target-tagged object that adds up every OnDamage value it receives.
	/// </summary>
	class Target : MonoBehaviour
	{
		public float damage;

		void OnDamage(float value) { damage += value; }
	}

	// The first mission played: its player takes hits and looks through the main camera.
	static FPSStatus Player(Mission1Manage m)
	{
		Engine.Step(0.1f);
		m.playbuttonrelease();
		GameObject view = Scene.Make("View", m.player);
		view.tag = "MainCamera";
		view.AddComponent<Camera>();
		FPSStatus status = m.player.AddComponent<FPSStatus>();
		// The blood canvas starts hidden, so a test can see a hit turn it on and then off again.
		status.blood = view.AddComponent<Canvas>();
		status.blood.enabled = false;
		status.health = view.AddComponent<UISlider>();
		status.painLittle = new AudioClip { name = "little" };
		status.painBig = new AudioClip { name = "big" };
		status.playerDie = new AudioClip { name = "die" };
		Engine.Step(1f);
		return status;
	}

	// A prefab kept out of the scene: its copies are live, it is not.
	static GameObject Prefab(string name)
	{
		GameObject prefabs = Scene.Make("Prefabs");
		prefabs.SetActive(false);
		return Scene.Make(name, prefabs);
	}

	static AntiHelictoperLauncherBehaviour Launcher(Vector3 helicopter)
	{
		Scene.Reset();
		var launcher = Scene.Make<AntiHelictoperLauncherBehaviour>("Launcher");
		Animation animation = launcher.gameObject.AddComponent<Animation>();
		animation.AddClip(new AnimationClip(), "AntiShoot");
		animation.AddClip(new AnimationClip(), "AntiIdle");
		launcher.shotAudio = launcher.gameObject.AddComponent<AudioSource>();
		launcher.shotPos = Scene.Make("ShotPos", launcher.gameObject).transform;
		launcher.shotPos.position = new Vector3(0, 2, 1);
		launcher.rotInterpolation = 100f;
		launcher.bullet = Prefab("Bullet");
		launcher.bullet.AddComponent<Rigidbody>();
		launcher.bullet.AddComponent<AntiHeliBullet1>();
		launcher.helicopter = Scene.Make("Helicopter").transform;
		launcher.helicopter.position = helicopter;
		return launcher;
	}

	static int Bullets()
	{
		return UnityEngine.Object.FindObjectsOfType<AntiHeliBullet1>().Length;
	}

	[Fact]
	public void AHitShowsBloodForAMomentLowersHealthHurtsAndPunchesTheAim()
	{
		Scene.Reset();
		FPSStatus status = Player(Scene.Mission<Mission1Manage>(2));
		// 30 damage from full health drops the slider to 0.7, so health is shown as a fraction of
		// 100. The hit also plays the little pain clip and jolts the camera.
		status.ApplyDamage(30);
		Assert.True(status.blood.enabled);
		Assert.Equal(0.7f, status.health.value, 4);
		Assert.Equal("PlayClipAtPoint little", Engine.Log[^1]);
		Assert.True(Quaternion.Angle(Quaternion.identity, Camera.main.transform.localRotation) > 0.01f);
		// A second hit 0.1 s later keeps the blood showing through 0.16 s but gone by 0.22 s, and
		// no second pain clip plays.
		Engine.Step(0.1f);
		status.ApplyDamage(10);
		Engine.Step(0.16f);
		Assert.True(status.blood.enabled);
		Engine.Step(0.06f);
		Assert.False(status.blood.enabled);
		Assert.Single(Engine.Log.FindAll(line => line.StartsWith("PlayClipAtPoint")));
	}

	[Fact]
	public void ALethalHitResetsTheAimAndFailsTheMissionThenOnlyTheDeathSoundPlays()
	{
		Scene.Reset();
		Mission1Manage m = Scene.Mission<Mission1Manage>(2);
		FPSStatus status = Player(m);
		FPSController controller = m.player.GetComponent<FPSController>();
		// 95 damage plays the big pain clip without ending the mission, and 4.5 more still leaves
		// health above 0. The last 0.5 brings the total to exactly 100, which fails the mission
		// and puts the aim back to originalRotation.
		controller.originalRotation = Quaternion.Euler(0, 90, 0);
		controller.Aim(new Vector2(20, 10));
		status.ApplyDamage(95);
		Assert.Equal("PlayClipAtPoint big", Engine.Log[^1]);
		Assert.False(MainGameInfo.missionend);
		Engine.Step(1f);
		status.ApplyDamage(4.5f);
		Assert.False(MainGameInfo.missionend);
		status.ApplyDamage(0.5f);
		Assert.Equal(controller.originalRotation.ToString(), m.player.transform.localRotation.ToString());
		Assert.Equal("Failed", m.appendixfail.text);
		Assert.True(m.levelFail.activeSelf);
		Engine.Step(1f);
		Engine.Log.Clear();
		// After death, a further hit plays only the death clip, leaves the blood off and keeps
		// health at 0.
		status.ApplyDamage(5);
		Assert.Equal(new[] { "PlayClipAtPoint die" }, Engine.Log);
		Assert.False(status.blood.enabled);
		Assert.Equal(0f, status.health.value, 4);
	}

	[Fact]
	public void TheLauncherTurnsFlatToTheHelicopterAndFiresAtItEveryShotDelay()
	{
		// A helicopter at (30, 20, 0) is to the right and above. After one step the launcher faces
		// flat along +x, ignoring the height, while the bullet leaves the shot point aimed
		// straight at the helicopter, height included.
		AntiHelictoperLauncherBehaviour launcher = Launcher(new Vector3(30, 20, 0));
		Engine.Step(0.02f);
		Assert.True(Vector3.Distance(Vector3.right, launcher.transform.forward) < 0.001f);
		Assert.True(launcher.animation.IsPlaying("AntiShoot") && launcher.shotAudio.enabled);
		AntiHeliBullet1 bullet = UnityEngine.Object.FindObjectsOfType<AntiHeliBullet1>()[0];
		Assert.Equal(launcher.shotPos.position.ToString(), bullet.transform.position.ToString());
		Assert.True(Vector3.Angle(launcher.helicopter.position - launcher.shotPos.position, bullet.transform.forward) < 0.1f);
		// Still one bullet at 0.5 s and two by 0.6 s, so the second shot falls between them.
		Engine.Step(0.48f);
		Assert.Equal(1, Bullets());
		Engine.Step(0.1f);
		Assert.Equal(2, Bullets());
	}

	[Fact]
	public void OutOfRangeOrWithTheHelicopterDownTheLauncherIdlesSilently()
	{
		AntiHelictoperLauncherBehaviour launcher = Launcher(Vector3.zero);
		// The helicopter alternates between out of shotRange and in range. The launcher switches
		// between the idle and shooting animations and its audio each time, and the two in-range
		// seconds leave four bullets in all.
		foreach (float distance in new[] { 300f, 30f, 300f, 30f })
		{
			launcher.helicopter.position = new Vector3(0, 20, distance);
			Engine.Step(1f);
			bool inRange = distance < launcher.shotRange;
			Assert.True(launcher.animation.IsPlaying(inRange ? "AntiShoot" : "AntiIdle"));
			Assert.Equal(inRange, launcher.shotAudio.enabled);
		}
		int fired = Bullets();
		Assert.Equal(4, fired);
		// Once heliDestroyed is set, the launcher idles silently and fires no more.
		MainGameInfo.heliDestroyed = true;
		Engine.Step(1f);
		Assert.True(launcher.animation.IsPlaying("AntiIdle"));
		Assert.False(launcher.shotAudio.enabled);
		Assert.Equal(fired, Bullets());
	}

	[Theory]
	[InlineData(typeof(AntiHeliBulletBehaviour), 200f)]
	[InlineData(typeof(AntiHeliBullet1), 2000f)]
	public void BulletsFlyAlongTheirForwardAndOnlyTheFirstOutlivesAHitOnANonTarget(Type type, float speed)
	{
		Scene.Reset();
		GameObject bullet = Scene.Make("Bullet");
		Rigidbody body = bullet.AddComponent<Rigidbody>();
		object script = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(bullet, null);
		Scene.Set(script, "spark", Prefab("Spark"));
		bullet.transform.position = new Vector3(1, 2, 3);
		bullet.transform.rotation = Quaternion.Euler(0, 90, 0);
		Engine.Step(0.02f);
		// Turned 90 degrees about y, the bullet's forward is +x, so its velocity is the type's
		// speed along x.
		Assert.Equal(new Vector3(speed, 0, 0).ToString(), body.velocity.ToString());
		bullet.SendMessage("OnCollisionEnter", new Collision(Scene.Make("Ground")));
		Engine.Step(0.02f);
		bool first = type == typeof(AntiHeliBulletBehaviour);
		// Unity's overloaded == reports a destroyed object as null. So only
		// AntiHeliBulletBehaviour outlives a hit on untagged ground, and neither type sparks on
		// that hit.
		Assert.Equal(first, bullet != null);
		Assert.Null(GameObject.Find("Spark(Clone)"));
		if (!first) return;
		// A hit on a Target-tagged object sends 0.15 damage, sparks at the bullet's position (1,
		// 2, 3), and the bullet is gone one step later.
		GameObject helicopter = Scene.Make("Helicopter");
		helicopter.tag = "Target";
		Target target = helicopter.AddComponent<Target>();
		bullet.SendMessage("OnCollisionEnter", new Collision(helicopter));
		Assert.Equal(0.15f, target.damage);
		Assert.Equal("(1.00, 2.00, 3.00)", GameObject.Find("Spark(Clone)").transform.position.ToString());
		Engine.Step(0.02f);
		Assert.True(bullet == null);
	}
}
