/*
 * Runs one second of frames, 60 of 1/60 s, on a freshly reset static engine and reads back how far
 * Rotate and AutoRotate have turned their objects, through eulerAngles and the quaternion's angle.
 */
using System;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests {

	/// <summary>
	/// 2·acos(|w|) gives the turn in degrees, and Min keeps rounding from pushing |w| above 1.
	/// </summary>
	static float AngleOf(Quaternion q) => 2 * MathF.Acos(Math.Min(1, Math.Abs(q.w))) * 180 / MathF.PI;

	[Fact]
	public void RotateAndAutoRotateTurnTheirObjectAsTheirFieldsSay() {
		Engine.Reset();
		Rotate rotate = new GameObject("rotate").AddComponent<Rotate>();
		rotate.speed = 30;
		rotate.clockwise = -1;
		rotate.axis = new Vector3(1, 0, 0);
		AutoRotate auto = new GameObject("auto").AddComponent<AutoRotate>();
		for (int i = 0; i < 60; i++) Engine.Frame(1 / 60f);

		Vector3 turned = rotate.transform.rotation.eulerAngles;
		Assert.Equal((330f, 0f, 0f), (MathF.Round(turned.x, 2), turned.y, turned.z));
		Assert.Equal(50, AngleOf(auto.transform.rotation), 0);
	}
}
