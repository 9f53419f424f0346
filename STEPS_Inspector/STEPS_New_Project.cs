/*
 * Editor window from the Window menu whose one button clears every active GameObject in the scene,
 * creates a People Manager holding STEPS_Import, and deletes the Logo asset.
 */
using UnityEditor;
using UnityEngine;

using STEPS;

namespace STEPS_Inspector{
	public class STEPS_New_Project : EditorWindow {
		[MenuItem("Window/New STEPS Project", false, 1000)]
		public static void ShowWindow() {
			STEPS_New_Project steps = (STEPS_New_Project)GetWindow(typeof(STEPS_New_Project), true, "New STEPS Project");
			steps.minSize = new Vector2(600, 300);
		}
		void OnGUI() {
			if (GUILayout.Button ("Reset Scene")) {
				GameObject[] gameObjects = (GameObject[])FindObjectsOfType (typeof(GameObject));
				for (int i = 0; i < gameObjects.Length ;i++) {
					// DestroyImmediate is used because deferred Destroy cannot be called in edit
					// mode.
					DestroyImmediate(gameObjects[i].gameObject);
				}
				GameObject peopleManager = new GameObject();
				peopleManager.name = "People Manager";
				peopleManager.AddComponent<STEPS_Import>();
				AssetDatabase.DeleteAsset("Assets/Resources/Logo.asset");
			}
		}
	}
}
