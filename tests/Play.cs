// Runs commands through the example's scene and command runner, as a user would type them, and
// gives back what they printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
	readonly StringWriter output = new StringWriter();
	public readonly Runner Runner;

	/// <summary>The scripts' static fields as a new process has them; each run starts from these, as a
	/// new start of the game would.</summary>
	static readonly List<(FieldInfo field, object value)> freshStatics = typeof(GameState).Assembly.GetTypes()
		.Where(t => t.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(t))
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, f.GetValue(null))).ToList();

	public Play()
	{
		foreach (var (field, value) in freshStatics)
			field.SetValue(null, value);
		Runner = new Runner(output);
	}

	/// <summary>Runs the lines and returns what they printed.</summary>
	public string Do(params string[] lines)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string line in lines)
			Runner.Execute(line);
		return output.ToString().Substring(start);
	}

	/// <summary>New Game, a user signed in and the 3D world shown, with the start text closed.</summary>
	public string NewGame(string user = "bob") => Do(
		"button New Game",
		"page WebPlayerMessage {\"messageID\":\"NewUser\",\"username\":\"" + user + "\"}",
		"page WebPlayerMessage {\"messageID\":\"ShowingGamePlayer\"}",
		"press return");

	public static string Message(string id, string rest = "") =>
		"page WebPlayerMessage {\"messageID\":\"" + id + "\"" + rest + "}";

	public GameState State => GameState.TheState();

	public string All => output.ToString();

	public void Dispose() => Runner.Dispose();
}
