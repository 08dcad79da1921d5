/*
 * Drives game behaviours through the Scene and Engine test helpers: each test builds objects,
 * advances simulated time with Engine.Step, and asserts on rotations, active flags, text,
 * positions or the loaded level. Every test starts with Scene.Reset, so objects from earlier tests
 * are not expected to remain, and Engine.Log is checked either for emptiness or for exact gizmo
 * calls.
 */
using System;
using System.Collections.Generic;
using GlobalInfo;
using SWS;
using UnityEngine;
using Xunit;

public class SceneHelperTests
{
	/// <summary>
	/// Resets the scene before building the truck and its two child wheels, so callers add smoke,
	/// stop marks or movers only after it returns.
	/// </summary>
	static TruckBehaviour Truck(int k)
	{
		Scene.Reset();
		TruckBehaviour truck = Scene.Make<TruckBehaviour>("Truck");
		truck.k = k;
		truck.wheels = new[] { Scene.Make("Wheel0", truck.gameObject), Scene.Make("Wheel1", truck.gameObject) };
		return truck;
	}

	static void AssertTurned(GameObject go, Vector3 axis, float degrees)
	{
		// Compares orientations with under one degree of tolerance, so accumulated angles wrap:
		// 500 degrees checks as 140 and 1000 as 280; the failure message shows the actual
		// rotation.
		Assert.True(Quaternion.Angle(Quaternion.AngleAxis(degrees, axis), go.transform.rotation) < 1f, go.transform.rotation.ToString());
	}

	[Fact]
	public void TruckSpinsItsWheelsStopsOnRequestAndHaltsWhenDisabled()
	{
		TruckBehaviour truck = Truck(0);
		truck.smoketrail = Scene.Make("Smoke");
		truck.stoper = Scene.Make<RotateStopMark>("StopMark").gameObject;
		splineMove mover = truck.gameObject.AddComponent<splineMove>();
		mover.pathContainer = Scene.Path("Road", new Vector3(0, 0, 100));
		mover.onStart = true;
		Engine.Step(1f);
		// With the mover running, one second turns the second wheel to 500 degrees about the left
		// axis.
		AssertTurned(truck.wheels[1], Vector3.left, 500f);
		truck.disableObjects();
		Engine.Step(1f);
		// After disableObjects the wheel holds its 500 degrees through another second.
		AssertTurned(truck.wheels[1], Vector3.left, 500f);
		Assert.False(truck.smoketrail.activeSelf);
		truck.enableObjects();
		Engine.Step(1f);
		// Re-enabling resumes turning, reaching 1000 degrees in total after the third second.
		AssertTurned(truck.wheels[1], Vector3.left, 1000f);

		truck.enableStoping();
		Engine.Step(1f);
		// The stop mark turns 180 degrees about up in one second, then holds after disableStoping.
		AssertTurned(truck.stoper, Vector3.up, 180f);
		truck.disableStoping();
		Engine.Step(1f);
		AssertTurned(truck.stoper, Vector3.up, 180f);

		truck.smoketrail.SetActive(true);
		// Position is kept as formatted text so that it can be compared after disabling the truck.
		string at = truck.transform.position.ToString();
		truck.enabled = false;
		Engine.Step(1f);
		Assert.False(truck.smoketrail.activeSelf);
		Assert.Equal(at, truck.transform.position.ToString());
	}

	/// <summary>
	/// Each row gives k, the expected wheel axis and the degrees after one second without a mover;
	/// with zero degrees in the last row, the axis does not affect the check.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 0, 0, 200)]
	[InlineData(2, 0, -1, 0, 200)]
	[InlineData(3, 0, 0, -1, 200)]
	[InlineData(4, 1, 0, 0, 0)]
	public void TheWheelsAxisAndSpeedFollowK(int k, float x, float y, float z, float degreesPerSecond)
	{
		TruckBehaviour truck = Truck(k);
		Engine.Step(1f);
		AssertTurned(truck.wheels[0], new Vector3(x, y, z), degreesPerSecond);
	}

	[Fact]
	public void ATruckWithoutSmokeStopMarkOrMoverTakesRequestsQuietly()
	{
		TruckBehaviour truck = Truck(0);
		Engine.Step(0.1f);
		truck.enableStoping();
		truck.disableStoping();
		truck.enabled = false;
		// With no smoke trail, stop mark or mover assigned, nothing may reach Engine.Log.
		Assert.Empty(Engine.Log);
	}

	[Fact]
	public void TheDeadDogsAnimationStopsOneSecondAfterStart()
	{
		Scene.Reset();
		Animation animation = Scene.Make<Animation>("Dog");
		animation.gameObject.AddComponent<DeadDog>();
		// Steps of 0.9 and 0.2 seconds bracket the one-second mark, 1.1 seconds in total.
		Engine.Step(0.9f);
		Assert.True(animation.enabled);
		Engine.Step(0.2f);
		Assert.False(animation.enabled);
	}

	[Fact]
	public void EnablingHidesEveryMuzzleFlash()
	{
		Scene.Reset();
		DisableMuzzleflash gun = Scene.Make<DisableMuzzleflash>("Gun");
		gun.muzzleflash = new[] { Scene.Make("Flash0"), Scene.Make("Flash1") };
		Engine.Step(0.1f);
		Assert.False(gun.muzzleflash[0].activeSelf || gun.muzzleflash[1].activeSelf);
		// Deactivating and reactivating the gun hides the flashes again, so one switched on
		// meanwhile ends up off.
		gun.gameObject.SetActive(false);
		gun.muzzleflash[1].SetActive(true);
		gun.gameObject.SetActive(true);
		Assert.False(gun.muzzleflash[1].activeSelf);
	}

	[Fact]
	public void EachTextIsClearedAboutOneSecondLater()
	{
		Scene.Reset();
		GUIText message = Scene.Make<GUIText>("Message");
		message.gameObject.AddComponent<EreaseText>();
		Engine.Step(2f);
		foreach (string text in new[] { "Headshot", "Reload" })
		{
			message.text = text;
			// Each text must survive 0.9 seconds and be empty at 1.1; looping checks that clearing
			// repeats for a second text.
			Engine.Step(0.9f);
			Assert.Equal(text, message.text);
			Engine.Step(0.2f);
			Assert.Equal(string.Empty, message.text);
		}
	}

	[Fact]
	public void TheCreditsRiseAndTheSkipButtonShowsAfterFiveSeconds()
	{
		Scene.Reset();
		MoveLabelUp credits = Scene.Make<MoveLabelUp>("Credits");
		UISprite skip = Scene.Make<UISprite>("Skip");
		skip.enabled = false;
		credits.skipbutton = skip.gameObject;
		// Steps of 4.9 and 0.2 seconds bracket five seconds; the credits have risen 0.153 over the
		// 5.1 seconds, compared through formatted text.
		Engine.Step(4.9f);
		Assert.False(skip.enabled);
		Engine.Step(0.2f);
		Assert.True(skip.enabled);
		Assert.Equal(new Vector3(0, 0.153f, 0).ToString(), credits.transform.position.ToString());
	}

	[Theory]
	[InlineData(14, 17)]
	[InlineData(16, 18)]
	public void TheLoadingSceneLoadsTheLevelsScene(int level, int scene)
	{
		// The level number is cast to GameLevel; the rows map 14 to scene 17 and 16 to scene 18.
		Scene.Reset((GameLevel)level);
		Scene.Make<SplashBehaviour>("Splash");
		Engine.Step(0.1f);
		Assert.Equal(scene, Application.loadedLevel);
	}

	[Fact]
	public void TheSecondSplashAlwaysLoadsScene4()
	{
		Scene.Reset(GameLevel.missionLast);
		Scene.Make<SplashBehaviourlv2>("Splash");
		Engine.Step(0.1f);
		Assert.Equal(4, Application.loadedLevel);
	}

	[Fact]
	public void TheWaypointEditorDrawsABlueSphereAtEachWaypoint()
	{
		Scene.Reset();
		TankWaypointEditor editor = Scene.Make<TankWaypointEditor>("TankPath");
		var points = new[] { new Vector3(1, 0, 2), new Vector3(3, 0, 4) };
		// Each waypoint is created as a child of the editor object.
		foreach (Vector3 p in points) Scene.Make("Waypoint", editor.gameObject).transform.position = p;
		editor.gameObject.SendMessage("OnDrawGizmos");
		// The log must hold one blue sphere of radius 0.5 per waypoint, in creation order.
		Assert.Equal(Array.ConvertAll(points, p => "Gizmos.DrawSphere " + p + " " + 0.5f + " " + Color.blue), Engine.Log.ToArray());
		Assert.Equal(points, Scene.Get<List<Vector3>>(editor, "wayPoints"));
	}
}
