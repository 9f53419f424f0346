/*
 * Play builds a project whose people, vehicle and lift data each come from their own tracking
 * event file, picked through the editor. It then runs any extra settings and enters play for one
 * 0.5 s frame. The tests read positions, frame numbers and colours that rest on the per-frame
 * positions written in Play, where a file value (x, y, z) shows in the scene at (x, z, y).
 */
using System.Linq;
using STEPS;
using UnityEngine;
using Xunit;

namespace STEPS.Tests
{
	// STEPS_Import in play: people, vehicles and lifts from the files picked in the inspector.
	public class PlaybackTests
	{
		// People 1 and 2 (types 10 and 20), a vehicle of element 5 (type 1) and lift 7, over four
		// frames of 0.5 s; the first frame of play advances the time by one frame.
		internal static STEPS_Scene Play(Session session, params string[] arrSettings)
		{
			STEPS_Scene scene = session.NewProject();
			string strPeople = session.Write("people.ste", Bin.Ste(0x01000001, 4, b =>
			{
				// In frame k, person 1 is at (k, 10+k, 0) and person 2 at (5, 5, k).
				b.I(2, 1, 0, 0, 0, 2, 0, 0, 0).I(2, 10, 1, 1, 0, 20, 1, 2, 0).I(8);
				for (int k = 0; k < 4; k++)
				{
					b.I(1).F(k, 10 + k, 0).I(2).F(5, 5, k);
				}
			}, (10, "Visitors", Color.red), (20, "Staff", Color.green)));
			string strVehicles = session.Write("vehicles.ste", Bin.Ste(0x01000001, 4, b =>
			{
				// Element 5 of vehicle 100 uses type 1, sized by (10, 2.5, 3), and moves to (4k,
				// 15, 0).
				b.I(1, 1).F(10, 2.5f, 3).I(1, 100, 1, 5, 1).I(4);
				for (int k = 0; k < 4; k++)
				{
					b.I(5).F(4 * k, 15, 0);
				}
			}));
			string strLifts = session.Write("lifts.ste", Bin.Ste(0x01000001, 4, b =>
			{
				// Lift 7 is sized by (2, 2.5, 3) and moves to (25, 5, 3k).
				b.I(1, 7).F(2, 2.5f, 3).I(0).I(4);
				for (int k = 0; k < 4; k++)
				{
					b.I(7).F(25, 5, 3 * k);
				}
			}));
			// Separate Data is turned on for vehicles and lifts before their ... buttons, #2 and
			// #3, are clicked.
			session.Run("click +", "set Speed = 1", "click Separate Data #1", "click Separate Data #2", "frames 1",
				"click ...", "file " + strPeople, "frames 1", "click ... #2", "file " + strVehicles, "frames 1", "click ... #3", "file " + strLifts, "frames 1");
			// Extra settings are applied before play starts.
			session.Run(arrSettings);
			session.Run("play", "frames 1 0.5");
			return scene;
		}

		static Vector3 At(string strName)
		{
			return GameObject.Find(strName).transform.position;
		}

		[Fact]
		public void People_StandAtTheirPositionForEachFrameWithYAndZSwapped()
		{
			using Session session = new Session();
			Play(session);
			// At frame 1, person 1's (1, 11, 0) becomes (1, 0, 11) and person 2's (5, 5, 1)
			// becomes (5, 1, 5); the box sits 0.8 above its character.
			Assert.Equal(new Vector3(1, 0, 11), At("Character 1"));
			Assert.Equal(new Vector3(5, 1, 5), At("Character 2"));
			Assert.Equal(new Vector3(1, 0.8f, 11), At("Box 1"));

			// One more 0.5 s frame reaches frame 2, one second in.
			Assert.Contains("Current Time Frame: 00 : 01", session.Run("frames 1 0.5", "print"));
			Assert.Equal(new Vector3(2, 0, 12), At("Character 1"));
		}

		[Fact]
		public void EndFrame_LoopsBackToTheStartWhenLoopIsOnElseStops()
		{
			using Session session = new Session();
			STEPS_Scene scene = Play(session);
			// Frame 1 plus 2 steps gives 3, the last frame; the next step wraps to 0 while loop is
			// on.
			session.Run("frames 2 0.5");
			Assert.Equal(3, scene.GetCurrentTimeFrame());
			session.Run("frames 1 0.5");
			Assert.Equal(0, scene.GetCurrentTimeFrame());
			Assert.Equal(new Vector3(0, 0, 10), At("Character 1"));

			// The click turns loop off, so four more steps stop at frame 3.
			session.Run("click Loop", "frames 4 0.5");
			Assert.Equal(3, scene.GetCurrentTimeFrame());
			Assert.True(scene.GetStopped());
			Assert.Equal(new Vector3(3, 0, 13), At("Character 1"));
		}

		[Fact]
		public void PauseAndStop_HoldTheFrameAndPlayGoesOn()
		{
			using Session session = new Session();
			STEPS_Scene scene = Play(session);
			// A zero-length frame lets the click take effect without moving the time.
			session.Run("click Pause", "frames 1 0", "frames 2 0.5");
			Assert.Equal(1, scene.GetCurrentTimeFrame());
			session.Run("click Play", "frames 1 0", "frames 1 0.5");
			Assert.Equal(2, scene.GetCurrentTimeFrame());
			// Stop holds the frame just as Pause does.
			session.Run("click Stop", "frames 1 0", "frames 2 0.5");
			Assert.Equal(2, scene.GetCurrentTimeFrame());
		}

		[Fact]
		public void VehicleElementsAndLifts_AreBuiltWithTheirSizesAndMove()
		{
			using Session session = new Session();
			STEPS_Scene scene = Play(session);
			VehicleElement element = (VehicleElement)scene.m_Vehicles[100].m_Elements[5];
			Assert.Equal(10, element.m_VehicleElementType.m_fLength);
			Assert.Equal(new Vector3(2.5f, 3, 10), element.GetSubGameObject().transform.localScale);
			// At frame 1, (4, 15, 0) becomes (4, 0, 15).
			Assert.Equal(new Vector3(4, 0, 15), At("Vehicle Element 5"));
			Assert.Equal(new Vector3(2.5f, 3, 2), scene.m_Lifts[7].GetSubGameObject().transform.localScale);
			// At frame 1, (25, 5, 3) becomes (25, 3, 5).
			Assert.Equal(new Vector3(25, 3, 5), At("Lift 7"));
		}

		[Fact]
		public void People_TakeTheirTypesColour()
		{
			using Session session = new Session();
			Play(session);
			Assert.Equal(Color.red, GameObject.Find("Box 1").GetComponent<Renderer>().material.color);
			Assert.Equal(Color.green, GameObject.Find("Box 2").GetComponent<Renderer>().material.color);
			// A colour changed during play reaches the box after the frames that follow.
			session.Run("set Staff = 0,0,1,1", "frames 1", "frames 1");
			Assert.Equal(new Color(0, 0, 1, 1), GameObject.Find("Box 2").GetComponent<Renderer>().material.color);
		}

		[Fact]
		public void MainCamera_IsMadeWithCameraMoveAndTheDefaultCamerasView()
		{
			using Session session = new Session();
			STEPS_Scene scene = session.NewProject();
			GameObject goView = new GameObject("View");
			goView.AddComponent<Camera>().fieldOfView = 40;
			goView.transform.rotation = Quaternion.Euler(20, 30, 0);
			// The third argument marks View as the default camera, whose field of view and yaw the
			// main camera is expected to take.
			scene.m_Cameras.Add(new STEPSUI_Camera("View", goView.GetComponent<Camera>(), true));
			session.Run("play", "frames 1");

			Camera main = Camera.main;
			Assert.Equal("Main Camera", main.name);
			Assert.NotNull(main.GetComponent<CameraMove>());
			Assert.Equal(40, main.fieldOfView);
			Assert.Equal(30, main.transform.eulerAngles.y, 3);
			Assert.NotNull(GameObject.Find("People Manager").GetComponent<STEPS_GUI>());
		}
	}
}
