// Stand-in for the Unity engine's keyboard and mouse input (Input, KeyCode, Event); not the real
// engine. The host presses, holds and releases keys and sets axes; a key pressed is "down" for the
// frame that follows. Axes are read from the keys as the project's input settings name them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Return, KeypadEnter, Question, Slash, Space, LeftShift, RightShift, LeftControl,
		UpArrow, DownArrow, LeftArrow, RightArrow, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> releaseAfterFrame = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axisOverride = new Dictionary<string, float>();
		static bool mouseDown, mouseHeld;
		internal static char typedCharacter;

		/// <summary>Axis name to the keys that give it -1 and +1 (the project's input settings).</summary>
		static readonly Dictionary<string, (KeyCode[] minus, KeyCode[] plus)> axes = new Dictionary<string, (KeyCode[], KeyCode[])>
		{
			["Horizontal"] = (new[] { KeyCode.A, KeyCode.LeftArrow }, new[] { KeyCode.D, KeyCode.RightArrow }),
			["Vertical"] = (new[] { KeyCode.S, KeyCode.DownArrow }, new[] { KeyCode.W, KeyCode.UpArrow }),
			["Aim Horizontal"] = (new[] { KeyCode.J }, new[] { KeyCode.L }),
			["Aim Vertical"] = (new[] { KeyCode.K }, new[] { KeyCode.I }),
			["Fire1"] = (new KeyCode[0], new[] { KeyCode.LeftControl }),
			["Jump"] = (new KeyCode[0], new[] { KeyCode.Space }),
		};

		/// <summary>The engine's name of a key: "a", "up", "left shift", "return", "1", "?"...</summary>
		public static KeyCode KeyFromName(string name)
		{
			switch (name)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": case "shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": case "ctrl": return KeyCode.LeftControl;
				case "return": return KeyCode.Return;
				case "enter": return KeyCode.KeypadEnter;
				case "space": return KeyCode.Space;
				case "?": return KeyCode.Question;
				case "/": return KeyCode.Slash;
			}
			if (name.Length == 1 && char.IsDigit(name[0]))
				return (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + name);
			return Enum.TryParse(name, true, out KeyCode k) && name.Length == 1 ? k : KeyCode.None;
		}

		public static void Press(KeyCode key)
		{
			Hold(key);
			releaseAfterFrame.Add(key);
		}

		public static void Hold(KeyCode key)
		{
			if (held.Add(key))
				down.Add(key);
			if (key == KeyCode.Question)
				typedCharacter = '?';
		}

		public static void Release(KeyCode key)
		{
			if (held.Remove(key))
				up.Add(key);
		}

		public static void SetAxis(string axis, float value) => axisOverride[axis] = value;

		public static void ClickMouse()
		{
			mouseDown = true;
			mouseHeld = true;
		}

		/// <summary>Lets every key, axis and button go, for a new run.</summary>
		internal static void Reset()
		{
			held.Clear();
			releaseAfterFrame.Clear();
			axisOverride.Clear();
			EndFrame();
		}

		/// <summary>Ends the frame's key-down and key-up events and lets pressed keys go.</summary>
		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			typedCharacter = '\0';
			mouseDown = false;
			foreach (KeyCode k in releaseAfterFrame.ToList())
				Release(k);
			releaseAfterFrame.Clear();
			mouseHeld = false;
		}

		internal static KeyCode FirstDown => down.Count > 0 ? down.First() : KeyCode.None;

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyDown(string name) => down.Contains(KeyFromName(name));
		public static bool GetKeyUp(string name) => up.Contains(KeyFromName(name));
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetButton(string name) => GetAxis(name) != 0;

		public static float GetAxis(string name)
		{
			if (axisOverride.TryGetValue(name, out float v) && v != 0)
				return v;
			if (name == "Fire1" && mouseHeld)
				return 1;
			if (!axes.TryGetValue(name, out var keys))
				return 0;
			return (keys.plus.Any(held.Contains) ? 1 : 0) - (keys.minus.Any(held.Contains) ? 1 : 0);
		}
	}

	/// <summary>The GUI event of the frame: the key pressed in it and the character typed.</summary>
	public class Event
	{
		public KeyCode keyCode;
		public char character;

		public static Event current { get; internal set; }
	}
}
