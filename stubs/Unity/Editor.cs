// Stand-in for Unity's editor API (UnityEditor): not Unity itself. Editor windows and inspectors
// are opened and drawn by the host; the fields record into the host's GUI pass; the file panel
// answers what the host queued; assets are files under Application.dataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace UnityEditor
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MenuItem : Attribute
	{
		public readonly string menuItem;

		/// <summary>
		/// isValidateFunction and priority are dropped in this stub; Unity's MenuItem keeps them as
		/// validate and priority.
		/// </summary>
		public MenuItem(string itemName, bool isValidateFunction, int priority)
		{
			menuItem = itemName;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class CustomEditor : Attribute
	{
		public readonly Type InspectedType;

		public CustomEditor(Type inspectedType)
		{
			InspectedType = inspectedType;
		}
	}

	public class Editor : ScriptableObject
	{
		public Object target;

		/// <summary>
		/// The base body is empty here, unlike Unity, where base.OnInspectorGUI draws the default
		/// inspector.
		/// </summary>
		public virtual void OnInspectorGUI()
		{
		}
	}

	public class EditorWindow : ScriptableObject
	{
		// The windows open in the host, drawn in each GUI pass.
		public static readonly List<EditorWindow> Open = new List<EditorWindow>();

		public Vector2 minSize;

		/// <summary>
		/// utility and title are ignored here; Unity uses them for a utility window and its title.
		/// </summary>
		public static EditorWindow GetWindow(Type t, bool utility, string title)
		{
			EditorWindow window = Open.FirstOrDefault(w => w.GetType() == t);
			if (window == null)
			{
				window = (EditorWindow)Activator.CreateInstance(t);
				Open.Add(window);
			}
			return window;
		}
	}

	public static class EditorStyles
	{
		public static GUIStyle foldout = new GUIStyle();
	}

	public static class EditorUtility
	{
		// The answer that the host gave for the next file panel.
		public static string FilePanelAnswer;

		// No answer given is a cancel.
		public static string OpenFilePanel(string title, string directory, string extension)
		{
			string strAnswer = FilePanelAnswer ?? "";
			FilePanelAnswer = null;
			return strAnswer;
		}
	}

	public static class AssetDatabase
	{
		// "Assets/..." lies under Application.dataPath.
		static string FullPath(string path)
		{
			return Path.Combine(Application.dataPath, path.Substring("Assets/".Length));
		}

		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			string strPath = FullPath(assetPath);
			// Any type but Texture2D gives null here, whereas Unity loads assets of any type.
			if (!File.Exists(strPath) || type != typeof(Texture2D))
			{
				return null;
			}
			return Texture2D.FromFile(strPath, Path.GetFileNameWithoutExtension(strPath));
		}

		// A Texture2D is written as an image file.
		public static void CreateAsset(Object asset, string path)
		{
			string strPath = FullPath(path);
			Directory.CreateDirectory(Path.GetDirectoryName(strPath));
			// Unity saves the object in its own asset format; this stub writes PNG bytes and the
			// cast throws for anything not a Texture2D.
			File.WriteAllBytes(strPath, ((Texture2D)asset).EncodeToPNG());
		}

		public static bool DeleteAsset(string path)
		{
			string strPath = FullPath(path);
			if (!File.Exists(strPath))
			{
				return false;
			}
			File.Delete(strPath);
			return true;
		}

		// Nothing is cached, so there is nothing to refresh.
		public static void Refresh()
		{
		}
	}

	public static class EditorGUILayout
	{
		static float Number(string strValue)
		{
			return float.Parse(strValue, CultureInfo.InvariantCulture);
		}

		static string Text(float fValue)
		{
			return fValue.ToString(CultureInfo.InvariantCulture);
		}

		public static bool Foldout(bool foldout, string content)
		{
			return Gui.Toggle("foldout", content, foldout, null);
		}

		public static bool Foldout(bool foldout, string content, GUIStyle style)
		{
			return Foldout(foldout, content);
		}

		public static void PrefixLabel(string label)
		{
			Gui.Label("prefix", label);
		}

		public static void LabelField(string label, params GUILayoutOption[] options)
		{
			Gui.Label("label", label);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			GUILayout.BeginHorizontal(options);
		}

		public static void EndHorizontal()
		{
			GUILayout.EndHorizontal();
		}

		public static bool Toggle(bool value, params GUILayoutOption[] options)
		{
			return Gui.Toggle("toggle", null, value, options);
		}

		public static bool Toggle(string label, bool value, params GUILayoutOption[] options)
		{
			return Gui.Toggle("toggle", label, value, options);
		}

		public static int IntField(int value, params GUILayoutOption[] options)
		{
			return int.Parse(Gui.Field("intfield", null, value.ToString(), null, null));
		}

		public static float FloatField(string label, float value, params GUILayoutOption[] options)
		{
			return Number(Gui.Field("floatfield", label, Text(value), null, null));
		}

		public static string TextField(string label, string text, params GUILayoutOption[] options)
		{
			return Gui.Field("textfield", label, text, null, null);
		}

		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			return Gui.Field("textarea", null, text, null, null);
		}

		public static int Popup(string label, int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options)
		{
			string strShown = selectedIndex >= 0 && selectedIndex < displayedOptions.Length ? displayedOptions[selectedIndex] : null;
			return int.Parse(Gui.Field("popup", label, selectedIndex.ToString(), strShown, null));
		}

		// Set as "r,g,b,a".
		public static Color ColorField(Color value, params GUILayoutOption[] options)
		{
			string strValue = string.Join(",", new[] { value.r, value.g, value.b, value.a }.Select(Text));
			float[] arrParts = Gui.Field("colorfield", null, strValue, null, null).Split(',').Select(Number).ToArray();
			return new Color(arrParts[0], arrParts[1], arrParts[2], arrParts[3]);
		}

		// Set by a GameObject's name in the scene ("none" for none).
		public static Object ObjectField(Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options)
		{
			string strName = obj == null ? "none" : obj.name;
			string strValue = Gui.Field("objectfield", null, strName, objType.Name, null);
			if (strValue == strName)
			{
				return obj;
			}
			GameObject go = Scene.GameObjects.FirstOrDefault(g => g.name == strValue);
			if (go == null || objType == typeof(GameObject))
			{
				return go;
			}
			return go.Components.FirstOrDefault(c => objType.IsInstanceOfType(c));
		}
	}
}
