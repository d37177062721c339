// The host's command reader: it starts the game-log stand-in, loads level 0 as the engine does, and
// takes one command a line for what the page, the physics, the keyboard and the mouse would do.
// After each command it runs frames and prints what changed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Coherent.UI;
using GameLog;
using UnityEngine;

/// <summary>
/// Holds one game session: the constructor loads level 0 and runs its first frames, Execute acts on
/// one command and then calls Frames, and Dispose undoes the event hooks and the proxy setting.
/// Program uses one instance for the file's commands and standard input alike, so HUD and level
/// changes are reported against what the previous command left.
/// </summary>
public class Runner : IDisposable
{
	readonly TextWriter output;
	/// <summary>
	/// HUD lines as they stood after the last Frames; Frames prints only lines missing from this
	/// list.
	/// </summary>
	IReadOnlyList<string> shownHud = new List<string>();
	/// <summary>
	/// Starts at -1, which no level has, so the Frames call at the end of the constructor always
	/// prints "level loaded: 0".
	/// </summary>
	int shownLevel = -1;

	public GameLogServer Server { get; private set; }

	public Runner(TextWriter output)
	{
		// The same writer is handed to the GameLogServer in StartServer, so the runner's, the
		// events' and the server's lines all go through one lock.
		this.output = TextWriter.Synchronized(output);
		Engine.Reset();
		Engine.Logged += OnLog;
		Engine.URLOpened += OnURL;
		View.PageLoading += OnPageLoading;
		View.EventTriggered += OnPageFunction;
		// The server starts only when no http_proxy is set; otherwise Server stays null and
		// FetchPlayerdData is answered with success false.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
			StartServer();
		// Must be set before LoadLevel, since Scenes.Build is what creates the level's objects.
		Engine.LevelBuilder = Scenes.Build;
		Engine.LoadLevel(0);
		Frames();
	}

	public void Dispose()
	{
		// These events are static, so without unhooking them a later Runner would print each log,
		// URL and page line twice.
		Engine.Logged -= OnLog;
		Engine.URLOpened -= OnURL;
		View.PageLoading -= OnPageLoading;
		View.EventTriggered -= OnPageFunction;
		// Clears http_proxy only when this runner started a server and set it, so a proxy set
		// before the run is left alone.
		if (Server != null)
		{
			Server.Stop();
			Environment.SetEnvironmentVariable("http_proxy", null);
		}
	}

	void StartServer()
	{
		Server = new GameLogServer { Output = output };
		Server.Start();
		Environment.SetEnvironmentVariable("http_proxy", Server.ProxyUrl);
	}

	void OnLog(string text) => output.WriteLine("log: " + text);
	void OnURL(string url) => output.WriteLine("open url: " + url);
	void OnPageLoading(View view, string url) => output.WriteLine("page load: " + url);

	/// <summary>The page's part: prints each page function, and answers FetchPlayerdData with the
	/// state the game log keeps for that name.</summary>
	void OnPageFunction(View view, TriggeredEvent e)
	{
		output.WriteLine("page function: " + e);
		// Only FetchPlayerdData is answered, with Args[1] as the player name. Kept state x gives
		// {"success":true,"playerData":"x"}, with the state JSON-encoded as a string; no kept
		// state, or no server, gives {"success":false}.
		if (e.Args.Length > 0 && (e.Args[0] as string) == "FetchPlayerdData")
		{
			string kept = Server?.KeptState(e.Args[1] as string);
			string answer = kept == null ? "{\"success\":false}"
				: "{\"success\":true,\"playerData\":" + Procurios.Public.JSON.JsonEncode(kept) + "}";
			output.WriteLine("page answers: FetchedPlayerData " + answer);
			// Scenes puts the only GUIScript on the level 0 Title Camera, so that object receives
			// the answer.
			UnityEngine.Object.FindObjectOfType<GUIScript>().SendMessage("FetchedPlayerData", answer);
		}
	}

	public bool Quit => Engine.QuitRequested;

	/// <summary>Runs every line of the reader until it ends or the game quits.</summary>
	public void Run(TextReader reader)
	{
		string line;
		// Quit is checked before each read, so no line is consumed after the game quits and Main's
		// second Run returns at once.
		while (!Quit && (line = reader.ReadLine()) != null)
			Execute(line);
	}

	/// <summary>Splits on spaces, keeping "quoted words" together.</summary>
	static List<string> Words(string text)
	{
		// For `button "Go On" 2` this gives button, Go On and 2. Quotes toggle grouping and are
		// dropped, `""` still yields an empty word because it sets any, and only spaces separate
		// words, not tabs.
		var words = new List<string>();
		var word = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char ch in text + " ")
		{
			if (ch == '"')
			{
				quoted = !quoted;
				any = true;
			}
			else if (ch == ' ' && !quoted)
			{
				if (any)
					words.Add(word.ToString());
				word.Clear();
				any = false;
			}
			else
			{
				word.Append(ch);
				any = true;
			}
		}
		return words;
	}

	/// <summary>
	/// Skips the given number of words and returns the trimmed remainder; a quoted word ends after
	/// its closing quote. Rest("send Gate GoToLevel 12", 3) gives "12", and skipping past the last
	/// word gives an empty string because IndexOf returns -1.
	/// </summary>
	static string Rest(string text, int words)
	{
		string rest = text;
		for (int i = 0; i < words; i++)
		{
			rest = rest.TrimStart();
			int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : rest.IndexOf(' ');
			rest = end <= 0 ? string.Empty : rest.Substring(end);
		}
		return rest.Trim();
	}

	/// <summary>
	/// The ArgumentException lets Execute print an error line rather than end the run.
	/// </summary>
	static GameObject Player => GameObject.FindWithTag("Player") ?? throw new ArgumentException("the player is not active");

	static GameObject Named(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

	public void Execute(string line)
	{
		line = line.Trim();
		// Blank lines and lines starting with # are neither echoed nor followed by frames.
		if (line.Length == 0 || line.StartsWith("#"))
			return;
		output.WriteLine("> " + line);
		List<string> w = Words(line);
		string arg = w.Count > 1 ? w[1] : null;
		// A missing word such as w[2] throws ArgumentOutOfRangeException, and float.Parse of a
		// null arg throws ArgumentNullException; both derive from ArgumentException, so the catch
		// below reports them too.
		try
		{
			switch (w[0])
			{
				case "page": CallPage(arg, Rest(line, 2)); break;
				// The second object defaults to the player; a name with a space must be quoted, as
				// in enter "Pit 1".
				case "enter": Engine.TriggerEnter(Named(arg), w.Count > 2 ? Named(w[2]) : Player); break;
				case "exit": Engine.TriggerExit(Named(arg), w.Count > 2 ? Named(w[2]) : Player); break;
				case "collide": Engine.Collide(Named(arg), Named(w[2])); break;
				case "click": Engine.Click(Named(arg)); break;
				case "press": Input.Press(Key(Rest(line, 1))); break;
				case "hold": Input.Hold(Key(Rest(line, 1))); break;
				case "release": Input.Release(Key(Rest(line, 1))); break;
				// Invariant culture, so "0.5" parses the same in every locale.
				case "axis": Input.SetAxis(arg, float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture)); break;
				case "mouse": Input.ClickMouse(); break;
				case "button":
					int n = 1;
					// A trailing whole number after a label picks the nth button with it: "button
					// Go On 2" clicks the second "Go On". With two words or fewer the whole rest,
					// quotes trimmed, is the label and n stays 1.
					bool nth = w.Count > 2 && int.TryParse(w[w.Count - 1], out n);
					GUI.Click(nth ? string.Join(" ", w.Skip(1).Take(w.Count - 2)) : Rest(line, 1).Trim('"'), n);
					break;
				case "type": GUI.Type(Rest(line, 1)); break;
				case "goto":
					Player.transform.position = Named(Rest(line, 1).Trim('"')).transform.position;
					Player.transform.rotation = Named(Rest(line, 1).Trim('"')).transform.rotation;
					break;
				case "run": Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
				// The value is everything after the third word; SendValue makes "2" the int 2 and
				// leaves "2.5" a string.
				case "send": Named(arg).SendMessage(w[2], w.Count > 3 ? SendValue(Rest(line, 3)) : null); break;
				// Commands that only read return before Frames, so asking never advances the game.
				case "hud": ShowHud(GUI.Drawn); return;
				case "state": ShowState(); return;
				case "look": Look(Named(arg)); return;
				case "player": output.WriteLine("player: at " + Player.transform.position + ", facing " + Player.transform.eulerAngles.y.ToString("F0")); return;
				case "server":
					// Any argument other than stop starts a new server and replaces Server.
					if (arg == "stop") Server.Stop(); else StartServer();
					output.WriteLine("game-log stand-in " + (arg == "stop" ? "stopped" : "started at " + Server.ProxyUrl));
					return;
				default: output.WriteLine("unknown command: " + w[0]); return;
			}
		}
		catch (ArgumentException e)
		{
			output.WriteLine("error: " + e.Message);
			return;
		}
		Frames();
	}

	/// <summary>A whole number is sent as an int (GoToLevel takes one), any other text as it is.</summary>
	static object SendValue(string text) => int.TryParse(text, out int n) ? n : text;

	/// <summary>
	/// KeyCode.None counts as an unknown name.
	/// </summary>
	static KeyCode Key(string name) =>
		Input.KeyFromName(name) is KeyCode k && k != KeyCode.None ? k : throw new ArgumentException("unknown key " + name);

	/// <summary>The page calls a bound function; the last argument takes the rest of the line.</summary>
	void CallPage(string function, string rest)
	{
		// The View is only created by the CoherentUIView's first Update, so before any frame there
		// is none to call.
		View view = UnityEngine.Object.FindObjectOfType<CoherentUIView>()?.View;
		if (view == null || !view.IsBound(function))
			throw new ArgumentException("the page has no function " + function);
		int count = view.ArgumentCount(function);
		var args = new List<string>();
		for (int i = 0; i < count; i++)
		{
			// Each argument but the last is one word; the last takes the rest as it stands, quotes
			// included. A three-argument function given "bob 12 hello world" gets bob, 12 and
			// "hello world"; missing words become empty strings.
			string word = i < count - 1 ? Words(rest).FirstOrDefault() ?? string.Empty : rest;
			args.Add(word);
			rest = Rest(rest, 1);
		}
		view.Call(function, args.ToArray());
	}

	/// <summary>Runs a few frames, waits for the web requests in flight, and prints what changed.</summary>
	void Frames()
	{
		for (int i = 0; i < 5; i++)
			Engine.Step();
		// Waits at most 500 × 10 ms, five seconds, for WWW requests; when none remain it steps
		// three more frames, and if these start new requests the loop keeps waiting.
		for (int wait = 0; WWW.InFlight > 0 && wait < 500; wait++)
		{
			Thread.Sleep(10);
			if (WWW.InFlight == 0)
				for (int i = 0; i < 3; i++)
					Engine.Step();
		}
		if (Engine.loadedLevel != shownLevel)
			output.WriteLine("level loaded: " + (shownLevel = Engine.loadedLevel));
		IReadOnlyList<string> hud = GUI.Drawn;
		var added = hud.Where(l => !shownHud.Contains(l)).ToList();
		if (added.Count > 0)
			ShowHud(added);
		// The whole current list is kept, so a line that disappears and later returns is printed
		// again.
		shownHud = hud;
		if (Quit)
			output.WriteLine("the game has quit");
	}

	/// <summary>Where an object is and where it faces, its hidden children, the clips playing on it,
	/// whether it is drawn (and in what colour) and its sound.</summary>
	void Look(GameObject g)
	{
		// Rounding before the modulo turns 359.7 into 0 rather than 360.
		var parts = new List<string> { "at " + g.transform.position, "facing " + (Math.Round(g.transform.eulerAngles.y) % 360).ToString("F0") };
		// Only direct children are checked, by their own active flag.
		foreach (Transform child in g.transform)
			if (!child.gameObject.activeSelf)
				parts.Add(child.gameObject.name + " hidden");
		// Includes animations on descendants; a state counts as playing only if enabled with
		// weight above zero.
		foreach (Animation a in g.GetComponentsInChildren<Animation>())
			foreach (AnimationState s in a)
				if (s.enabled && s.weight > 0)
					parts.Add("playing " + s.name + " " + s.weight.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		if (g.GetComponent<Renderer>() is Renderer r)
			parts.Add(!r.enabled ? "not drawn" : string.Format(System.Globalization.CultureInfo.InvariantCulture, "drawn red {0:0.##} blue {1:0.##}", r.material.color.r, r.material.color.b));
		if (g.GetComponent<AudioSource>() is AudioSource sound)
			parts.Add((sound.isPlaying ? "sound playing" : "sound stopped") + " at " + sound.volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		output.WriteLine("look: " + g.name + " " + string.Join(", ", parts));
	}

	void ShowHud(IEnumerable<string> lines)
	{
		foreach (string l in lines)
			output.WriteLine("hud: " + l.Replace("\n", "\n     "));
	}

	void ShowState()
	{
		GameState s = GameState.TheState();
		if (s == null)
		{
			output.WriteLine("state: no GameState");
			return;
		}
		output.WriteLine($"state: user {s.userID}, stage {s.currentGameStage}, level {s.currentUserLevel}, score {s.score}, lives {s.lives}, outside {s.outsideOfTipi}, task {s.currentTask}");
		output.WriteLine($"state: herbs {s.herbHuntStage}, pits {s.pitJumpingStage}, buffalo {s.buffaloHuntStage}, berries {s.berryPickingStage}, horse {s.horseStealingStage}");
		output.WriteLine("state: inventory " + string.Join(", ", s.inventory.Select(i => i.item + "=" + i.quantity)));
		output.WriteLine("state: tasks " + string.Join(", ", s.tasks.Select(t => t.task + (t.completed ? " done" : "") + " (" + t.tries + ")")));
	}
}
