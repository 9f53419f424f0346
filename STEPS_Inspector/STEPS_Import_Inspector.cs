/*
 * Provides the Unity inspector for STEPS_Import. It draws foldout sections that edit the
 * STEPS_Scene held by the inspected object, and runs two importers from buttons. ImportSTG parses
 * a binary .stg file in a fixed order (images, materials, items with their meshes, groups,
 * viewpoints) into a GameObject tree, and uses per-call ID dictionaries to link later records to
 * earlier ones. It appends the groups and cameras it builds to the scene lists. A chosen tracking
 * event file is copied under Assets/Resources/Tracking Events with a .bytes suffix and the asset
 * database is refreshed; ScanTrackingEventFile then loads the copy through Resources to add or
 * replace people types in the scene.
 */
using STEPS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEditor;
using UnityEngine;
using Object = UnityEngine.Object;

namespace STEPS_Inspector
{
    /// <summary>
    /// Each b-flag below holds the expanded or collapsed state of one foldout section. Every flag
    /// starts expanded and lives only as long as this editor instance.
    /// </summary>
    [CustomEditor(typeof(STEPS_Import))]
    public class STEPS_Import_Inspector : UnityEditor.Editor
    {
        // Sections
        private bool b3DModel = true;
        private bool bDataSourceFolder = true;
        private bool bCameras = true;
        private bool bShowHideObjects = true;
        private bool bVehicles = true;
        private bool bLifts = true;
        private bool bPeopleTypes = true;
        private bool bAnimations = true;
        private bool bCompanyInformation = true;
        private bool bProjectInformation = true;

        /// <summary>
        /// Reads a length-prefixed string: an Int32 character count followed by that many
        /// characters, decoded with the reader's encoding. With the Unicode readers used here, a
        /// count of 4 consumes 4 bytes for the length plus 8 bytes of UTF-16 text for plain
        /// characters. A count of zero yields an empty string.
        /// </summary>
        public string ReadString(BinaryReader br)
        {
            int length = br.ReadInt32();
            char[] chars = br.ReadChars(length);
            return new string(chars);
        }

        // Other auxiliary functions
        public Color ReadColor(BinaryReader br)
        {
            // Reads four 32-bit floats in r, g, b, a order, so each color takes 16 bytes of the
            // stream.
            float r = br.ReadSingle();
            float g = br.ReadSingle();
            float b = br.ReadSingle();
            float a = br.ReadSingle();
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// Reads two floats, 8 bytes in all, into a Vector2; the mesh loader uses it for UV
        /// coordinates.
        /// </summary>
        public Vector2 ReadVector2(BinaryReader br)
        {
            float x = br.ReadSingle();
            float z = br.ReadSingle();
            return new Vector2(x, z);
        }

        /// <summary>
        /// Reads three floats, 12 bytes in all, in x, y, z order with no axis change; callers apply
        /// m_yToz themselves where they need it.
        /// </summary>
        public Vector3 ReadVector3(BinaryReader br)
        {
            float x = br.ReadSingle();
            float y = br.ReadSingle();
            float z = br.ReadSingle();
            return new Vector3(x, y, z);
        }

        // Import a Stage Editor file with.stg extension
        public void ImportSTG(string strFile)
        {
            // The scene object on the inspected component receives the imported groups and
            // cameras. The GameObjects themselves go under a new container named after the file.
            STEPS_Import element = (STEPS_Import)target;
            STEPS_Scene scene = element.m_Scene;

            // y->z or z->x
            Matrix4x4 m_yToz = Matrix4x4.identity;

            // Columns 1 and 2 are exchanged against the identity, so multiplying a point swaps its
            // y and z: (1, 2, 3) becomes (1, 3, 2). A Vector3 multiplied by this matrix is widened
            // to a Vector4 with w = 0, so no translation applies. Applying the matrix twice gives
            // back the original point.
            m_yToz.SetColumn(0, new Vector4(1, 0, 0, 0));
            m_yToz.SetColumn(1, new Vector4(0, 0, 1, 0));
            m_yToz.SetColumn(2, new Vector4(0, 1, 0, 0));

            // Create GameObject container
            GameObject GO_Container = new GameObject(Path.GetFileNameWithoutExtension(strFile));

            // Auxiliary items IDs until we assign them to an object
            Dictionary<int, STEPS_Texture> dicIDToTexture = new Dictionary<int, STEPS_Texture>();
            Dictionary<int, STEPS_Material> dicIDToMaterial = new Dictionary<int, STEPS_Material>();
            // Items are kept by ID until the groups have been read, because each item's group
            // reference points to a group that comes later in the file. Every dictionary is filled
            // with Add, so a repeated ID in any section throws ArgumentException and stops the
            // import.
            Dictionary<int, STEPS_Item> dicIDToItem = new Dictionary<int, STEPS_Item>();
            Dictionary<int, STEPS_Group> dicIDToGroup = new Dictionary<int, STEPS_Group>();
            Dictionary<int, STEPS_Viewpoint> dicIDToViewpoint = new Dictionary<int, STEPS_Viewpoint>();

            // Open the file
            using Stream streamSTG = File.Open(strFile, FileMode.Open);
            using BinaryReader brSTG = new BinaryReader(streamSTG, Encoding.Unicode);

            // Four first bytes should be "STGF"
            byte[] first4bytes = brSTG.ReadBytes(4);
            string text = Encoding.ASCII.GetString(first4bytes);

            // A wrong signature ends the import before anything else is read. The container
            // GameObject created above stays in the scene with no children.
            if (text != "STGF")
            {
                brSTG.Close();
                streamSTG.Close();
                return;
            }

            // The following 4 bytes is the version number
            uint version = brSTG.ReadUInt32();
            // Files whose version is at most this value store exactly one mesh per item and no
            // mesh count. Newer files carry a mesh count before each item's meshes.
            bool isIS2 = version <= 0x01000000;

            // The next integer is the number of image files
            int numImages = brSTG.ReadInt32();

            for (int i = 0; i < numImages; i++)
            {
                // Image ID
                int id = brSTG.ReadInt32();

                // Create STEPS_Texture
                STEPS_Texture TEX = new STEPS_Texture();

                // Image name
                TEX.m_strName = ReadString(brSTG);

                // Image file buffer: length
                int length = brSTG.ReadInt32();
                // The image is stored as an encoded file buffer. LoadImage decodes it and resizes
                // the 1x1 placeholder texture to the image's real size.
                byte[] buffer = brSTG.ReadBytes(length);

                // Fill texture structures
                TEX.m_Texture = new Texture2D(1, 1);
                TEX.m_Texture.LoadImage(buffer);

                // Store textures IDs
                dicIDToTexture.Add(id, TEX);
            }

            // The next integer is the number of materials
            int numMaterials = brSTG.ReadInt32();

            for (int i = 0; i < numMaterials; i++)
            {
                // Material ID
                int id = brSTG.ReadInt32();

                // Create STEPS_Material
                STEPS_Material MAT = new STEPS_Material();

                // Material name
                MAT.m_strName = ReadString(brSTG);

                // Material data
                MAT.m_rgbaAmbient = ReadColor(brSTG);
                MAT.m_rgbaDiffuse = ReadColor(brSTG);
                MAT.m_rgbaSpecular = ReadColor(brSTG);
                MAT.m_rgbaEmission = ReadColor(brSTG);
                MAT.m_fSpecularLevel = brSTG.ReadSingle();
                MAT.m_fGlossiness = brSTG.ReadSingle();
                MAT.m_bTwoSided = brSTG.ReadBoolean();
                MAT.m_iDiffuseMap = brSTG.ReadInt32();
                MAT.m_fOpacity = brSTG.ReadSingle();

                // Create UNITY_Material
                Material material;

                // Only a fully opaque material with diffuse map index 0 gets the opaque Specular
                // shader. Any opacity below 1, or any nonzero map index, selects
                // Transparent/Specular, even when that index matches no image.
                if (MAT.m_fOpacity == 1.0f && MAT.m_iDiffuseMap == 0)
                {
                    material = new Material(Shader.Find("Specular"));
                }
                else
                {
                    material = new Material(Shader.Find("Transparent/Specular"));
                }

                material.color = MAT.m_rgbaDiffuse;
                material.SetColor("_SpecColor", MAT.m_rgbaSpecular);

                // Diffuse texture
                if (dicIDToTexture.ContainsKey(MAT.m_iDiffuseMap))
                {
                    // A map ID that matches no image read above is skipped without error, and the
                    // material stays untextured.
                    material.mainTexture = dicIDToTexture[MAT.m_iDiffuseMap].m_Texture;
                }

                MAT.m_Material = material;

                // Store materials IDs
                dicIDToMaterial.Add(id, MAT);
            }
            
            // The next integer is the number of items
            int numItems = brSTG.ReadInt32();
            
            // Each item record holds the ID, name, color, material reference, origin, the optional
            // mesh count, the meshes and then the group reference. Reading the fields in any other
            // order would misalign everything after them.
            for (int i = 0; i < numItems; i++)
            {
                // Item ID
                int id = brSTG.ReadInt32();

                // Create STEPS_Item
                STEPS_Item ITEM = new STEPS_Item();

                // Item name
                string name = ReadString(brSTG);

				// Item color
                Color rgbaColor = ReadColor(brSTG);

                // Item material reference
                int materialRef = brSTG.ReadInt32();

                // World position
                Vector3 origin = ReadVector3(brSTG);
               
                // Create GameObject container
                GameObject GO_Item = new GameObject(name);
                // Items first hang directly under the container. The group pass below reparents
                // every item that has a nonzero group reference.
                GO_Item.transform.parent = GO_Container.transform;

                // Number of meshes
                int numMeshes = 1;

                if (!isIS2)
                {
                    numMeshes = brSTG.ReadInt32();
                }

                for (int j = 0; j < numMeshes; j++)
                {
                    // Mesh vertex count
                    int vertexCount = brSTG.ReadInt32();

                    // The three arrays share one index, so vertex k's position, normal and UV stay
                    // aligned, as Unity's Mesh requires.
                    Vector3 [] vertices = new Vector3[vertexCount];
                    Vector3 [] normals = new Vector3[vertexCount];
                    Vector2 [] UVs = new Vector2[vertexCount];

                    for (int k = 0; k < vertexCount; k++)
                    {
                        // The item origin is added before the axis swap, so vertices end up in
                        // world space with Y and Z exchanged. Normals take the same swap, so they
                        // stay true to the faces. Each vertex record is a position, a normal and a
                        // UV read in this order, and the order must match the file.
                        vertices[k] = m_yToz * (origin + ReadVector3(brSTG));
                        normals[k] = m_yToz * ReadVector3(brSTG);
                        UVs[k] = ReadVector2(brSTG);
                    }

                    // Face count
                    int faceCount = brSTG.ReadInt32() * 2;
                    // Each face in the file is stored once as three indices, but two triangles are
                    // built from it: one with the indices as read and one with them reversed, so
                    // both sides of the face render and collide. faceCount is therefore twice the
                    // file's face count, and the array holds six indices per file face.
                    int [] triangles    = new int[faceCount * 3];

                    for (int k = 0; k < faceCount / 2; k++)
                    {
                        // For a file face (a, b, c), l = 0 sets slots 0 and 5 to a, l = 1 sets
                        // slots 1 and 4 to b, and l = 2 sets slots 2 and 3 to c. This gives a, b,
                        // c, c, b, a within that face's block of six, which starts at k * 6.
                        for (int l = 0; l < 3; l++)
                        {
                            /// Counter clockwise
                            triangles[k * 6 + l] = brSTG.ReadInt32();

                            // Clockwise
                            triangles[k * 6 + 5 - l] = triangles[k * 6 + l];
                        }
                    }

                    // Create the mesh
                    Mesh mesh = new Mesh();

                    // Vertices must be set before triangles, because Unity checks triangle indices
                    // against the current vertex count when they are assigned. The normals come
                    // from the file, so none are recalculated.
                    mesh.vertices = vertices;
                    mesh.uv = UVs;
                    mesh.triangles = triangles;
                    mesh.normals = normals;

                    // Create GameObject container
                    GameObject goMesh = new GameObject(name + " Mesh #" + (j + 1));
                    // Each mesh gets its own child, so an item with several meshes becomes one
                    // parent with children named "<item> Mesh #1", "<item> Mesh #2" and so on.
                    goMesh.transform.parent = GO_Item.transform;

                    // Create GameObject and assign the mesh
                    MeshFilter meshFilter = goMesh.AddComponent<MeshFilter>();
                    meshFilter.mesh = mesh;

                    // Create MeshRenderer
                    goMesh.AddComponent<MeshRenderer>();

                    // Item color/material
                    // Assign material if found, if not use item color
                    if (dicIDToMaterial.ContainsKey(materialRef))
                    {
                        goMesh.GetComponent<Renderer>().material = dicIDToMaterial[materialRef].m_Material;
                    }
                    else
                    {
                        Material material;

                        // A material reference that matches no material ID falls back to a new
                        // material built from the item color for each mesh. Alpha exactly 1 picks
                        // Diffuse and any other alpha picks Transparent/Diffuse, so an item with
                        // alpha 0.5 and two meshes gets two separate transparent materials.
                        if (rgbaColor.a == 1.0f)
                        {
                            material = new Material(Shader.Find("Diffuse"));
                        }
                        else
                        {
                            material = new Material(Shader.Find("Transparent/Diffuse"));
                        }

                        material.color = rgbaColor;

                        goMesh.GetComponent<Renderer>().material = material;
                    }

                    // Add mesh collider
                    goMesh.AddComponent<MeshCollider>();
                }
                
                // Add item information
                ITEM.m_GameObject = GO_Item;
                // The group reference follows the meshes in each item record, so it can only be
                // read after all of the item's mesh data has been consumed. A value of 0 means the
                // item belongs to no group.
                ITEM.m_iGroupReference = brSTG.ReadInt32();

                // Store item ID
                dicIDToItem.Add(id, ITEM);
            }

			// Number of groups
			int numGroups = brSTG.ReadInt32();

			// Each group becomes an empty GameObject under the container and is also added to
			// scene.m_Groups, so it appears in this inspector's Show/Hide groups list.
			for (int i = 0; i < numGroups; i++)
			{
				// ID
				int id = brSTG.ReadInt32();

				// Create STEPS_Group
				STEPS_Group GROUP = new STEPS_Group();

				// Name
				GROUP.m_strName = ReadString(brSTG);

				// Create game object and parage it to container
				GameObject go = new GameObject(GROUP.m_strName);
				go.transform.parent = GO_Container.transform;
				GROUP.m_GameObject = go;

				// Store group ID
				dicIDToGroup.Add(id, GROUP);

				// Add STEPS_Group to STEPS_Scene
				scene.m_Groups.Add(new STEPSUI_Group(GROUP.m_strName, go));
			}

			// Parage items to its corresponding groups
			foreach (KeyValuePair<int, STEPS_Item> kvp in dicIDToItem)
			{
				STEPS_Item ITEM = kvp.Value;

				// A nonzero reference must match a group ID read above, or the dictionary indexer
				// throws KeyNotFoundException. For example, an item with reference 7 moves under
				// the GameObject of group 7.
				if (ITEM.m_iGroupReference != 0)
				{
					ITEM.m_GameObject.transform.parent = dicIDToGroup[ITEM.m_iGroupReference].m_GameObject.transform;
				}
			}

			// Number of viewpoints
			int numViewpoints = brSTG.ReadInt32();

            // A viewpoint record holds the ID, name, eye position and then two angles. Each
            // viewpoint becomes a Camera under the container and an active entry in
            // scene.m_Cameras.
            for (int i = 0; i < numViewpoints; i++)
            {
                // ID
                int id = brSTG.ReadInt32();

                // Create STEPS_Viewpoint
                STEPS_Viewpoint VIEWPOINT = new STEPS_Viewpoint();

                // Name
                VIEWPOINT.m_strName = ReadString(brSTG);

                // Eye position
                VIEWPOINT.m_ptEye = ReadVector3(brSTG);

				// Coordinates
				VIEWPOINT.m_fAngleZ = brSTG.ReadSingle();
				VIEWPOINT.m_fAngleX = brSTG.ReadSingle();

				GameObject goCamera = new GameObject(VIEWPOINT.m_strName);
				Camera camera = goCamera.AddComponent<Camera>();

				// The eye takes the same y/z swap as the vertices but, unlike them, gets no item
				// origin added.
				camera.transform.position = m_yToz * VIEWPOINT.m_ptEye;
				// Angle X becomes the pitch and angle Z the yaw offset by 90 degrees: X = 10 and Z
				// = 0 give a camera pitched 10 degrees and turned to yaw 90. Setting
				// transform.parent afterwards keeps the world pose, so these stay world values.
				camera.transform.rotation = Quaternion.Euler(VIEWPOINT.m_fAngleX, 90 + VIEWPOINT.m_fAngleZ, 0);

				// Assign as Container's child object z->y transformation
				goCamera.transform.parent = GO_Container.transform;
								
				// Assign game object
				VIEWPOINT.m_GameObject = goCamera;

				// Store viewpoint ID
				dicIDToViewpoint.Add(id, VIEWPOINT);

				// Add STEPS_Camera to STEPS_Scene
				scene.m_Cameras.Add(new STEPSUI_Camera(VIEWPOINT.m_strName, camera, true));
            }
			
			//Close File
			brSTG.Close();
			streamSTG.Close();
        }

        // Read Tracking Event file and add people types information
        public void ScanTrackingEventFile(string strFile)
        {
            // Reads a tracking event file only as far as its people types. Every earlier section
            // is read and discarded only to advance the stream, so the field sizes here must match
            // the file layout exactly.
            STEPS_Import element = (STEPS_Import)target;
            STEPS_Scene scene = element.m_Scene;

            // Resources.Load takes the path without its last extension, so a copied file
            // "walk.ste.bytes" is found by the name "walk.ste" that the inspector stores. The copy
            // must already be imported, which is why OnInspectorGUI refreshes the asset database
            // before calling this method. A missing asset leaves txtTrackingEvent null, and
            // reading its bytes then throws.
            TextAsset txtTrackingEvent = Resources.Load("Tracking Events/" + strFile, typeof(TextAsset)) as TextAsset;
            BinaryReader br = new BinaryReader(new MemoryStream(txtTrackingEvent.bytes), Encoding.Unicode);

            // Signature: 4 bytes
            br.ReadBytes(4);

            // Version: unsigned int 4 bytes
            uint version = br.ReadUInt32();
            
            // Write STE textures
            br.ReadBoolean();

            // Number of frames
            int iFrames = br.ReadInt32();

            // Frames durations
            int[] arrFrames = new int[iFrames];

            // Each frame has one Int32 duration.
            for (int i = 0; i < iFrames; i++)
            {
                arrFrames[i] = br.ReadInt32();
            }

            // Import objects
            int iObjects = br.ReadInt32();

            // Each object record is an Int32 followed by three floats, 16 bytes in all.
            for (int i = 0; i < iObjects; i++)
            {
                br.ReadInt32();

                br.ReadSingle();
                br.ReadSingle();
                br.ReadSingle();
            }

            // Import groups
            int iGroups = br.ReadInt32();

            // Each group record is an Int32, a member count, and then two Int32 values per member.
            for (int i = 0; i < iGroups; i++)
            {
                br.ReadInt32();

                int iObjectsInGroup = br.ReadInt32();

                for (int j = 0; j < iObjectsInGroup; j++)
                {
                    br.ReadInt32();
                    br.ReadInt32();
                }
            }

            // Import events
            int iEvents = br.ReadInt32();

            // Each event record has the same 16-byte shape as an object record.
            for (int i = 0; i < iEvents; i++)
            {
                br.ReadInt32();

                br.ReadSingle();
                br.ReadSingle();
                br.ReadSingle();
            }

            // No People Types in IS1.0 format
            if (version > 0x01000000)
            {
                // Import visualizers for people
                int iPeopleTypes = br.ReadInt32();

                // Each people type is an ID, a length-prefixed name and four color floats. A type
                // whose ID is already in the scene replaces that entry in place. Rescanning a
                // file, or scanning several files that share IDs, therefore keeps one entry per
                // ID, and the last scan wins.
                for (int i = 0; i < iPeopleTypes; i++)
                {
                    int id = br.ReadInt32();
                    string name = STEPS_Import_Object.ReadString(br);
                    float r = br.ReadSingle();
                    float g = br.ReadSingle();
                    float b = br.ReadSingle();
                    float a = br.ReadSingle();
                    Color color = new Color(r, g, b, a);

                    STEPSUI_PeopleType type = new STEPSUI_PeopleType(id, name, color);
                    int index = scene.GetPeopleTypePosition(id);

                    if (index == -1)
                    {
                        scene.m_PeopleTypes.Add(type);
                    }
                    else
                    {
                        scene.m_PeopleTypes[index] = type;
                    }
                }
            }
        }

        /// <summary>
        /// Draws every section on each GUI pass. Edits are written straight into the fields and
        /// lists of the target's scene object during the pass itself.
        /// </summary>
        public override void OnInspectorGUI()
        {
            // datapath: main directory
            string strDataPath = Application.dataPath;

            // Get object with reference to element
            STEPS_Import element = (STEPS_Import)target;
            STEPS_Scene scene = element.m_Scene;

            // A copy of EditorStyles.foldout, so that only this inspector's foldouts turn bold.
            GUIStyle styleFoldout = new GUIStyle(EditorStyles.foldout);
            styleFoldout.fontStyle = FontStyle.Bold;
 
			#region 3D Model

            b3DModel = EditorGUILayout.Foldout(b3DModel, "3DModel", styleFoldout);

            if (b3DModel)
            {
                EditorGUILayout.BeginHorizontal();

                // 3D Model path prefix
                EditorGUILayout.PrefixLabel("3D Model");

                // Select button
                if (GUILayout.Button("Import STG", GUILayout.Width(200)))
                {
                    // OpenFilePanel returns an empty string when the dialog is cancelled, and the
                    // length check treats that as no choice.
                    string strFile = EditorUtility.OpenFilePanel("Select the 3D Model File", "", "stg");

                    if (strFile.Length != 0)
                    {
                        ImportSTG(strFile);
                    }
                }

                EditorGUILayout.EndHorizontal();
            }

            #endregion

            #region Data Source Folder

            bDataSourceFolder = EditorGUILayout.Foldout(bDataSourceFolder, "Data source folder", styleFoldout);

            if (bDataSourceFolder)
            {
                // Tracking event files
                List<string> plsTrackingEvents = scene.m_strTrackingEvents;
                // The same count pattern recurs for cameras and groups. The -, field and +
                // controls edit a local count, and the list is then grown with new entries or
                // trimmed from its end to match. The minus button never goes below zero, but a
                // negative number can be typed into the field.
                int iNumberOfTrackingEvents = plsTrackingEvents.Count;

                EditorGUILayout.BeginHorizontal();

                EditorGUILayout.PrefixLabel("Number");
                if (GUILayout.Button("-", GUILayout.Width(30)))
                {
                    if (iNumberOfTrackingEvents > 0)
                    {
                        --iNumberOfTrackingEvents;
                    }
                }

                iNumberOfTrackingEvents = EditorGUILayout.IntField(iNumberOfTrackingEvents);

                if (GUILayout.Button("+", GUILayout.Width(30)))
                {
                    ++iNumberOfTrackingEvents;
                }

                EditorGUILayout.EndHorizontal();

                // Add strings
                for (int i = plsTrackingEvents.Count; i < iNumberOfTrackingEvents; ++i)
                {
                    // New slots start as empty names until a file is chosen.
                    plsTrackingEvents.Add("");
                }

                // Remove strings
                if (iNumberOfTrackingEvents >= 0)
                {
                    // Trimming always removes at index iNumberOfTrackingEvents, so the tail goes
                    // one entry at a time, and each removed name also has its copied .bytes file
                    // deleted. For example, three entries and a count of 1 remove index 1 twice,
                    // deleting the files of the second and third entries. A negative count skips
                    // trimming.
                    for (int i = plsTrackingEvents.Count; i > iNumberOfTrackingEvents; --i)
                    {
                        string name = plsTrackingEvents[iNumberOfTrackingEvents];
                        File.Delete(strDataPath + "/Resources/Tracking Events/" + name + ".bytes");
                        plsTrackingEvents.RemoveAt(iNumberOfTrackingEvents);
                    }

                    AssetDatabase.Refresh();
                }

                // With no tracking files left, every people type is dropped, since people types
                // only come from scanned files.
                if (iNumberOfTrackingEvents == 0)
                {
                    // Delete people types
                    scene.m_PeopleTypes.Clear();
                }

                for (int i = 0; i < iNumberOfTrackingEvents; ++i)
                {
                    EditorGUILayout.BeginHorizontal();

                    string strFilePrefix = "File " + (i + 1);
                    plsTrackingEvents[i] = EditorGUILayout.TextField(strFilePrefix, plsTrackingEvents[i]);

                    if (GUILayout.Button("...", GUILayout.Width(50)))
                    {
                        // Choose file
                        string strFile = EditorUtility.OpenFilePanel("Select a Tracking Event File", "", "ste");

                        if (strFile != "")
                        {
                            // CreateDirectory leaves an existing folder as it is, so it can run on
                            // every pick.
                            Directory.CreateDirectory(strDataPath + "/Resources/Tracking Events");
                            
                            // Avoid duplicate files
                            int j = 0;
                            string strFilename, strTarget;

                            // The loop tries names until one has no existing copy. For "walk.ste"
                            // it tries "walk.ste.bytes", then "walk 1.ste.bytes", "walk
                            // 2.ste.bytes" and so on; j is incremented after each name is built,
                            // so the first retry uses 1.
                            do
                            {
                                // First try: use the same name
                                if (j == 0)
                                {
                                    strFilename = Path.GetFileName(strFile);
                                }
                                else
                                {
                                    // Else add a number at the end
                                    strFilename = Path.GetFileNameWithoutExtension(strFile) + " " + j.ToString() + Path.GetExtension(strFile);
                                }

                                strTarget = strDataPath + "/Resources/Tracking Events/" + strFilename + ".bytes";
                                ++j;
                            }
                            while (File.Exists(strTarget));

                            // Copy, add extension and refresh
                            File.Copy(strFile, strTarget);

                            // The slot stores the chosen name with its original extension but
                            // without .bytes, which is the form Resources.Load expects. Refresh
                            // must run before the scan below so the copy is imported when it is
                            // loaded.
                            plsTrackingEvents[i] = strFilename;
                            AssetDatabase.Refresh();

                            // Scan for people types
                            ScanTrackingEventFile(strFilename);
                        }
                    }

                    EditorGUILayout.EndHorizontal();
                }

                scene.m_strTrackingEvents = plsTrackingEvents;
            }
            #endregion

            #region Cameras

            bCameras = EditorGUILayout.Foldout(bCameras, "Cameras");

            if (bCameras)
            {
                // Cameras
                List<STEPSUI_Camera> plsCameras = scene.m_Cameras;
                int iNumberOfCameras = plsCameras.Count;

                EditorGUILayout.BeginHorizontal();

                EditorGUILayout.PrefixLabel("Number");              

                if (GUILayout.Button("-", GUILayout.Width(30)))
                {
                    if (iNumberOfCameras > 0)
                    {
                        --iNumberOfCameras;
                    }
                }

                iNumberOfCameras = EditorGUILayout.IntField(iNumberOfCameras);
                
                if (GUILayout.Button("+", GUILayout.Width(30)))
                {
                    ++iNumberOfCameras;
                }

                EditorGUILayout.EndHorizontal();

                // Add cameras
                for (int i = plsCameras.Count; i < iNumberOfCameras; ++i)
                {
                    // New camera slots get a default name, no Camera and the active flag set.
                    plsCameras.Add(new STEPSUI_Camera("Camera " + (i + 1), null, true));
                }

                // Remove cameras
                if (iNumberOfCameras >= 0)
                {
                    for (int i = plsCameras.Count; i > iNumberOfCameras; --i)
                    {
                        plsCameras.RemoveAt(iNumberOfCameras);
                    }
                }                

                for (int i = 0; i < iNumberOfCameras; ++i)
                {
					EditorGUILayout.BeginHorizontal();

					string strCamPrefix = "Cam " + (i + 1);
					plsCameras[i].SetName(EditorGUILayout.TextField(strCamPrefix, plsCameras[i].GetName()));

					// The final true argument lets objects from the scene be picked, not only
					// assets.
					plsCameras[i].SetCamera((Camera)EditorGUILayout.ObjectField(plsCameras[i].GetCamera(), typeof(Camera), true));
				
					plsCameras[i].SetActive(EditorGUILayout.Toggle(plsCameras[i].GetActive()));
				
					EditorGUILayout.EndHorizontal();
                }
                
                scene.m_Cameras = plsCameras;
            }

            #endregion

            #region Show/Hide groups

            bShowHideObjects = EditorGUILayout.Foldout(bShowHideObjects, "Show/Hide groups");

            if (bShowHideObjects)
            {
                // Groups
                List<STEPSUI_Group> plsGroups = scene.m_Groups;
                int iNumberOfGroups = plsGroups.Count;

                EditorGUILayout.BeginHorizontal();

                EditorGUILayout.PrefixLabel("Number");

                if (GUILayout.Button("-", GUILayout.Width(30)))
                {
                    if (iNumberOfGroups > 0)
                    {
                        --iNumberOfGroups;
                    }
                }

                iNumberOfGroups = EditorGUILayout.IntField(iNumberOfGroups);

                if (GUILayout.Button("+", GUILayout.Width(30)))
                {
                    ++iNumberOfGroups;
                }

                EditorGUILayout.EndHorizontal();

                // Add groups
                for (int i = plsGroups.Count; i < iNumberOfGroups; ++i)
                {
                    // New group slots have a default name and no GameObject until one is picked.
                    plsGroups.Add(new STEPSUI_Group("Group " + (i + 1), null));
                }

                // Remove groups
                if (iNumberOfGroups >= 0)
                {
                    for (int i = plsGroups.Count; i > iNumberOfGroups; --i)
                    { 
                        plsGroups.RemoveAt(iNumberOfGroups);
                    }
                }

                for (int i = 0; i < iNumberOfGroups; ++i)
                {
					EditorGUILayout.BeginHorizontal();

					// Number of group: for debugging
					string strGroupPrefix = "Group " + (i + 1);
					plsGroups[i].SetName(EditorGUILayout.TextField(strGroupPrefix, plsGroups[i].GetName()));

					plsGroups[i].SetObject((GameObject)EditorGUILayout.ObjectField(plsGroups[i].GetObject(), typeof(GameObject), true));

					EditorGUILayout.EndHorizontal();
                }

                scene.m_Groups = plsGroups;
            }

            #endregion

            #region Vehicles

            bVehicles = EditorGUILayout.Foldout(bVehicles, "Vehicles");

            if (bVehicles)
            {
                scene.m_bVehicleIncludeData = EditorGUILayout.Toggle("Include", scene.m_bVehicleIncludeData);
                scene.m_bVehicleTransparent = EditorGUILayout.Toggle("Transparent", scene.m_bVehicleTransparent);

                // The separate-data controls appear only when Include is on, and their stored
                // values remain while it is off.
                if (scene.m_bVehicleIncludeData)
                {
                    scene.m_bVehicleSeparateTrackingEventData = EditorGUILayout.Toggle("Separate Data", scene.m_bVehicleSeparateTrackingEventData);

                    if (scene.m_bVehicleSeparateTrackingEventData)
                    {
                        EditorGUILayout.BeginHorizontal();

                        scene.m_strVehicleTrackingEvent = EditorGUILayout.TextField("Tracking Event", scene.m_strVehicleTrackingEvent);

                        if (GUILayout.Button("...", GUILayout.Width(50)))
                        {
                            // The full path returned by the dialog is stored as it is, unlike the
                            // main tracking files, which are copied and then kept by name.
                            scene.m_strVehicleTrackingEvent = EditorUtility.OpenFilePanel("Select a Tracking Event File", "", "ste;*.csv");
                        }

                        EditorGUILayout.EndHorizontal();
                    }
                }
            }

            #endregion

			#region Lifts

			bLifts = EditorGUILayout.Foldout(bLifts, "Lifts");

			if (bLifts)
			{
				scene.m_bLiftIncludeData = EditorGUILayout.Toggle("Include", scene.m_bLiftIncludeData);
				scene.m_bLiftTransparent = EditorGUILayout.Toggle("Transparent", scene.m_bLiftTransparent);

				if (scene.m_bLiftIncludeData)
				{
					scene.m_bLiftSeparateTrackingEventData = EditorGUILayout.Toggle("Separate Data", scene.m_bLiftSeparateTrackingEventData);

					if (scene.m_bLiftSeparateTrackingEventData)
					{
						EditorGUILayout.BeginHorizontal();

						scene.m_strLiftTrackingEvent = EditorGUILayout.TextField("Tracking Event", scene.m_strLiftTrackingEvent);

						if (GUILayout.Button("...", GUILayout.Width(50)))
						{
                            scene.m_strLiftTrackingEvent = EditorUtility.OpenFilePanel("Select a Tracking Event File", "", "ste;*.csv");
						}

						EditorGUILayout.EndHorizontal();
					}
				}
			} 

			#endregion
			
			#region People Types

            bPeopleTypes = EditorGUILayout.Foldout(bPeopleTypes, "People Types");

            if (bPeopleTypes)
            {
                int iNumOfPeopleTypes = scene.m_PeopleTypes.Count;

                // Only the color is editable here; names and IDs come from scanned tracking files.
                for (int i = 0; i < iNumOfPeopleTypes; i++)
                {
                    STEPSUI_PeopleType type = scene.m_PeopleTypes[i];

                    EditorGUILayout.BeginHorizontal();

                    EditorGUILayout.LabelField(type.m_strName, GUILayout.Width(150));
                    type.m_rgbaColor = EditorGUILayout.ColorField(type.m_rgbaColor, GUILayout.Width(80));

                    EditorGUILayout.EndHorizontal();
                }
            }
            #endregion

            #region Animations

            bAnimations = EditorGUILayout.Foldout(bAnimations, "Animations");

            if (bAnimations)
            {
                string[] strPeopleModels = { "Box", "Animated People" };
                // The popup stores an index: 0 for Box and 1 for Animated People.
                scene.m_iPeopleModel = EditorGUILayout.Popup("People Model", scene.m_iPeopleModel, strPeopleModels); 
                scene.m_fAnimationSpeed = EditorGUILayout.FloatField("Speed", scene.m_fAnimationSpeed);
            }

            #endregion

			#region Company information

			bCompanyInformation = EditorGUILayout.Foldout(bCompanyInformation, "Company information");

			if (bCompanyInformation)
			{
				scene.m_strCompanyName = EditorGUILayout.TextField("Name", scene.m_strCompanyName);
				
				// Label
				string strLabel = "";
				EditorGUILayout.PrefixLabel("Logo");

				// The logo lives as a Texture2D asset at a fixed path and is loaded on every pass,
				// so creating or deleting that asset shows up on the next pass.
				Texture2D imgLogo = (Texture2D)AssetDatabase.LoadAssetAtPath("Assets/Resources/Logo.asset", typeof(Texture2D));

				// Image
				if (imgLogo != null)
				{
					float max = 300;
					float w = imgLogo.width;
					float h = imgLogo.height;

					// Only the width is limited, and the aspect ratio is kept: a 600 x 200 logo is
					// drawn at 300 x 100, while a 200 x 900 logo keeps its full height.
					if (imgLogo.width > max)
					{
						h = (h * max) / w;
						w = max;
					}

					GUILayout.Box(imgLogo, GUILayout.Width(w), GUILayout.Height(h));
					strLabel = "Change Logo";
				}
				else
				{
					GUILayout.Box("undefined");
					strLabel = "Select Logo";
				}

				EditorGUILayout.BeginHorizontal();

				if (GUILayout.Button(strLabel))
				{
					string strFile = EditorUtility.OpenFilePanel("Select the Company Logo File", "", "*.jpg;*.png");

					if (strFile.Length != 0)
					{
						// Get buffer from image file
						byte[] buffer = File.ReadAllBytes(strFile);

						// Create texture from buffer
						imgLogo = new Texture2D(1, 1);
						// The logo is decoded from the chosen file and stored as a Texture2D asset
						// at the path that is loaded above; a file that does not decode is not stored.
						if (imgLogo.LoadImage(buffer))
						{
							imgLogo.name = "Logo";

							// Get buffer from texture
							buffer = imgLogo.EncodeToJPG();

							// Save asset
							AssetDatabase.CreateAsset(imgLogo, "Assets/Resources/Logo.asset");
						}
					}
				}
				
				if (imgLogo != null)
				{
					// Deleting removes the asset at the fixed path. The next pass then finds
					// nothing and shows "undefined" with a Select Logo button.
					if (GUILayout.Button("Delete Logo"))
					{
						// Delete asset
						AssetDatabase.DeleteAsset("Assets/Resources/Logo.asset");
					}
				}

				EditorGUILayout.EndHorizontal();
			}

            #endregion

            #region Project Information

            bProjectInformation = EditorGUILayout.Foldout(bProjectInformation, "Project information");

            if (bProjectInformation)
            {
                EditorGUILayout.PrefixLabel("Description");
                // The description is edited in a text area with a fixed height of 150 pixels.
                scene.m_strProjectInformation = EditorGUILayout.TextArea(scene.m_strProjectInformation, GUILayout.Height(150));
            }

            #endregion
        }
    }
}
