// The start: the host's part that Unity would play. It loads the scenes, steps frames and hands
// the game the player's input, one typed command a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	public static void Boot() {
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(0);
	}

	/// <summary>Runs the commands in turn; false once one of them is quit.</summary>
	public static bool Do(params string[] commands) {
		foreach (var command in commands) {
			var words = command.Trim().Split(' ', 2);
			var args = words.Length > 1 ? words[1].Split('|').Select(a => a.Trim()).ToArray() : new string[0];
			switch (words[0]) {
				case "quit": return false;
				case "wait": Engine.Run(Number(args[0])); break;
				case "click": Click(args[0]); break;
				case "key":
					Input.keysDown.Add(Enum.Parse<KeyCode>(args[0]));
					Engine.Step();
					Input.keysDown.Clear();
					break;
				case "touch":
					var xy = args[0].Split(' ');
					Input.touches = new[] { new Touch { position = new Vector2(Number(xy[0]), Number(xy[1])) } };
					break;
				case "untouch": Input.touches = new Touch[0]; break;
				case "tilt":
					var t = args[0].Split(' ');
					Input.acceleration = new Vector3(Number(t[0]), Number(t[1]), Number(t[2]));
					break;
				case "hit":
					if (Find(args[0]) is GameObject a && Find(args[1]) is GameObject b) Engine.Collide(a, b, Number(args[2]));
					Engine.Step();
					break;
				case "enter":
					if (Find(args[0]) is GameObject c && Find(args[1]) is GameObject d) Engine.Trigger(c, d);
					Engine.Step();
					break;
				case "screen": Screen(); break;
				case "": break;
				default: Console.WriteLine("Unknown command: " + command); break;
			}
		}
		return true;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Find(string name) {
		var g = GameObject.Find(name);
		if (g == null) Console.WriteLine("No active object " + name);
		return g;
	}

	/// <summary>Presses the active button of that name, if it is interactable, and runs a frame.</summary>
	static void Click(string name) {
		var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
		if (button == null) Console.WriteLine("No active button " + name);
		else if (!button.interactable) Console.WriteLine("Button " + name + " is not interactable");
		else try { button.onClick.Invoke(); } catch (Exception e) { Engine.Report(e); }
		Engine.Step();
	}

	static void Screen() {
		var camera = Camera.main;
		if (camera != null)
			Console.WriteLine("Camera at " + camera.transform.position + ", roll " + camera.transform.eulerAngles.z.ToString("0.#")
				+ ", field of view " + camera.fieldOfView.ToString("0.#") + ", background " + camera.backgroundColor);
		var transforms = UnityEngine.Object.FindObjectsOfType<Transform>();
		foreach (var t in transforms.Where(t => t.parent == null && t.name != "Canvas" && t != camera?.transform))
			Console.WriteLine(t.name + " at " + t.position);
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
			Console.WriteLine("Text " + text.name + ": " + text.text);
		foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>())
			Console.WriteLine("Button " + button.name + (button.interactable ? "" : " (not interactable)"));
		foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>())
			Console.WriteLine("Image " + image.name + ": " + image.sprite + (image.fillAmount < 1 ? ", fill " + image.fillAmount.ToString("0.##") : ""));
		foreach (var line in GUI.drawn)
			Console.WriteLine("GUI " + line);
	}
}
