// Stands in for the Unity player: runs the game's frames at its frame rate and takes a player's typed
// input, one command a line, printing after each what changed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class Host
{
	public const string Commands = "Commands: click NAME, touch NAME, look NAME, mouse DX DY, key escape, wait SECONDS, show";

	/// <summary>
	/// Filled by screen() while the scene is built; Show prints one line for each of these that is
	/// active in the hierarchy, even when it has no child to list.
	/// </summary>
	List<GameObject> screens = new List<GameObject>();
	GameObject game;
	Transform head, meter;
	MeshRenderer fill, vrFill;
	Animator countdown;
	Camera sky;
	AudioSource music;
	/// <summary>
	/// Set by the look command and kept across frames; frame also clears it when Camera.main is
	/// null, so a look must be given again after that.
	/// </summary>
	GameObject looked;
	/// <summary>
	/// The previous Show output with the countdown line taken out, so the diff in Command prints
	/// countdown again each time the trigger is set.
	/// </summary>
	List<string> shown;

	public Host()
	{
		build();
		frame();
		shown = Show();
	}

	static void Main()
	{
		Console.WriteLine(Commands);
		var host = new Host();
		host.shown.ForEach(Console.WriteLine);
		for (string line; (line = Console.ReadLine()) != null;)
		{
			host.Command(line);
		}
	}

	public void Command(string line)
	{
		// name is the second word, or null when there is none; because words split on spaces, only
		// names without spaces can be matched.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string name = words.ElementAtOrDefault(1);
		GameObject named = active().FirstOrDefault(o => o.name == name);
		float x = 0, y = 0;
		switch (words.FirstOrDefault())
		{
			case "show":
				Show().ForEach(Console.WriteLine);
				return;
			// A case whose guard fails drops to the bare click, touch or look case below, which
			// reports the name as not shown; mouse, key and wait with bad arguments reach default
			// instead.
			case "click" when named?.GetComponent<UIButton>() != null:
				named.GetComponent<UIButton>().OnClick();
				frame();
				break;
			case "touch" when named?.GetComponent<Collider>() != null:
				Input.touches = new[] { new Touch { position = Camera.main.WorldToScreenPoint(named.transform.position) } };
				frame();
				frame();
				break;
			case "look" when named != null && Camera.main != null:
				looked = named;
				frame();
				break;
			case "mouse" when words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y):
				Input.mouseMove = new Vector2(x, y);
				frame();
				break;
			case "key" when name == "escape":
				Input.keysDown.Add(KeyCode.Escape);
				frame();
				break;
			case "wait" when float.TryParse(name, out float seconds):
				// Frames run until the summed deltaTime reaches seconds; the 1e-4 slack keeps
				// float rounding from adding one more frame, and zero or negative seconds runs no
				// frame.
				for (float t = 0; t < seconds - 1e-4f; t += Time.deltaTime)
				{
					frame();
				}
				break;
			case "click":
			case "touch":
			case "look":
				Console.WriteLine(name + " is not shown");
				return;
			default:
				Console.WriteLine("Unknown command: " + line + ". " + Commands);
				return;
		}
		// New or changed lines are printed whole; then each key that no longer starts any line is
		// printed with a minus, so the title screen going inactive prints "- Title".
		List<string> now = Show();
		now.Except(shown).ToList().ForEach(Console.WriteLine);
		List<string> keys = now.Select(key).ToList();
		shown.Select(key).Where(k => !keys.Contains(k)).ToList().ForEach(k => Console.WriteLine("- " + k));
		// The countdown animation takes its trigger.
		countdown.ResetTrigger("Restart");
		shown = now.Where(l => l != "countdown").ToList();
	}

	/// <summary>
	/// The text before the first colon or space: "meter 0.50" gives meter, "Title: TitleButton"
	/// gives Title, "head pitch 0 yaw 0" gives head.
	/// </summary>
	static string key(string line) => line.Split(':', ' ')[0];

	/// <summary>Head tracking: the head keeps facing the looked-at object until it is gone.</summary>
	void frame()
	{
		if (looked && looked.activeInHierarchy && Camera.main != null)
		{
			head.rotation = Quaternion.LookRotation(looked.transform.position - head.position);
		}
		else
		{
			looked = null;
		}
		Engine.RunFrame();
	}

	/// <summary>What the player would see.</summary>
	public List<string> Show()
	{
		List<GameObject> shownObjects = active().ToList();
		// Only objects whose nearest enclosing screen is s and which carry a button or sprite are
		// named; an active screen with none prints as "Title:" because TrimEnd drops the trailing
		// space.
		var lines = screens.Where(s => s.activeInHierarchy).Select(s => (s.name + ": " + string.Join(" ", shownObjects.Where(o => screenOf(o) == s && shows(o)).Select(o => o.name))).TrimEnd()).ToList();
		lines.AddRange(Object.FindObjectsOfType<TextMesh>().Select(t => t.name + ": " + t.text));
		if (game.activeSelf)
		{
			lines.Add($"meter {meter.localScale.x:0.00}");
			lines.Add($"charge {(vrFill.gameObject.activeInHierarchy ? vrFill : fill).material.GetFloat("_Progress"):0.00}");
			lines.Add("sky " + sky.backgroundColor);
			Vector3 facing = head.eulerAngles;
			// Pitch above 180 is shown negative, so 350 prints as -10, which is looking up.
			lines.Add($"head pitch {(facing.x > 180 ? facing.x - 360 : facing.x):0} yaw {facing.y:0}");
		}
		// With no clip the name part is empty, giving "music  stopped".
		lines.Add("music " + music.clip?.name + (music.isPlaying ? " playing" : " stopped"));
		lines.Add("vr " + (GvrViewer.Instance.VRModeEnabled ? "on" : "off"));
		if (countdown.GetBool("Restart")) lines.Add("countdown");
		// Objects ending in (Clone) are counted by name, so three birds give one line such as
		// "Bird(Clone) x3".
		lines.AddRange(shownObjects.Where(o => o.name.EndsWith("(Clone)")).GroupBy(o => o.name).Select(g => g.Key + " x" + g.Count()));
		return lines;
	}

	static IEnumerable<GameObject> active() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject);

	static bool shows(GameObject o) => o.GetComponent<UIButton>() != null || o.GetComponent<UISprite>() != null || o.GetComponent<Button>() != null || o.GetComponent<VrButton>() != null;

	GameObject screenOf(GameObject o)
	{
		// Starts at the parent, so a screen is never its own screen, and stops at the nearest
		// registered ancestor; objects under no screen give null and are never listed.
		for (Transform t = o.transform.parent; t != null; t = t.parent)
		{
			if (screens.Contains(t.gameObject)) return t.gameObject;
		}
		return null;
	}
}
