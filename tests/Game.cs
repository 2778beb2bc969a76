using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the game through the example's scene and command reader. The game, the stand-ins and
/// the example are loaded anew for each launch, so its statics start as in a new process.
/// </summary>
class Game : AssemblyLoadContext
{
	static string folder = Path.GetDirectoryName(typeof(Game).Assembly.Location);
	StringWriter output = new StringWriter();
	int read;
	dynamic host;

	/// <summary>prefs: the PlayerPrefs file to launch on; null keeps the one there.</summary>
	public Game(string prefs = "") : base(true)
	{
		if (prefs != null) File.WriteAllText("PlayerPrefs.txt", prefs);
		Console.SetOut(output);
		host = Activator.CreateInstance(Type("Host"));
	}

	/// <summary>A second launch on a store that the first launch marked and then given these values.</summary>
	public static Game With(params (string key, int value)[] prefs)
	{
		var first = new Game();
		foreach (var (key, value) in prefs) first.SetPref(key, value);
		return new Game(null);
	}

	protected override Assembly Load(AssemblyName name) => name.Name is "stubs" or "game" or "example" ? LoadFromAssemblyPath(Path.Combine(folder, name.Name + ".dll")) : null;

	public Type Type(string name) => new[] { "example", "game", "stubs" }.Select(a => LoadFromAssemblyName(new AssemblyName(a)).GetType(name)).First(t => t != null);

	public dynamic Call(string type, string method, params object[] args) => Type(type).GetMethod(method).Invoke(null, args);

	public int Pref(string key) => Call("ZPlayerPrefs", "GetInt", key, 0);

	public void SetPref(string key, int value) => Call("ZPlayerPrefs", "SetInt", key, value);

	public void Approve() => Call("UnityEngine.Purchasing.UnityPurchasing", "ApproveNextPurchase");

	/// <summary>A finger that was already down stays on the screen through the next frame.</summary>
	public void Hold()
	{
		Type touch = Type("UnityEngine.Touch");
		object held = Activator.CreateInstance(touch);
		touch.GetField("phase").SetValue(held, Enum.Parse(Type("UnityEngine.TouchPhase"), "Stationary"));
		Array touches = Array.CreateInstance(touch, 1);
		touches.SetValue(held, 0);
		Type("UnityEngine.Input").GetField("touches").SetValue(null, touches);
	}

	public void Restore() => ((dynamic)Type("Purchaser").GetField("I").GetValue(null)).RestorePurchases();

	/// <summary>Runs the commands and returns what was printed since the last call.</summary>
	public string Run(params string[] commands)
	{
		foreach (string command in commands) host.Command(command);
		string text = output.ToString().Substring(read);
		read += text.Length;
		return text;
	}

	public List<string> Show => host.Show();

	public static string[] Start(int level, string mode = "Regular") => new[] { "click TitleButton", "click Play", "click PlayLevel" + level, "click " + mode };

	public static readonly string[] Shoot = { "look Bird(Clone)", "wait 2" };
}
