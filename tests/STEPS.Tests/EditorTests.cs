/*
 * Each test opens a host session, makes a new project and drives the editor through typed
 * commands. These are menus, clicks on labelled controls, set for fields, file for the file dialog
 * and frames to let frames pass. A suffix such as #2 picks the second control with that label. The
 * asserts then read the STEPS_Scene of People Manager, the scene's objects and the files under the
 * session's data folder, so the steps must come in the order a user would meet the controls.
 */
using System.IO;
using System.Linq;
using STEPS;
using UnityEngine;
using Xunit;

namespace STEPS.Tests
{
	// The editor's jobs, typed into the host as a user works the window and the inspector.
	public class EditorTests
	{
		[Fact]
		public void ResetScene_DestroysActiveObjectsMakesPeopleManagerAndDeletesTheLogo()
		{
			using Session session = new Session();
			// Old and its Child are active and should go with the reset; Hidden is inactive and
			// must survive it.
			GameObject goOld = new GameObject("Old");
			new GameObject("Child").transform.parent = goOld.transform;
			GameObject goHidden = new GameObject("Hidden");
			goHidden.SetActive(false);
			// A logo saved before the reset, which the reset is expected to delete.
			string strLogo = session.Write("Resources/Logo.asset", new Texture2D(2, 2).EncodeToPNG());
			session.NewProject();

			// Checked with == so the GameObject equality operator decides whether the object was
			// destroyed.
			Assert.True(goOld == null);
			Assert.Null(GameObject.Find("Child"));
			Assert.True(goHidden != null);
			Assert.NotNull(GameObject.Find("People Manager").GetComponent<STEPS_Import>());
			Assert.False(File.Exists(strLogo));
		}

		[Fact]
		public void ImportStgButton_ImportsThePickedModelAndACancelImportsNothing()
		{
			using Session session = new Session();
			STEPS_Scene scene = session.NewProject();
			string strModel = session.Write("station.stg", ImportTests.Model(0x01000001, true));
			// The first click gets no file answer, which counts as a cancel and must import
			// nothing; only the second click, given the model, builds anything, so exactly one
			// station object is expected.
			session.Run("click Import STG", "frames 1", "click Import STG", "file " + strModel, "frames 1");

			Assert.Single(UnityStandIn.Scene.GameObjects, go => go.name == "station");
			// G and View are the group and viewpoint written by ImportTests.Model.
			Assert.Equal("G", scene.m_Groups.Single().m_strName);
			Assert.Equal("View", scene.m_Cameras.Single().m_strName);
		}

		[Fact]
		public void DataSourceFolder_CopiesPicksUniquelyScansThemAndDeletesRemovedOnes()
		{
			using Session session = new Session();
			STEPS_Scene scene = session.NewProject();
			string strFile = session.Write("crowd.ste", ImportTests.Empty(0x01000001, (4, "Visitors", Color.red)));
			string strCopies = Path.Combine(session.Data, "Resources", "Tracking Events");
			// Number = 2 makes two slots, and both are given the same file, so the second copy
			// must take the free name crowd 1.ste.
			session.Run("click +", "frames 1", "set Number = 2", "frames 1", "click ...", "file " + strFile, "frames 1", "click ... #2", "file " + strFile, "frames 1");

			Assert.Equal(new[] { "crowd.ste", "crowd 1.ste" }, scene.m_strTrackingEvents);
			// Picked files are copied into Resources/Tracking Events with .bytes added to the
			// name.
			Assert.True(File.Exists(Path.Combine(strCopies, "crowd 1.ste.bytes")));
			// Both copies hold the same type 4, so scanning them leaves a single Visitors entry.
			Assert.Equal("Visitors", scene.m_PeopleTypes.Single().m_strName);

			// Removing the last slot deletes only that slot's copy.
			session.Run("click -", "frames 1");
			Assert.False(File.Exists(Path.Combine(strCopies, "crowd 1.ste.bytes")));
			Assert.True(File.Exists(Path.Combine(strCopies, "crowd.ste.bytes")));
			Assert.Single(scene.m_PeopleTypes);

			// Zero slots leaves no copies and no people types.
			session.Run("set Number = 0", "frames 1");
			Assert.Empty(Directory.GetFiles(strCopies));
			Assert.Empty(scene.m_PeopleTypes);
		}

		[Fact]
		public void CamerasAndGroups_CountNamesObjectsAndActiveFlag()
		{
			using Session session = new Session();
			STEPS_Scene scene = session.NewProject();
			new GameObject("Lobby Camera").AddComponent<Camera>();
			new GameObject("Roof");
			// click + #2 adds a camera and + #3 a group; the three Cam 1 fields then take, in
			// order, the name, the camera object and the active flag.
			session.Run("click + #2", "click + #3", "frames 1", "set Cam 1 = Lobby", "set Cam 1 #2 = Lobby Camera", "set Cam 1 #3 = off",
				"set Group 1 = Top", "set Group 1 #2 = Roof", "frames 1");

			STEPSUI_Camera camera = scene.m_Cameras.Single();
			Assert.Equal("Lobby", camera.GetName());
			Assert.Equal("Lobby Camera", camera.GetCamera().name);
			Assert.False(camera.GetActive());
			Assert.Equal("Top", scene.m_Groups.Single().GetName());
			Assert.Equal(GameObject.Find("Roof"), scene.m_Groups.Single().GetObject());

			// The third minus button removes the group just added.
			session.Run("click - #3", "frames 1");
			Assert.Empty(scene.m_Groups);
		}

		[Fact]
		public void VehiclesAndLifts_IncludeTransparentSeparateDataAndTrackingEventPath()
		{
			using Session session = new Session();
			STEPS_Scene scene = session.NewProject();
			string strFile = session.Write("buses.ste", new byte[0]);
			// Transparent and Separate Data #1 belong to vehicles and Include #2 turns lift data
			// off; the vehicle's ... button then stores the picked path as given, with no copy.
			session.Run("click Transparent #1", "click Separate Data #1", "click Include #2", "frames 1", "click ... #1", "file " + strFile, "frames 1");

			Assert.True(scene.m_bVehicleTransparent);
			Assert.True(scene.m_bVehicleSeparateTrackingEventData);
			Assert.Equal(strFile, scene.m_strVehicleTrackingEvent);
			Assert.False(scene.m_bLiftIncludeData);
			string strPrinted = session.Run("print");
			// With lift data excluded, only one Separate Data toggle is printed.
			Assert.Single(strPrinted.Split('\n'), l => l.Contains("\"Separate Data\""));
		}

		[Fact]
		public void PeopleTypesAnimationsAndProjectInformation_TakeWhatIsTyped()
		{
			using Session session = new Session();
			STEPS_Scene scene = session.NewProject();
			// The type is added directly so no file has to be scanned; its name labels its colour
			// field, which takes r,g,b,a.
			scene.m_strTrackingEvents.Add("crowd.ste");
			scene.m_PeopleTypes.Add(new STEPSUI_PeopleType(3, "Staff", Color.red));
			session.Run("set Staff = 0,1,0,0.5", "set People Model = 1", "set Speed = 2.5", "set Description = Platform 4", "frames 1");

			Assert.Equal(new Color(0, 1, 0, 0.5f), scene.m_PeopleTypes[0].m_rgbaColor);
			Assert.Equal(1, scene.m_iPeopleModel);
			Assert.Equal(2.5f, scene.m_fAnimationSpeed);
			Assert.Equal("Platform 4", scene.m_strProjectInformation);
		}

		[Fact]
		public void CompanyInformation_NameAndSelectChangeAndDeleteTheLogo()
		{
			using Session session = new Session();
			STEPS_Scene scene = session.NewProject();
			string strPng = session.Write("wide.png", new Texture2D(600, 200).EncodeToPNG());
			Texture2D square = new Texture2D(1, 1);
			// LoadImage resizes the 1x1 texture to the 40x40 image, so the JPG is square.
			square.LoadImage(new Texture2D(40, 40).EncodeToPNG());
			string strJpg = session.Write("square.jpg", square.EncodeToJPG());
			string strLogo = Path.Combine(session.Data, "Resources", "Logo.asset");

			// The picked logo is saved as Resources/Logo.asset.
			session.Run("set Name = Acme", "click Select Logo", "file " + strPng, "frames 1");
			Assert.Equal("Acme", scene.m_strCompanyName);
			// A 600x200 image is shown at 300x100, keeping its 3:1 shape.
			Assert.Contains("box \"Logo 600x200\" (width 300, height 100)", session.Run("frames 1", "print"));

			session.Run("click Change Logo", "file " + strJpg, "frames 1");
			// A 40x40 image keeps its own size.
			Assert.Contains("box \"Logo 40x40\" (width 40, height 40)", session.Run("frames 1", "print"));

			session.Run("click Delete Logo", "frames 1");
			Assert.False(File.Exists(strLogo));
			// With the logo gone, the button reads Select Logo again.
			Assert.Contains("button \"Select Logo\"", session.Run("frames 1", "print"));
		}
	}
}
