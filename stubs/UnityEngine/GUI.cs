// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, Texture);
// not the real engine. Nothing is drawn: each frame's labels, boxes, buttons, fields and windows are
// recorded as lines of text for the host, a button returns true in the frame after the host clicks
// its label, and text the host types goes into the first text field drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public enum TextAnchor { MiddleCenter }

	public class GUIStyle
	{
		public string name = string.Empty;
		public TextAnchor alignment;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { name = other.name; alignment = other.alignment; }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in customStyles)
				if (s.name == styleName)
					return s;
			Debug.LogError("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle { name = styleName };
		}
	}

	public class GUILayoutOption
	{
	}

	public static class GUI
	{
		static List<string> frame = new List<string>();
		static string click, typed, nextControlName, focused;
		static int clickNth;

		public delegate void WindowFunction(int id);

		/// <summary>The engine's built-in skin until a script sets its own.</summary>
		public static GUISkin skin = new GUISkin { name = "built-in" };

		/// <summary>What the last frame drew, one line an element.</summary>
		public static IReadOnlyList<string> Drawn { get; private set; } = new List<string>();

		/// <summary>The host clicks the button or toggle with this label in the next frame (the nth one drawn with it).</summary>
		public static void Click(string label, int nth = 1)
		{
			click = label;
			clickNth = nth;
		}

		/// <summary>The host types text into the text field of the next frame.</summary>
		public static void Type(string text) => typed = (typed ?? string.Empty) + text;

		internal static void BeginFrame()
		{
			frame = new List<string>();
			Event.current = new Event { keyCode = Input.FirstDown, character = Input.typedCharacter };
		}

		internal static void EndFrame()
		{
			Drawn = frame;
			if (click != null && !frame.Exists(line => line.EndsWith("[" + click + "]")))
				Debug.Log("(no button \"" + click + "\" on screen)");
			click = null;
			typed = null;
			Event.current = null;
		}

		internal static void Record(string line) => frame.Add(line);

		internal static bool Clicked(string label)
		{
			if (click != label || --clickNth > 0)
				return false;
			frame.Add("clicked [" + label + "]");
			click = null;
			return true;
		}

		internal static string Field(string text)
		{
			string controlName = nextControlName;
			nextControlName = null;
			if (typed != null)
			{
				text += typed;
				typed = null;
				focused = controlName;
			}
			Record("field: " + text);
			return text;
		}

		public static void Box(Rect position, Texture image) => Record("box: " + (image == null ? "" : image.name));
		public static void SetNextControlName(string name) => nextControlName = name;
		public static void FocusControl(string name) => focused = name;
		public static string GetNameOfFocusedControl() => focused ?? string.Empty;
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, Texture image) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption MaxWidth(float width) => new GUILayoutOption();
		public static GUILayoutOption MaxHeight(float height) => new GUILayoutOption();

		public static void Label(string text, params GUILayoutOption[] options) => GUI.Record("label: " + text);
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Label(text);
		public static void Label(string text, string style, params GUILayoutOption[] options) => GUI.Record(style.ToLower() + ": " + text);
		public static void Box(string text, params GUILayoutOption[] options) => GUI.Record("box: " + text);
		public static void Box(Texture image, params GUILayoutOption[] options) => GUI.Record("box: " + (image == null ? "" : image.name));

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Record("button: [" + text + "]");
			return GUI.Clicked(text);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			GUI.Record("toggle: " + (value ? "(x) " : "( ) ") + "[" + text + "]");
			return GUI.Clicked(text) ? !value : value;
		}

		public static string TextField(string text, params GUILayoutOption[] options) => GUI.Field(text);
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Field(text);

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
		{
			GUI.Record("window " + id + ":");
			func(id);
			return screenRect;
		}
	}
}
