// Stand-in for Unity's immediate-mode GUI (UnityEngine): not Unity itself. Nothing is drawn:
// each control returns its value, or the change that the host queued for it, and is recorded
// (kind, text, value, background colour) in the pass for the host to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityStandIn;

namespace UnityEngine
{
	public enum EventType
	{
		mouseDown,
		Repaint,
		Used,
	}

	public class Event
	{
		public EventType type = EventType.Repaint;

		public static Event current = new Event();
	}

	public static class GUIUtility
	{
		public static int hotControl;
	}

	public enum FontStyle
	{
		Normal,
		Bold,
	}

	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit,
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyle
	{
		public FontStyle fontStyle;
		public bool richText;
		public bool wordWrap;

		public GUIStyle()
		{
		}

		// A copy of another style's settings.
		public GUIStyle(GUIStyle other)
		{
			fontStyle = other.fontStyle;
			richText = other.richText;
			wordWrap = other.wordWrap;
		}

		// About 7 pixels a character and a margin, one line high.
		public Vector2 CalcSize(GUIContent content)
		{
			return new Vector2(content.text.Length * 7 + 12, 21);
		}
	}

	public class GUISkin
	{
		readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();

		public GUIStyle textArea { get { return GetStyle("textarea"); } }

		public GUIStyle GetStyle(string styleName)
		{
			string strKey = styleName.ToLowerInvariant();
			if (!m_Styles.ContainsKey(strKey))
			{
				m_Styles[strKey] = new GUIStyle();
			}
			return m_Styles[strKey];
		}
	}

	public class GUILayoutOption
	{
		internal readonly string m_strText;

		internal GUILayoutOption(string strName, float fValue)
		{
			m_strText = strName + " " + fValue.ToString(CultureInfo.InvariantCulture);
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color backgroundColor = Color.white;
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return Gui.Draw("button", null, content.text, null, position.ToString()) != null;
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			Gui.Draw("texture", null, image.name + " " + image.width + "x" + image.height, null, position.ToString());
		}

		// The window's function runs at once, inside the pass.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Gui.Draw("window", null, text, null, clientRect.ToString());
			func(id);
			return clientRect;
		}

		public static void DragWindow()
		{
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption("width", width);
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption("height", height);
		}

		public static GUILayoutOption MaxWidth(float maxWidth)
		{
			return new GUILayoutOption("max width", maxWidth);
		}

		public static GUILayoutOption MaxHeight(float maxHeight)
		{
			return new GUILayoutOption("max height", maxHeight);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return Gui.Draw("button", null, text, null, Gui.Options(options)) != null;
		}

		public static void Box(string text, params GUILayoutOption[] options)
		{
			Gui.Draw("box", null, text, null, Gui.Options(options));
		}

		public static void Box(Texture image, params GUILayoutOption[] options)
		{
			Gui.Draw("box", null, image.name + " " + image.width + "x" + image.height, null, Gui.Options(options));
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Gui.Draw("label", null, text, null, Gui.Options(options));
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return Gui.Toggle("toggle", text, value, options);
		}

		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return Gui.Field("textarea", null, text, null, Gui.Options(options));
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			string strValue = Gui.Field("slider", null, value.ToString("0.####", CultureInfo.InvariantCulture), null, leftValue + " to " + rightValue);
			return Mathf.Clamp(float.Parse(strValue, CultureInfo.InvariantCulture), leftValue, rightValue);
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			Gui.RowLabel = null;
		}

		public static void BeginHorizontal(string style, params GUILayoutOption[] options)
		{
			Gui.RowLabel = null;
		}

		public static void EndHorizontal()
		{
			Gui.RowLabel = null;
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void BeginVertical(string style, params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			return GUI.Window(id, screenRect, func, text);
		}
	}
}

namespace UnityStandIn
{
	using UnityEngine;

	// One control drawn in a GUI pass, as the host prints it.
	public class GuiControl
	{
		public string Kind;
		public string Label;
		public string Text;
		public string Value;
		public string Area;
		public Color Background;

		public override string ToString()
		{
			string str = Kind + (Text == null ? "" : " \"" + Text + "\"") + (Label == null || Label == Text ? "" : " [" + Label + "]");
			str += (Value == null ? "" : " = " + Value.Replace("\n", "\\n")) + (Area == null ? "" : " " + Area);
			Color w = Color.white;
			if (Background.r != w.r || Background.g != w.g || Background.b != w.b || Background.a != w.a)
			{
				str += " bg " + Background;
			}
			return str;
		}
	}

	// A click (by the text a control shows) or a set (by a field's label) that the host queued for
	// the next pass: the Nth control that matches takes it.
	public class GuiAction
	{
		public bool Click;
		public string Key;
		public int Nth = 1;
		public string Value;
		internal int m_iSeen;

		public override string ToString()
		{
			return (Click ? "click " : "set ") + Key + (Nth > 1 ? " #" + Nth : "") + (Click ? "" : " = " + Value);
		}
	}

	public static class Gui
	{
		public static List<GuiControl> Pass = new List<GuiControl>();
		public static List<GuiAction> Pending = new List<GuiAction>();
		internal static string RowLabel;

		public static void BeginPass()
		{
			Pass = new List<GuiControl>();
			RowLabel = null;
			foreach (GuiAction action in Pending)
			{
				action.m_iSeen = 0;
			}
		}

		// The actions that no control took, which are dropped.
		public static List<GuiAction> EndPass()
		{
			List<GuiAction> lsMissed = Pending;
			Pending = new List<GuiAction>();
			return lsMissed;
		}

		// Starts a new block (a window or an inspector) with no row label.
		public static void BeginBlock()
		{
			RowLabel = null;
		}

		internal static string Options(GUILayoutOption[] options)
		{
			if (options == null || options.Length == 0)
			{
				return null;
			}
			return "(" + string.Join(", ", Array.ConvertAll(options, o => o.m_strText)) + ")";
		}

		// Records a control and returns the action that it takes, if any. A field with no label of
		// its own goes by the label before it in its row, else by its kind.
		internal static GuiAction Draw(string strKind, string strLabel, string strText, string strValue, string strArea)
		{
			bool bField = strValue != null;
			if (strLabel != null)
			{
				RowLabel = strLabel;
			}
			GuiControl control = new GuiControl();
			control.Kind = strKind;
			control.Text = strText;
			control.Label = bField ? (strLabel ?? RowLabel ?? strKind) : null;
			control.Value = strValue;
			control.Area = strArea;
			control.Background = GUI.backgroundColor;
			Pass.Add(control);
			bool bClickable = strKind == "button" || strKind == "toggle" || strKind == "foldout";
			GuiAction taken = null;
			foreach (GuiAction action in Pending)
			{
				bool bMatch = action.Click ? (bClickable && strText == action.Key) : (bField && control.Label == action.Key);
				if (bMatch && ++action.m_iSeen == action.Nth && taken == null)
				{
					taken = action;
				}
			}
			if (taken != null)
			{
				Pending.Remove(taken);
				if (Event.current.type == EventType.mouseDown)
				{
					Event.current.type = EventType.Used;
				}
			}
			return taken;
		}

		// A field: its value, or the one that the host set for it.
		internal static string Field(string strKind, string strLabel, string strValue, string strText, string strArea)
		{
			GuiAction action = Draw(strKind, strLabel, strText, strValue ?? "", strArea);
			if (action == null)
			{
				return strValue;
			}
			Pass[Pass.Count - 1].Value = action.Value;
			return action.Value;
		}

		// A toggle or foldout: a click flips it, a set gives it true or false.
		internal static bool Toggle(string strKind, string strText, bool bValue, GUILayoutOption[] options)
		{
			GuiAction action = Draw(strKind, strText, strText, bValue ? "on" : "off", Options(options));
			if (action == null)
			{
				return bValue;
			}
			bool bNew = action.Click ? !bValue : (action.Value == "on" || bool.Parse(action.Value == "off" ? "false" : action.Value));
			Pass[Pass.Count - 1].Value = bNew ? "on" : "off";
			return bNew;
		}

		internal static void Label(string strKind, string strText)
		{
			Draw(strKind, null, strText, null, null);
			RowLabel = strText;
		}
	}
}
