// Stand-in for Unity's components, assets and player state (UnityEngine): not Unity itself.
// Nothing is rendered and no physics runs; each member keeps and computes the values that the
// project's scripts read back. Images are decoded with StbImageSharp and encoded with
// StbImageWriteSharp; Resources and the player state (Application, Screen, Time, Input) are
// those that the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		// The first active camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				return Scene.GameObjects.Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
					.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		// z is the distance in front of the camera; perspective from its field of view and the
		// screen's aspect.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float fHalfHeight = position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float fHalfWidth = fHalfHeight * Screen.width / Screen.height;
			Vector3 vLocal = new Vector3((position.x / Screen.width * 2 - 1) * fHalfWidth, (position.y / Screen.height * 2 - 1) * fHalfHeight, position.z);
			return transform.position + transform.rotation * vLocal;
		}
	}

	public enum RigidbodyConstraints
	{
		None,
		FreezeRotation,
	}

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
		public Vector3 velocity;

		public bool freezeRotation
		{
			get { return constraints == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? RigidbodyConstraints.FreezeRotation : RigidbodyConstraints.None; }
		}
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
	}

	public class MeshCollider : Collider
	{
	}

	public class Animation : Behaviour
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		// A unit cube about the origin: 24 vertices (4 a face) and 12 triangles, as Unity's.
		internal static Mesh Cube()
		{
			Mesh mesh = new Mesh();
			List<Vector3> lsVertices = new List<Vector3>();
			List<int> lsTriangles = new List<int>();
			Vector3[] arrNormals = { Vector3.right, Vector3.up, Vector3.forward, Vector3.right * -1, Vector3.up * -1, Vector3.forward * -1 };
			foreach (Vector3 n in arrNormals)
			{
				Vector3 u = new Vector3(n.y, n.z, n.x);
				Vector3 v = new Vector3(n.z, n.x, n.y);
				int iFirst = lsVertices.Count;
				lsVertices.Add((n - u - v) * 0.5f);
				lsVertices.Add((n + u - v) * 0.5f);
				lsVertices.Add((n + u + v) * 0.5f);
				lsVertices.Add((n - u + v) * 0.5f);
				lsTriangles.AddRange(new[] { iFirst, iFirst + 1, iFirst + 2, iFirst, iFirst + 2, iFirst + 3 });
			}
			mesh.vertices = lsVertices.ToArray();
			mesh.triangles = lsTriangles.ToArray();
			return mesh;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		// No renderer is rebuilt: any name gives a shader of that name.
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Shader shader;
		public Texture mainTexture;

		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		public Color color
		{
			get { return m_Colors["_Color"]; }
			set { m_Colors["_Color"] = value; }
		}

		public void SetColor(string name, Color value)
		{
			m_Colors[name] = value;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		byte[] m_arrRgba;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_arrRgba = new byte[width * height * 4];
		}

		// Bytes that are no image leave the texture as it was.
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image;
			try
			{
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			if (image == null)
			{
				return false;
			}
			width = image.Width;
			height = image.Height;
			m_arrRgba = image.Data;
			return true;
		}

		public byte[] EncodeToJPG()
		{
			MemoryStream stream = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WriteJpg(m_arrRgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 75);
			return stream.ToArray();
		}

		internal byte[] EncodeToPNG()
		{
			MemoryStream stream = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(m_arrRgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}

		// A texture from an image file, or null where the file is no image.
		internal static Texture2D FromFile(string strPath, string strName)
		{
			Texture2D texture = new Texture2D(1, 1);
			texture.name = strName;
			return texture.LoadImage(File.ReadAllBytes(strPath)) ? texture : null;
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	public static class Resources
	{
		// The file under Application.dataPath + "/Resources/" whose name less its last extension is
		// the path: "Tracking Events/a.ste" finds "a.ste.bytes", "People/man" finds "man.prefab".
		public static Object Load(string path, Type systemTypeInstance)
		{
			string strFolder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
			string strName = Path.GetFileName(path);
			if (!Directory.Exists(strFolder) || strName == "")
			{
				return null;
			}
			string strFile = Directory.GetFiles(strFolder).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == strName);
			if (strFile == null)
			{
				return null;
			}
			if (systemTypeInstance == typeof(TextAsset))
			{
				TextAsset asset = new TextAsset();
				asset.name = strName;
				asset.bytes = File.ReadAllBytes(strFile);
				return asset;
			}
			if (systemTypeInstance == typeof(Texture2D))
			{
				return Texture2D.FromFile(strFile, strName);
			}
			if (systemTypeInstance == typeof(GameObject) && Path.GetExtension(strFile) == ".prefab")
			{
				// A blank placeholder prefab: an empty GameObject outside the scene.
				return new GameObject(strName, false);
			}
			return null;
		}
	}

	public static class Application
	{
		public static string dataPath = Path.GetFullPath("Assets");
		public static int levelCount = 1;

		// The level asked for last; no scene is written, so the host only records it.
		public static int LoadedLevel = -1;

		public static void LoadLevel(int index)
		{
			LoadedLevel = index;
		}

		public static void Quit()
		{
			Player.Playing = false;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Time
	{
		public static float deltaTime = 0.02f;
	}

	public enum KeyCode
	{
		None,
		Space,
		LeftShift,
		RightShift,
		LeftControl,
		RightControl,
	}

	public static class Input
	{
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static readonly HashSet<int> ButtonsDown = new HashSet<int>();
		public static readonly HashSet<int> ButtonsUp = new HashSet<int>();

		public static Vector3 mousePosition;

		public static float GetAxis(string axisName)
		{
			float fValue;
			return Axes.TryGetValue(axisName, out fValue) ? fValue : 0f;
		}

		public static bool GetKey(KeyCode key)
		{
			return KeysHeld.Contains(key);
		}

		// Unity's default input maps the button "Jump" to the space bar.
		public static bool GetButtonDown(string buttonName)
		{
			return buttonName == "Jump" && KeysDown.Contains(KeyCode.Space);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return ButtonsDown.Contains(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return ButtonsUp.Contains(button);
		}
	}
}
