/*
 * Test helpers that clear saved PlayerPrefs, boot the game through Host, feed it text commands,
 * and look up scene objects by name or search the engine log by substring.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, with no saved values, and reads what it shows.</summary>
static class Play {
	public static void Boot(params string[] commands) {
		PlayerPrefs.DeleteAll();
		Host.Boot();
		Host.Do(commands);
	}

	/// <summary>
	/// Returns the three clicks that lead from the menu into a round: the mode button, then Level
	/// 1, then Start. Callers use Take(2) to stop before Start.
	/// </summary>
	public static string[] Begin(string mode) {
		return new[] { "click " + mode, "click Level 1", "click Start" };
	}

	public static void Round(string mode, params string[] commands) {
		Boot(Begin(mode));
		Host.Do(commands);
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }
	public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
	public static string Text(string name) { return Get<Text>(name).text; }
	public static Vector3 Position(string name) { return Find(name).transform.position; }
	/// <summary>
	/// Both helpers match substrings, so "Sound: hit" also matches longer lines. Count tallies
	/// matching log lines, not repeats within a line.
	/// </summary>
	public static bool Saw(string text) { return Engine.Log.Any(l => l.Contains(text)); }
	public static int Count(string text) { return Engine.Log.Count(l => l.Contains(text)); }
}
