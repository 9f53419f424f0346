// Stand-in for Unity's own state, as the host sets and reads it: not Unity itself. The scene
// holds every GameObject made in play or edit; Player says whether play mode runs.
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;

namespace UnityStandIn
{
	public static class Scene
	{
		public static readonly List<GameObject> GameObjects = new List<GameObject>();
	}

	public static class Player
	{
		public static bool Playing;

		// A new session: an empty scene, no windows, no input, the default settings.
		public static void Reset()
		{
			Playing = false;
			Scene.GameObjects.Clear();
			EditorWindow.Open.Clear();
			EditorUtility.FilePanelAnswer = null;
			Gui.Pending.Clear();
			Gui.Pass.Clear();
			Input.Axes.Clear();
			Input.KeysHeld.Clear();
			Input.KeysDown.Clear();
			Input.ButtonsDown.Clear();
			Input.ButtonsUp.Clear();
			Input.mousePosition = Vector3.zero;
			Application.dataPath = Path.GetFullPath("Assets");
			Application.levelCount = 1;
			Application.LoadedLevel = -1;
			Screen.width = 1024;
			Screen.height = 768;
			Time.deltaTime = 0.02f;
			GUI.backgroundColor = Color.white;
			GUI.color = Color.white;
			Event.current = new Event();
		}
	}
}
