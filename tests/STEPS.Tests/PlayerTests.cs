/*
 * The tests play a new project, or PlaybackTests.Play when tracking data is needed. They work the
 * player's GUI with mouse and click commands, then read it back from print. Control picks one
 * printed control line, and the colour at its end, Green or Yellow, shows which option is on; Open
 * is the way into a submenu. Steps are followed by a frame or two so the GUI draws the state a
 * click produced before it is printed.
 */
using STEPS;
using UnityEngine;
using Xunit;

namespace STEPS.Tests
{
	// The player's menu, control panel and camera navigation, worked with the mouse and keys.
	public class PlayerTests
	{
		/// <summary>
		/// The printed background of a control that is on or shown.
		/// </summary>
		internal const string Green = "bg RGBA(0, 1, 0, 1)";
		/// <summary>
		/// The printed background of the Play or Pause button in effect, and of a camera button.
		/// </summary>
		const string Yellow = "bg RGBA(1, 0.922, 0.016, 1)";

		internal static STEPS_Scene Start(Session session)
		{
			STEPS_Scene scene = session.NewProject();
			session.Run("play", "frames 1");
			return scene;
		}

		// The line that print shows for the control whose text starts so.
		internal static string Control(Session session, string strStart)
		{
			string strPrinted = session.Run("print");
			// Controls are printed indented by two spaces, so the match includes the newline
			// before them.
			int iAt = strPrinted.IndexOf("\n  " + strStart);
			// Adding 3 skips the newline and the two spaces; null means no such control is drawn.
			return iAt < 0 ? null : strPrinted.Substring(iAt + 3).Split('\n')[0];
		}

		// The right button shows the menu, and then a submenu picked from it.
		internal static void Open(Session session, string strMenu)
		{
			// Right button down and up toggles the menu; then the submenu is clicked, and two
			// frames let it appear.
			session.Run("mouse 1 down", "frames 1", "mouse 1 up", "click " + strMenu, "frames 2");
		}

		[Fact]
		public void Menu_RightClickTogglesItAndALeftClickOnNothingClosesTheSubmenu()
		{
			using Session session = new Session();
			Start(session);
			Assert.Null(Control(session, "button \"Navigation\""));
			Open(session, "Navigation");
			Assert.NotNull(Control(session, "button \"Free\""));

			// A left click on no control closes the submenu but leaves the menu open.
			session.Run("mouse 0 down", "frames 1", "mouse 0 up", "frames 1");
			Assert.Null(Control(session, "button \"Free\""));
			Assert.NotNull(Control(session, "button \"Navigation\""));
			session.Run("mouse 1 down", "frames 1", "mouse 1 up", "frames 1");
			Assert.Null(Control(session, "button \"Navigation\""));
		}

		[Fact]
		public void Scene_IsShownWithMoreThanOneLevelAndLoadsTheLevelChosen()
		{
			using Session session = new Session();
			Start(session);
			Open(session, "Navigation");
			Assert.Null(Control(session, "button \"Scene\""));
			// With one level there is no Scene button; levels 3 brings it, and Scene 3 loads level
			// index 2, counting from 0.
			session.Run("levels 3", "frames 1", "click Scene", "frames 1", "click Scene 3", "frames 1");
			Assert.Equal(2, Application.LoadedLevel);
		}

		[Fact]
		public void Navigation_SwitchesBetweenFreeAndOrbitWithTheCurrentOneGreen()
		{
			using Session session = new Session();
			Start(session);
			Open(session, "Navigation");
			// Orbit is the mode at start.
			Assert.EndsWith(Green, Control(session, "button \"Orbit\""));
			session.Run("click Free", "frames 2");
			Assert.EndsWith(Green, Control(session, "button \"Free\""));
			Assert.DoesNotContain("bg", Control(session, "button \"Orbit\""));
			Assert.Equal(CameraMove.eCameraModes.CM_FREE, Camera.main.GetComponent<CameraMove>().GetMode());
		}

		[Fact]
		public void Groups_AreGreenWhenShownRedWhenHiddenAndAClickFlipsThem()
		{
			using Session session = new Session();
			STEPS_Scene scene = Start(session);
			// The group's object starts active, so its button is green.
			scene.m_Groups.Add(new STEPSUI_Group("Roof", new GameObject("Roof")));
			Open(session, "Groups");
			Assert.EndsWith(Green, Control(session, "button \"Roof\""));
			// The click hides the object and turns the button red.
			session.Run("click Roof", "frames 2");
			Assert.False(scene.m_Groups[0].m_Object.activeSelf);
			Assert.EndsWith("bg RGBA(1, 0, 0, 1)", Control(session, "button \"Roof\""));
		}

		[Fact]
		public void Cameras_AClickPutsTheMainCameraOnThatView()
		{
			using Session session = new Session();
			STEPS_Scene scene = Start(session);
			Camera top = new GameObject("Top").AddComponent<Camera>();
			top.transform.position = new Vector3(1, 50, 2);
			top.transform.rotation = Quaternion.Euler(90, 0, 0);
			scene.m_Cameras.Add(new STEPSUI_Camera("Top", top, true));
			Open(session, "Navigation");
			// Here the camera list is reached in Free mode.
			session.Run("click Free", "frames 1", "click Cameras", "frames 1");
			Assert.EndsWith(Yellow, Control(session, "button \"Top\""));
			session.Run("click Top", "frames 2");
			// The main camera takes the chosen camera's position and rotation.
			Assert.Equal(new Vector3(1, 50, 2), Camera.main.transform.position);
			Assert.Equal(90, Camera.main.transform.eulerAngles.x, 3);
		}

		[Fact]
		public void InfosHelpAndExit_OpenTheirWindowsCloseThemAndQuit()
		{
			using Session session = new Session();
			STEPS_Scene scene = Start(session);
			scene.m_strProjectInformation = "Platform 4";
			Open(session, "Infos");
			session.Run("click Project Information", "frames 2");
			// The window shows the scene's project text in a textarea.
			Assert.Contains("Platform 4", Control(session, "textarea"));
			session.Run("click Close", "frames 2");
			Assert.Null(Control(session, "window \"Project Information\""));

			session.Run("click Help", "frames 2");
			Assert.Contains("(Orbit Mode)", Control(session, "textarea"));
			session.Run("click Close", "frames 2");
			Assert.Null(Control(session, "window \"Help\""));
			// Exit leaves play mode.
			session.Run("click Exit", "frames 1");
			Assert.Contains("Play mode: off", session.Run("print"));
		}

		[Fact]
		public void ControlPanel_TimeMarksTogglesAndTheSlider()
		{
			using Session session = new Session();
			STEPS_Scene scene = PlaybackTests.Play(session);
			// Play ends at frame 1 and two more steps reach frame 3, 1.5 s in, which is printed as
			// 00 : 01.
			session.Run("frames 2 0.5");
			Assert.Equal("label \"Current Time Frame: 00 : 01\"", Control(session, "label \"Current"));
			Assert.EndsWith(Yellow, Control(session, "button \"Play\""));
			// Each click gets zero-length frames, so the time does not move while the buttons
			// change.
			session.Run("click Pause", "frames 2 0");
			Assert.EndsWith(Yellow, Control(session, "button \"Pause\""));
			session.Run("click Stop", "frames 2 0");
			Assert.DoesNotContain("bg", Control(session, "button \"Play\""));
			Assert.DoesNotContain("bg", Control(session, "button \"Pause\""));

			// Animated Characters brings models named Woman and Man. The slider set to 1 moves
			// back to frame 1, where the first person stands at (1, 0, 11). The transparency
			// toggles set the alpha of vehicles and lifts to 0.3.
			session.Run("click Animated Characters", "click Transparent Vehicles", "click Transparent Lifts", "set slider = 1", "frames 2 0");
			Assert.Equal(new Vector3(1, 0, 11), GameObject.Find("Woman 1").transform.position);
			Assert.NotNull(GameObject.Find("Man 2"));
			Assert.Equal(0.3f, scene.m_Vehicles[100].m_Elements[5].GetSubGameObject().GetComponent<Renderer>().material.color.a);
			Assert.Equal(0.3f, scene.m_Lifts[7].GetSubGameObject().GetComponent<Renderer>().material.color.a);
			// Clicking the toggles again restores alpha 1.
			session.Run("click Transparent Vehicles", "click Transparent Lifts", "frames 1");
			Assert.Equal(1f, scene.m_Lifts[7].GetSubGameObject().GetComponent<Renderer>().material.color.a);
			Assert.Equal(1f, scene.m_Vehicles[100].m_Elements[5].GetSubGameObject().GetComponent<Renderer>().material.color.a);
		}

		[Fact]
		public void Logo_IsDrawnAtTheTopRightWhenThereIsOne()
		{
			using Session session = new Session();
			Start(session);
			Assert.Null(Control(session, "texture"));
			// The logo is written after play has started and shows on the next frame.
			session.Write("Resources/Logo.asset", new Texture2D(220, 110).EncodeToPNG());
			session.Run("frames 1");
			// The 220x110 image is drawn at half size, 110x55.
			Assert.Equal("texture \"Logo 220x110\" (x:896, y:18, width:110, height:55)", Control(session, "texture"));
		}
	}
}
