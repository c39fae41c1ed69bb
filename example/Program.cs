// The host's part, done here as the engine would: registers level 0, loads it, and runs frames from typed commands.
using System;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// The tag is set in the initializer, so a null tag leaves the object untagged, and the
	/// position always has z = 0.
	/// </summary>
	static GameObject Make(string name, float x, float y, string tag = null) {
		GameObject g = new GameObject(name) { tag = tag };
		g.transform.position = new Vector3(x, y, 0);
		return g;
	}

	static Collider Box(GameObject g, float width, float height, bool trigger) {
		Collider box = g.AddComponent<Collider>();
		box.size = new Vector3(width, height, 1);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// The ground is centered at y = -0.5 and is 1 high, so its top is y = 0. The player is
	/// centered at y = 1 and is 2 high, so it starts with its bottom on that top. The 1-high boxes
	/// at y = 1 sit from 0.5 to 1.5, inside the player's height.
	/// </summary>
	public static void Level0() {
		Box(Make("Ground", 50, -0.5f), 200, 1, false);
		GameObject player = Make("Player", 0, 1, "Rewind");
		player.AddComponent<CharacterController>().size = new Vector3(1, 2, 1);
		player.AddComponent<CharacterMoveController>();
		Box(Make("Bonus", 3, 1, "Rewind"), 1, 1, true);
		Box(Make("Obstacle", 6, 1), 1, 1, true);
		// Kinematic, so Rigidbody.Step skips it and it stays resting on the ground top, since its
		// center at y = 0.5 minus half its height is 0.
		Box(Make("mouvant", 10, 0.5f, "Rewind"), 1, 1, false).gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Box(Make("Pit", -6, 1), 2, 4, true).gameObject.AddComponent<DisableOnTrigger>();
		GameObject camera = Make("Main Camera", -5, 1);
		camera.transform.position.z = -10;
		camera.AddComponent<SmoothFollow2D>().target = player.transform;
		TimeShiftingScript timeShift = Make("TimeShift", 0, 0).AddComponent<TimeShiftingScript>();
		timeShift.UseTag = true;
		timeShift.TagUsed = "Rewind";
		timeShift.KeyUseForReturn = "return";
	}

	public static void Start() {
		// LoadLevel called outside a frame builds the level at once, so the objects exist before
		// the first frame runs.
		Application.levels[0] = Level0;
		Application.LoadLevel(0);
	}

	public static void Main() {
		Start();
		for (string line; (line = Console.ReadLine()) != null; ) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// "50 right" runs 50 frames holding right. A count of zero or less runs no frames but
			// still prints the state.
			if (words.Length > 0 && int.TryParse(words[0], out int frames))
				for (int i = 0; i < frames; i++) Application.Frame(words.Skip(1));
			else if (words.Length == 3 && words[0] == "click" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
				Application.Frame(new string[0], new Vector3(x, y, 0));
			else {
				Console.WriteLine("usage: FRAMES [KEY ...] (keys: left right up down return a d w s) | click X Y");
				continue;
			}
			// The labels come from the last frame's OnGUI, and each inactive object is printed
			// with "off" after its position.
			Console.WriteLine(string.Join(" | ", GUI.labels));
			foreach (GameObject g in Application.objects)
				Console.WriteLine($"{g.name} {g.transform.position.x:F2} {g.transform.position.y:F2}" + (g.activeSelf ? "" : " off"));
		}
	}
}
