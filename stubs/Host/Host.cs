// Stand-in for the Unity editor and player: not Unity itself. It reads commands, one a line, and
// drives the project's scripts as Unity would: [MenuItem] methods, editor windows, the inspector
// of the selected GameObject, file panel answers, play mode (Start before the first Update;
// Update, LateUpdate and OnGUI each frame), input and settings; `print` shows the scene tree and
// the controls of the last GUI pass. The commands are listed in README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace StepsHost
{
	public class Host
	{
		static readonly Assembly s_Scripts = typeof(STEPS.STEPS_Import).Assembly;

		readonly TextWriter m_Out;
		readonly HashSet<MonoBehaviour> m_Started = new HashSet<MonoBehaviour>();
		readonly Dictionary<Component, Editor> m_Inspectors = new Dictionary<Component, Editor>();
		readonly List<Action> m_NextFrameInput = new List<Action>();
		GameObject m_goSelected;

		// A new session of the editor: an empty scene and the default settings.
		public Host(TextWriter output)
		{
			m_Out = output;
			Player.Reset();
		}

		public void Run(TextReader reader)
		{
			string strLine;
			while ((strLine = reader.ReadLine()) != null)
			{
				Execute(strLine);
			}
		}

		public void Execute(string strLine)
		{
			strLine = strLine.Trim();
			if (strLine == "" || strLine.StartsWith("#"))
			{
				return;
			}
			m_Out.WriteLine("> " + strLine);
			int iSpace = strLine.IndexOf(' ');
			string strCommand = iSpace < 0 ? strLine : strLine.Substring(0, iSpace);
			string strRest = iSpace < 0 ? "" : strLine.Substring(iSpace + 1).Trim();
			string[] arrWords = strRest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (strCommand)
				{
				case "menu":
					Menu(strRest);
					break;
				case "select":
					m_goSelected = GameObject.Find(strRest);
					if (m_goSelected == null)
					{
						m_Out.WriteLine("no active GameObject named " + strRest);
					}
					break;
				case "file":
					EditorUtility.FilePanelAnswer = Path.GetFullPath(strRest);
					break;
				case "click":
					Gui.Pending.Add(Action(true, strRest, null));
					break;
				case "set":
					int iEquals = strRest.IndexOf('=');
					Gui.Pending.Add(Action(false, strRest.Substring(0, iEquals).Trim(), strRest.Substring(iEquals + 1).Trim()));
					break;
				case "play":
					Player.Playing = true;
					m_Started.Clear();
					break;
				case "frames":
					float fSeconds = arrWords.Length > 1 ? Number(arrWords[1]) : 0.02f;
					for (int i = int.Parse(arrWords[0]); i > 0; i--)
					{
						Frame(fSeconds);
					}
					break;
				case "mouse":
					Mouse(arrWords);
					break;
				case "axis":
					Input.Axes[string.Join(" ", arrWords.Take(arrWords.Length - 1))] = Number(arrWords.Last());
					break;
				case "key":
					KeyCode key = Enum.Parse<KeyCode>(arrWords[0]);
					bool bKeyDown = arrWords[1] == "down";
					m_NextFrameInput.Add(() =>
					{
						if (bKeyDown)
						{
							Input.KeysHeld.Add(key);
							Input.KeysDown.Add(key);
						}
						else
						{
							Input.KeysHeld.Remove(key);
						}
					});
					break;
				case "screen":
					Screen.width = int.Parse(arrWords[0]);
					Screen.height = int.Parse(arrWords[1]);
					break;
				case "levels":
					Application.levelCount = int.Parse(arrWords[0]);
					break;
				case "data":
					Application.dataPath = Path.GetFullPath(strRest);
					break;
				case "print":
					Print();
					break;
				default:
					m_Out.WriteLine("unknown command: " + strCommand);
					break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				m_Out.WriteLine("bad command: " + strLine);
			}
		}

		static float Number(string strValue)
		{
			return float.Parse(strValue, CultureInfo.InvariantCulture);
		}

		// "TEXT" or "TEXT #N": the Nth control that matches.
		static GuiAction Action(bool bClick, string strKey, string strValue)
		{
			GuiAction action = new GuiAction();
			action.Click = bClick;
			action.Value = strValue;
			int iHash = strKey.LastIndexOf(" #");
			int iNth;
			if (iHash > 0 && int.TryParse(strKey.Substring(iHash + 2), out iNth))
			{
				action.Nth = iNth;
				strKey = strKey.Substring(0, iHash);
			}
			action.Key = strKey;
			return action;
		}

		void Menu(string strPath)
		{
			foreach (MethodInfo method in s_Scripts.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
			{
				MenuItem item = method.GetCustomAttribute<MenuItem>();
				if (item != null && item.menuItem == strPath)
				{
					Call(null, method);
					return;
				}
			}
			m_Out.WriteLine("no menu item " + strPath);
		}

		// "mouse BUTTON down|up [X Y]", or "mouse move X Y", from the next frame on.
		void Mouse(string[] arrWords)
		{
			bool bMove = arrWords[0] == "move";
			int iButton = bMove ? -1 : int.Parse(arrWords[0]);
			string strState = bMove ? "" : arrWords[1];
			int iAt = bMove ? 1 : 2;
			bool bPosition = arrWords.Length >= iAt + 2;
			Vector3 vPosition = bPosition ? new Vector3(Number(arrWords[iAt]), Number(arrWords[iAt + 1]), 0) : Vector3.zero;
			m_NextFrameInput.Add(() =>
			{
				if (bPosition)
				{
					Input.mousePosition = vPosition;
				}
				if (strState == "down")
				{
					Input.ButtonsDown.Add(iButton);
				}
				else if (strState == "up")
				{
					Input.ButtonsUp.Add(iButton);
				}
			});
		}

		// One frame: in play the behaviours' Start (before their first Update), Update and
		// LateUpdate; then one GUI pass of the player's OnGUI, the editor windows and the
		// inspector.
		void Frame(float fSeconds)
		{
			Time.deltaTime = fSeconds;
			Input.KeysDown.Clear();
			Input.ButtonsDown.Clear();
			Input.ButtonsUp.Clear();
			m_NextFrameInput.ForEach(a => a());
			m_NextFrameInput.Clear();
			if (Player.Playing)
			{
				StartNew();
				ForEachBehaviour("Update");
				StartNew();
				ForEachBehaviour("LateUpdate");
			}
			Gui.BeginPass();
			// Unity calls OnGUI several times a frame, a Layout event first and then one for each
			// input or repaint event, but this stub runs one pass a frame: mouseDown when a button
			// went down this frame, Repaint otherwise.
			Event.current.type = Input.ButtonsDown.Count > 0 ? EventType.mouseDown : EventType.Repaint;
			if (Player.Playing)
			{
				ForEachBehaviour("OnGUI");
			}
			// Each open editor window, and below the inspector, is drawn every frame; Unity's
			// editor redraws them only on events or repaint requests.
			foreach (EditorWindow window in EditorWindow.Open.ToList())
			{
				Gui.BeginBlock();
				Call(window, "OnGUI");
			}
			if (m_goSelected != null)
			{
				foreach (Component component in m_goSelected.Components.ToList())
				{
					Editor editor = Inspector(component);
					if (editor != null)
					{
						Gui.BeginBlock();
						Call(editor, "OnInspectorGUI");
					}
				}
			}
			foreach (GuiAction action in Gui.EndPass())
			{
				m_Out.WriteLine("no control took: " + action);
			}
			// An answer from the file command that no panel used in this pass is reported and
			// dropped, so it lasts one frame, where Unity shows a modal dialog.
			if (EditorUtility.FilePanelAnswer != null)
			{
				m_Out.WriteLine("no file panel took: " + EditorUtility.FilePanelAnswer);
				EditorUtility.FilePanelAnswer = null;
			}
		}

		IEnumerable<MonoBehaviour> Behaviours()
		{
			return Scene.GameObjects.ToList().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.Components.OfType<MonoBehaviour>().ToList())
				.Where(b => b && b.enabled && b.gameObject.activeInHierarchy);
		}

		// Start for each behaviour that has not started, those added by a Start included.
		void StartNew()
		{
			List<MonoBehaviour> lsNew;
			while ((lsNew = Behaviours().Where(b => !m_Started.Contains(b)).ToList()).Count > 0)
			{
				foreach (MonoBehaviour behaviour in lsNew)
				{
					m_Started.Add(behaviour);
					Call(behaviour, "Start");
				}
			}
		}

		void ForEachBehaviour(string strMethod)
		{
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => m_Started.Contains(b)))
			{
				// Application.Quit in this stub ends play at once, so the behaviours after the
				// caller are skipped in this frame; Unity's editor ignores Application.Quit.
				if (Player.Playing)
				{
					Call(behaviour, strMethod);
				}
			}
		}

		// The [CustomEditor] inspector of a component, kept while the component lives.
		Editor Inspector(Component component)
		{
			if (!m_Inspectors.ContainsKey(component))
			{
				Type editorType = s_Scripts.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<CustomEditor>()?.InspectedType == component.GetType());
				Editor editor = editorType == null ? null : (Editor)Activator.CreateInstance(editorType);
				if (editor != null)
				{
					editor.target = component;
				}
				m_Inspectors[component] = editor;
			}
			return m_Inspectors[component];
		}

		void Call(object target, string strMethod)
		{
			MethodInfo method = target.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if (method != null)
			{
				Call(target, method);
			}
		}

		// As Unity's console, an exception in a script is printed and play goes on.
		void Call(object target, MethodInfo method)
		{
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException;
				m_Out.WriteLine("error in " + method.DeclaringType.Name + "." + method.Name + ": " + inner.GetType().Name + ": " + inner.Message);
			}
		}

		void Print()
		{
			m_Out.WriteLine("Play mode: " + (Player.Playing ? "on" : "off") + (Application.LoadedLevel < 0 ? "" : ", level " + Application.LoadedLevel + " loaded"));
			m_Out.WriteLine("Scene:");
			foreach (GameObject go in Scene.GameObjects.Where(g => g.transform.parent == null).ToList())
			{
				PrintTree(go.transform, "  ");
			}
			m_Out.WriteLine("GUI:");
			foreach (GuiControl control in Gui.Pass)
			{
				m_Out.WriteLine("  " + control);
			}
		}

		void PrintTree(Transform transform, string strIndent)
		{
			GameObject go = transform.gameObject;
			string strComponents = string.Join(", ", go.Components.Skip(1).Select(Describe));
			m_Out.WriteLine(strIndent + go.name + (go.activeSelf ? "" : " (inactive)") + " at " + transform.position + " rot " + transform.eulerAngles
				+ " scale " + transform.lossyScale + (strComponents == "" ? "" : ": " + strComponents));
			foreach (Transform child in transform.Children.ToList())
			{
				PrintTree(child, strIndent + "  ");
			}
		}

		static string Describe(Component component)
		{
			string strName = component.GetType().Name;
			if (component is Camera)
			{
				return strName + " fov " + ((Camera)component).fieldOfView.ToString(CultureInfo.InvariantCulture);
			}
			if (component is Rigidbody)
			{
				return strName + " velocity " + ((Rigidbody)component).velocity + " " + ((Rigidbody)component).constraints;
			}
			if (component is MeshFilter && ((MeshFilter)component).mesh != null)
			{
				Mesh mesh = ((MeshFilter)component).mesh;
				Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 vMax = vMin * -1;
				foreach (Vector3 v in mesh.vertices)
				{
					vMin = new Vector3(Math.Min(vMin.x, v.x), Math.Min(vMin.y, v.y), Math.Min(vMin.z, v.z));
					vMax = new Vector3(Math.Max(vMax.x, v.x), Math.Max(vMax.y, v.y), Math.Max(vMax.z, v.z));
				}
				string strSize = mesh.vertices.Length == 0 ? "" : " size " + (vMax - vMin);
				return strName + " " + mesh.vertices.Length + " vertices " + mesh.triangles.Length / 3 + " triangles" + strSize;
			}
			if (component is Renderer && ((Renderer)component).material != null)
			{
				Material material = ((Renderer)component).material;
				Texture texture = material.mainTexture;
				return strName + " " + material.shader?.name + " " + material.color + (texture == null ? "" : " texture " + texture.width + "x" + texture.height);
			}
			if (component is Behaviour && !((Behaviour)component).enabled)
			{
				return strName + " (disabled)";
			}
			return strName;
		}
	}
}
