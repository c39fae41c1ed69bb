using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays level 0 as the example builds it, with the engine stand-in running the frames.
public class GameTests {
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
	public void HudShowsValuesAndButtonReloadsLevel() {
		Run(20, "right");
		Assert.Equal(new[] { "Life =100", "Score =10", "Time Usable =0.4", "Time Used =0" }, GUI.labels);
		GameObject player = Get("Player");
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
}
