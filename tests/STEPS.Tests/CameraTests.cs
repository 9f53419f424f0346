using STEPS;
using UnityEngine;
using Xunit;

namespace STEPS.Tests
{
	// CameraMove on the main camera, driven by the host's mouse, axes and keys.
	public class CameraTests
	{
		static Transform Start(Session session)
		{
			PlayerTests.Start(session);
			return Camera.main.transform;
		}

		static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		/// <summary>
		/// Drives the camera controller through scripted host commands queued with session.Run
		/// (mouse buttons and moves, axes, keys, clicks on menu buttons, frame counts), then checks
		/// the main camera's transform, field of view and added components. Each test opens its own
		/// Session and disposes it through using. Start hands back the camera, and Distance
		/// measures orbit radius and pan length as the length of the difference vector.
		/// </summary>
		[Fact]
		public void Orbit_LeftDragOrbitsWithPitchClampedMiddleDragPansAndTheWheelSetsTheDistance()
		{
			using Session session = new Session();
			Transform camera = Start(session);
			Assert.Equal(new Vector3(0, 0, -100), camera.position);
			session.Run("mouse 0 down", "axis Mouse X 2", "axis Mouse Y -10", "frames 1");
			// One frame of Mouse X 2 with the left button held is expected to turn the yaw by 10
			// degrees.
			Assert.Equal(10, camera.eulerAngles.y, 3);
			Assert.Equal(24, camera.eulerAngles.x, 3);
			session.Run("frames 2", "mouse 0 up", "axis Mouse X 0", "axis Mouse Y 0", "frames 1");
			// Two more frames of the same drag lift the pitch from 24 only to 50, which is the
			// clamp the test name refers to.
			Assert.Equal(50, camera.eulerAngles.x, 3);

			Transform target = GameObject.Find("People Manager").transform;
			session.Run("axis Mouse ScrollWheel -1", "frames 1");
			// The camera starts 100 from the People Manager, so one frame of wheel -1 is expected
			// to move it out to 110.
			Assert.Equal(110, Distance(camera.position, target.position), 3);
			session.Run("axis Mouse ScrollWheel 1", "frames 12");
			// If each frame took back the 10 that one frame added, twelve frames would pass zero,
			// so 10 is where the distance is expected to stop.
			Assert.Equal(10, Distance(camera.position, target.position), 3);

			session.Run("axis Mouse ScrollWheel 0", "mouse 2 down 512 384", "frames 1", "mouse move 612 384", "frames 1");
			Vector3 vRight = camera.right;
			// After a 100 pixel middle drag, the target's position measured along the camera's
			// right axis is below -1 while the orbit distance stays 10.
			Assert.True(target.position.x * vRight.x + target.position.y * vRight.y + target.position.z * vRight.z < -1);
			Assert.Equal(10, Distance(camera.position, target.position), 3);
		}

		[Fact]
		public void Free_KeysMoveWithCtrlAndShiftSpeedsDragsRotateAndPanAndTheWheelSetsTheFieldOfView()
		{
			using Session session = new Session();
			Transform camera = Start(session);
			// Opens the menu with a right click, then picks Navigation and Free in later frames so
			// each click meets its button in a GUI pass.
			session.Run("mouse 1 down", "frames 1", "mouse 1 up", "click Navigation", "frames 1", "click Free", "frames 1");
			session.Run("axis Vertical 1", "key LeftControl down", "frames 1");
			// With Ctrl held, one frame of Vertical 1 moves the camera 0.3 forward, from -100 to
			// -99.7.
			Assert.Equal(-99.7f, camera.position.z, 3);
			session.Run("key LeftControl up", "key LeftShift down", "frames 1", "axis Vertical 0", "key LeftShift up");
			// With Shift held, one frame moves 4.8, from -99.7 to -94.9.
			Assert.Equal(-94.9f, camera.position.z, 3);

			// 102.4 pixels is a tenth of the 1024 pixel screen width that Player.Reset sets, and
			// the drag is expected to turn the camera 10 degrees.
			session.Run("mouse 0 down 0 0", "frames 1", "mouse move 102.4 0", "frames 1", "mouse 0 up", "frames 1");
			Assert.Equal(10, camera.eulerAngles.y, 3);
			Vector3 vBefore = camera.position;
			session.Run("mouse 2 down 0 0", "frames 1", "mouse move 102.4 0", "frames 1", "mouse 2 up", "frames 1");
			// The same 102.4 pixel middle drag is expected to pan 10 units, toward smaller x.
			Assert.Equal(10, Distance(camera.position, vBefore), 3);
			Assert.True(camera.position.x < vBefore.x);

			session.Run("axis Mouse ScrollWheel -1", "frames 5");
			// Five frames of wheel -1 are expected to leave the field of view at 100, and twenty
			// frames of wheel 1 at 10.
			Assert.Equal(100, Camera.main.fieldOfView);
			session.Run("axis Mouse ScrollWheel 1", "frames 20");
			Assert.Equal(10, Camera.main.fieldOfView);
		}

		[Fact]
		public void Walking_ChosenFromTheMenuAddsABodyThatJumpsAndFreeRemovesIt()
		{
			using Session session = new Session();
			Transform camera = Start(session);
			PlayerTests.Open(session, "Navigation");
			session.Run("click Walking", "frames 2");
			Assert.EndsWith(PlayerTests.Green, PlayerTests.Control(session, "button \"Walking\""));
			Assert.Equal(RigidbodyConstraints.FreezeRotation, camera.GetComponent<Rigidbody>().constraints);
			Assert.NotNull(camera.GetComponent<BoxCollider>());
			session.Run("key Space down", "axis Vertical 1", "frames 1", "key Space up", "axis Vertical 0");
			// One frame of Space plus Vertical 1 is expected to set an upward velocity of 6 and
			// move the body 1.2 forward, from -100 to -98.8.
			Assert.Equal(new Vector3(0, 6, 0), camera.GetComponent<Rigidbody>().velocity);
			Assert.Equal(-98.8f, camera.position.z, 3);

			session.Run("click Help", "frames 2");
			Assert.Contains("(Walking Mode)", PlayerTests.Control(session, "textarea"));
			session.Run("click Close", "frames 1", "click Free", "frames 2");
			Assert.Null(camera.GetComponent<Rigidbody>());
			Assert.Null(camera.GetComponent<BoxCollider>());
		}
	}
}
