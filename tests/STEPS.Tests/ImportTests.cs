/*
 * The tests call STEPS_Import_Inspector directly on the People Manager of a new project, feeding
 * it byte files built with Bin. ImportSTG reads a .stg model into objects under a root named after
 * the file, and puts its groups and viewpoints into the STEPS_Scene. ScanTrackingEventFile reads a
 * copy under Resources/Tracking Events and merges its people types into the scene. Model and Empty
 * also make the files that EditorTests gives to the editor's file dialog.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using STEPS;
using STEPS_Inspector;
using UnityEngine;
using Xunit;

namespace STEPS.Tests
{
	// The inspector's readers: Import STG and the scan of a tracking event file for people types.
	public class ImportTests
	{
		/// <summary>
		/// NewProject must run first so that People Manager and its STEPS_Import exist to serve as
		/// the inspector's target.
		/// </summary>
		static STEPS_Import_Inspector Inspector(Session session)
		{
			session.NewProject();
			STEPS_Import_Inspector inspector = new STEPS_Import_Inspector();
			inspector.target = GameObject.Find("People Manager").GetComponent<STEPS_Import>();
			return inspector;
		}

		static STEPS_Scene SceneOf(STEPS_Import_Inspector inspector)
		{
			return ((STEPS_Import)inspector.target).m_Scene;
		}

		// One triangle at the item's origin.
		static void Triangle(Bin b)
		{
			// Three vertices of eight floats each, then a count of 1 and the indices 0, 1, 2; the
			// asserts read each vertex's first three floats as position and the next three as the
			// normal.
			b.I(3).F(0, 0, 0, 0, 0, 1, 0, 0).F(1, 0, 0, 0, 0, 1, 1, 0).F(0, 1, 0, 0, 0, 1, 0, 1).I(1, 0, 1, 2);
		}

		/// <summary>
		/// Writes one texture, one material, item A using the material, item B with only its own
		/// colour, one group G and one viewpoint View. bMeshCount writes the mesh counts of the
		/// newer layout, two meshes for A and one for B; without it each item gets a single
		/// triangle, as the older layout has.
		/// </summary>
		internal static byte[] Model(uint uiVersion, bool bMeshCount)
		{
			// A 2x3 texture, so its height of 3 identifies it after import.
			byte[] arrPng = new Texture2D(2, 3).EncodeToPNG();
			Bin b = new Bin("STGF", uiVersion).I(1, 5).S("tex").I(arrPng.Length).Raw(arrPng);
			b.I(1, 9).S("mat").F(0, 0, 0, 1, 0.1f, 0.2f, 0.3f, 1, 1, 1, 1, 1, 0, 0, 0, 1, 0.5f, 0.3f).B(false).I(5).F(1);
			b.I(2, 1).S("A").F(1, 1, 1, 1).I(9).F(1, 2, 3);
			if (bMeshCount)
			{
				b.I(2);
				Triangle(b);
			}
			Triangle(b);
			b.I(20).I(2).S("B").F(0.2f, 0.4f, 0.6f, 0.5f).I(0).F(0, 0, 0);
			if (bMeshCount)
			{
				b.I(1);
			}
			Triangle(b);
			return b.I(0).I(1, 20).S("G").I(1, 1).S("View").F(1, 2, 3).F(30, 10).Bytes();
		}

		[Fact]
		public void ImportStg_NewerLayout_BuildsItemsMeshesGroupsAndViewpoints()
		{
			using Session session = new Session();
			STEPS_Import_Inspector inspector = Inspector(session);
			// The root object takes the file name model; A sits under group G, and B sits directly
			// under the root.
			inspector.ImportSTG(session.Write("model.stg", Model(0x01000001, true)));

			GameObject goGroup = GameObject.Find("G");
			Assert.Equal("model", goGroup.transform.parent.gameObject.name);
			Assert.Equal(goGroup.transform, GameObject.Find("A").transform.parent);
			Assert.Equal("model", GameObject.Find("B").transform.parent.gameObject.name);
			Assert.NotNull(GameObject.Find("A Mesh #2"));

			Mesh mesh = GameObject.Find("A Mesh #1").GetComponent<MeshFilter>().mesh;
			// A is placed at (1,2,3), so vertex (0,0,0) lands at (1,2,3), which becomes (1,3,2)
			// with Y and Z swapped; likewise (1,0,0) gives (2,3,2), and the normal (0,0,1) gives
			// (0,1,0).
			Assert.Equal(new Vector3(1, 3, 2), mesh.vertices[0]);
			Assert.Equal(new Vector3(2, 3, 2), mesh.vertices[1]);
			Assert.Equal(new Vector3(1, 3, 3), mesh.vertices[2]);
			Assert.Equal(new Vector3(0, 1, 0), mesh.normals[0]);
			// The triangle appears once forward and once reversed, so both faces are drawn.
			Assert.Equal(new[] { 0, 1, 2, 2, 1, 0 }, mesh.triangles);
			Material material = GameObject.Find("A Mesh #1").GetComponent<Renderer>().material;
			// A, which uses the material, gets Transparent/Specular; B, with only its colour of
			// alpha 0.5, gets Transparent/Diffuse.
			Assert.Equal("Transparent/Specular", material.shader.name);
			Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 1), material.color);
			Assert.Equal(3, material.mainTexture.height);
			Assert.NotNull(GameObject.Find("A Mesh #1").GetComponent<MeshCollider>());
			Material itemColour = GameObject.Find("B Mesh #1").GetComponent<Renderer>().material;
			Assert.Equal("Transparent/Diffuse", itemColour.shader.name);
			Assert.Equal(0.5f, itemColour.color.a);

			STEPS_Scene scene = SceneOf(inspector);
			Assert.Equal(goGroup, scene.m_Groups.Single().m_Object);
			STEPSUI_Camera camera = scene.m_Cameras.Single();
			Assert.Equal("View", camera.m_strName);
			// The viewpoint's (1,2,3) also comes out with Y and Z swapped, and the pair (30, 10)
			// after it is expected to give a yaw of 120 and a pitch of 10.
			Assert.Equal(new Vector3(1, 3, 2), camera.m_Camera.transform.position);
			Assert.Equal(120f, camera.m_Camera.transform.eulerAngles.y, 3);
			Assert.Equal(10f, camera.m_Camera.transform.eulerAngles.x, 3);
		}

		[Fact]
		public void ImportStg_OlderLayout_ReadsOneMeshAnItemWithoutACount()
		{
			using Session session = new Session();
			STEPS_Import_Inspector inspector = Inspector(session);
			// The older version, with no mesh counts, still puts A under its group.
			inspector.ImportSTG(session.Write("old.stg", Model(0x01000000, false)));

			Assert.NotNull(GameObject.Find("A Mesh #1"));
			Assert.Null(GameObject.Find("A Mesh #2"));
			Assert.Equal("G", GameObject.Find("A").transform.parent.gameObject.name);
			Assert.Equal("View", SceneOf(inspector).m_Cameras.Single().m_strName);
		}

		[Fact]
		public void ImportStg_WithoutStgfSignature_BuildsNothing()
		{
			using Session session = new Session();
			STEPS_Import_Inspector inspector = Inspector(session);
			byte[] arrBytes = Model(0x01000001, true);
			// Changing the first byte spoils the STGF signature; the root object is still made,
			// but nothing is read into it.
			arrBytes[0] = (byte)'X';
			inspector.ImportSTG(session.Write("bad.stg", arrBytes));

			Assert.Empty(GameObject.Find("bad").transform.Children);
			Assert.Null(GameObject.Find("A"));
			Assert.Empty(SceneOf(inspector).m_Groups);
			Assert.Empty(SceneOf(inspector).m_Cameras);
		}

		static void CopyToResources(Session session, string strName, byte[] arrBytes)
		{
			Directory.CreateDirectory(Path.Combine(session.Data, "Resources", "Tracking Events"));
			// Uses the same folder and .bytes naming as the editor's copies; the scan is given the
			// name without .bytes.
			File.WriteAllBytes(Path.Combine(session.Data, "Resources", "Tracking Events", strName + ".bytes"), arrBytes);
		}

		internal static byte[] Empty(uint uiVersion, params (int, string, Color)[] arrTypes)
		{
			// A two-frame file with a fixed body, used for its people types; for version
			// 0x01000000, Bin.Ste writes no types.
			return Bin.Ste(uiVersion, 2, b => b.I(1, 7, 0, 0, 0).I(1, 3, 1, 7, 0).I(2, 7, 0, 0, 0, 7, 0, 0, 0), arrTypes);
		}

		[Fact]
		public void ScanTrackingEventFile_AddsPeopleTypesAndReplacesThemById()
		{
			using Session session = new Session();
			STEPS_Import_Inspector inspector = Inspector(session);
			CopyToResources(session, "a.ste", Empty(0x01000001, (1, "Visitors", Color.red), (2, "Staff", Color.green)));
			CopyToResources(session, "b.ste", Empty(0x01000001, (2, "Crew", Color.white), (3, "Police", Color.yellow)));
			// a.ste gives 1 Visitors and 2 Staff. b.ste then brings 2 Crew, which replaces Staff
			// in the same place with the new colour, and 3 Police, which is appended.
			inspector.ScanTrackingEventFile("a.ste");
			inspector.ScanTrackingEventFile("b.ste");

			List<STEPSUI_PeopleType> lsTypes = SceneOf(inspector).m_PeopleTypes;
			Assert.Equal(new[] { "Visitors", "Crew", "Police" }, lsTypes.Select(t => t.m_strName));
			Assert.Equal(new[] { 1, 2, 3 }, lsTypes.Select(t => t.m_iReference));
			Assert.Equal(Color.white, lsTypes[1].m_rgbaColor);
		}

		[Fact]
		public void ScanTrackingEventFile_Version1HasNoPeopleTypes()
		{
			using Session session = new Session();
			STEPS_Import_Inspector inspector = Inspector(session);
			CopyToResources(session, "v1.ste", Empty(0x01000000));
			// Types are written only past 0x01000000, so this scan finds none.
			inspector.ScanTrackingEventFile("v1.ste");

			Assert.Empty(SceneOf(inspector).m_PeopleTypes);
		}
	}
}
