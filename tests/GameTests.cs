/*
 * Plays level 0 through Application.Frame and checks positions, HUD labels and the scripts' static
 * state after a set number of frames with chosen keys held. The constructor rebuilds the level
 * before each test. Tests run one at a time because they share the static object list, the held
 * keys and the static fields. Each frame is 0.02 s, so 50 frames make one second of play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays level 0 as the example builds it, with the engine stand-in running the frames.
public class GameTests {
	/// <summary>
	/// Load clears the objects and invokes but not static fields, so rotate is set back to 1 before
	/// the level is rebuilt.
	/// </summary>
	public GameTests() {
		CharacterMoveController.rotate = 1;
		Program.Start();
	}

	static GameObject Get(string name) { return Application.objects.First(g => g.name == name); }

	static Vector3 At(string name) { return Get(name).transform.position; }

	static void Run(int frames, params string[] keys) {
		for (int i = 0; i < frames; i++) Application.Frame(keys);
	}

	[Fact]
	public void RunsMirrorsAndJumps() {
		Run(50, "right");
		// 50 frames of 0.02 s make one second, so reaching x = 6 from 0 means a speed of 6 units a
		// second.
		Assert.Equal(6, At("Player").x, 2);
		Assert.Equal(1, At("Player").y, 3);
		CharacterMoveController.rotate = -1;
		Program.Start();
		Run(10, "right");
		// With rotate at -1, 10 frames of right give -(10 × 0.02 × 6) = -1.2.
		Assert.Equal(-1.2, At("Player").x, 2);
		Run(1, "up");
		Assert.True(At("Player").y > 1.1);
		Run(60);
		Assert.Equal(1, At("Player").y, 3);
	}

	[Fact]
	public void PushesBodyWalkedIntoAndPressesBodyLandedOn() {
		Run(100, "right");
		Assert.False(Get("mouvant").rigidbody.isKinematic);
		Assert.True(At("mouvant").x > 10);
		Program.Start();
		Get("Player").transform.position = new Vector3(8.5f, 3, 0);
		CharacterController controller = Get("Player").GetComponent<CharacterController>();
		for (int i = 0; i < 30 && !controller.isGrounded; i++) Run(1, "right");
		// mouvant's top is at 0.5 + 0.5 = 1 and the player is 2 high, so standing on it puts the
		// player's center at y = 2.
		Assert.Equal(2, At("Player").y, 3);
		Assert.True(Get("mouvant").rigidbody.velocity.y < 0);
		Assert.Equal(0, Get("mouvant").rigidbody.velocity.x);
	}

	[Fact]
	public void BonusScoresOnceAndObstacleCostsLifeEachStep() {
		Run(50, "right");
		Assert.False(Get("Bonus").activeSelf);
		Assert.Equal(10, TimeShiftingScript.Score);
		int life = TimeShiftingScript.Life;
		Run(5);
		Assert.Equal(life - 5, TimeShiftingScript.Life);
	}

	[Fact]
	public void PitDeactivatesWhatFallsIn() {
		Run(60, "left");
		Assert.False(Get("Player").activeSelf);
	}

	[Fact]
	public void HudShowsValuesAndButtonReloadsLevel() {
		Run(20, "right");
		Assert.Equal(new[] { "Life =100", "Score =10", "Time Usable =0.4", "Time Used =0" }, GUI.labels);
		GameObject player = Get("Player");
		// A LoadLevel made during this frame waits until the frame ends, then destroys the old
		// objects, so the saved reference turns false. The following frame is the first in which
		// the new level's scripts get Start.
		Application.Frame(new string[0], new Vector3(20, 20, 0));
		Run(1);
		Assert.False(player);
		Assert.Equal(0, At("Player").x);
		Assert.Equal(100, TimeShiftingScript.Life);
		Assert.Equal(0, TimeShiftingScript.Score);
	}

	[Fact]
	public void CameraFollowsBehindThePlayer() {
		Run(50, "right");
		Assert.InRange(At("Main Camera").x, -4.9f, At("Player").x - 5.1f);
	}

	[Fact]
	public void RewindReplaysBackwardsWhileKeyHeld() {
		Run(40, "right");
		Assert.Equal(10, TimeShiftingScript.Score);
		Run(10, "return");
		CharacterController controller = Get("Player").GetComponent<CharacterController>();
		Assert.False(controller.enabled);
		float used = TimeShiftingScript.TimeUsed, usable = TimeShiftingScript.TimeUsable;
		Run(35, "return");
		Assert.True(TimeShiftingScript.TimeUsed > used && TimeShiftingScript.TimeUsable < usable);
		Assert.Equal(0, TimeShiftingScript.Score);
		Assert.True(Get("Bonus").activeSelf);
		Assert.InRange(At("Player").x, 0, 0.5f);
		Run(10, "right");
		Assert.True(controller.enabled);
		Assert.True(At("Player").x > 1);
	}

	[Fact]
	public void ReleaseRestoresRecordedBodyAndBufferHoldsFiveSeconds() {
		Run(100, "right");
		Run(5, "return");
		Run(1);
		Rigidbody body = Get("mouvant").rigidbody;
		Assert.False(body.isKinematic);
		Assert.True(body.velocity.x > 0);
		Run(60, "return");
		Run(1);
		Assert.True(body.isKinematic);
		Run(300);
		// 300 frames are 6 s of play, more than the 5 s that the usable time is expected to stop
		// at.
		Assert.Equal(5, TimeShiftingScript.TimeUsable);
	}
}
