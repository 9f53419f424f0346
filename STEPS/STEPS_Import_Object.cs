/*
 * Holds the data for an imported scene and drives the Unity objects that show it while it plays.
 * Import records store names and settings read from a binary stream. Serializable UI records
 * describe cameras, groups and people types. STEPS_Scene keeps playback settings and int-keyed
 * dictionaries of characters, vehicles and lifts, and its setters for pause, figure style and
 * transparency walk those dictionaries to change each entry's Unity objects. Each STEPS_Object
 * owns a parent GameObject made when it is constructed, plus a child mesh. Lift and VehicleElement
 * build that child in Initialize, and the scene's setters later recolor or replace it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace STEPS
{
	#region Import objects

	public class STEPS_Import_Object
	{
		public string m_strName;

		/// <summary>
		/// Reads a 32-bit count and then that many characters, decoded with the reader's encoding,
		/// so the prefix counts characters, not bytes. A negative count makes ReadChars throw. A
		/// stream that ends early gives a shorter string.
		/// </summary>
		public static string ReadString(BinaryReader br)
		{
			int iLength = br.ReadInt32();
			char [] chars = br.ReadChars(iLength);
			return new String(chars);
		}
	}

	public class STEPS_Texture : STEPS_Import_Object
	{
		public Texture2D m_Texture;
	}

	public class STEPS_Material : STEPS_Import_Object
	{
		public Color m_rgbaAmbient;
		public Color m_rgbaDiffuse;
		public Color m_rgbaSpecular;
		public Color m_rgbaEmission;
		public float m_fSpecularLevel;
		public float m_fGlossiness;
		public bool m_bTwoSided;
		public int m_iDiffuseMap;
		public float m_fOpacity;
		
		public Material m_Material;
	}

	public class STEPS_Item : STEPS_Import_Object
	{
		public int m_iGroupReference;
		
		public GameObject m_GameObject;
	}

	public class STEPS_Group : STEPS_Import_Object
	{
		public GameObject m_GameObject;
	}

	public class STEPS_Viewpoint : STEPS_Import_Object
	{
		public Vector3 m_ptEye;
		public float m_fAngleZ;
		public float m_fAngleX;

		public GameObject m_GameObject;
	}
	#endregion

	#region Unity UI objects
	
	/// <summary>
	/// Marked Serializable so Unity can store and show it in lists such as STEPS_Scene.m_Cameras.
	/// The parameterless constructor gives an empty name, no camera and the active flag set to
	/// true.
	/// </summary>
	[Serializable]
	public class STEPSUI_Camera
	{
		public string m_strName;
		public Camera m_Camera;
		public bool m_bActive;

		public STEPSUI_Camera ()
		{
			m_strName = "";
			m_Camera = null;
			m_bActive = true;
		}

		public STEPSUI_Camera (string strName, Camera camera, bool bActive)
		{
			m_strName = strName;
			m_Camera = camera;
			m_bActive = bActive;
		}
		
		public void SetName (string strName)
		{
			m_strName = strName;
		}
		
		public string GetName ()
		{
			return m_strName;
		}
		
		public void SetCamera (Camera camera)
		{
			m_Camera = camera;
		}
		
		public Camera GetCamera ()
		{
			return m_Camera;
		}
		
		public void SetActive (bool bActive)
		{
			m_bActive = bActive;
		}
		
		public bool GetActive ()
		{
			return m_bActive;
		}
	}
	
	[Serializable]
	public class STEPSUI_Group
	{	
		public string m_strName;
		public GameObject m_Object;

		public STEPSUI_Group ()
		{
			m_strName = "";
			m_Object = null;
		}

		public STEPSUI_Group (string strName, GameObject _object)
		{
			m_strName = strName;
			m_Object = _object;
		}
		
		public void SetName (string strName)
		{
			m_strName = strName;
		}
		
		public string GetName ()
		{
			return m_strName;
		}
		
		public void SetObject (GameObject _object)
		{
			m_Object = _object;
		}
		
		public GameObject GetObject ()
		{
			return m_Object;
		}
	}
	
	[Serializable]
	public class STEPSUI_PeopleType
	{
		/// <summary>
		/// This is the key that GetPeopleTypePosition matches, so it is kept apart from the entry's
		/// place in the list.
		/// </summary>
		public int m_iReference;
		public string m_strName;
		public Color m_rgbaColor;
		public STEPSUI_PeopleType (int iReference, string strName, Color rgbaColor)
		{
			m_iReference = iReference;
			m_strName = strName;
			m_rgbaColor = rgbaColor;
		}
	}
	#endregion

	#region Scene objects

	/// <summary>
	/// The setters for pause, figure style and transparency do more than store a flag. Each one
	/// also changes the objects held in m_Characters, m_Vehicles or m_Lifts.
	/// </summary>
	[Serializable]
	public class STEPS_Scene
	{
		public List<string> m_strTrackingEvents = new List<string>();
		public List<STEPSUI_Camera> m_Cameras = new List<STEPSUI_Camera>();
		public List<STEPSUI_Group> m_Groups = new List<STEPSUI_Group>();
		public List<STEPSUI_PeopleType> m_PeopleTypes = new List<STEPSUI_PeopleType>();

		public int m_iDefaultCamera;

		public bool m_bVehicleTransparent;
		public bool m_bVehicleSeparateTrackingEventData;
		/// <summary>
		/// Starts true, unlike the other vehicle flags, which start false.
		/// </summary>
		public bool m_bVehicleIncludeData = true;
		public string m_strVehicleTrackingEvent = "";

		public bool m_bLiftTransparent;
		public bool m_bLiftSeparateTrackingEventData;
		public bool m_bLiftIncludeData = true;
		public string m_strLiftTrackingEvent = "";

		public int m_iPeopleModel;

		public float m_fAnimationSpeed = 0.5f;
		private bool m_bAnimatedChars;

		private float m_fTimeStep;
		private uint m_uiStartFrame;
		private uint m_uiEndFrame;
		private uint maxTimeFrame;
		private bool m_bStopped;
		private bool m_bPaused;
		private double m_dTimeFrame;
		private bool m_bLoop = true;

		public string m_strCompanyName = "";
		public string m_strProjectInformation = "";

		/// <summary>
		/// All four maps are keyed by int. VehicleElementType entries describe the size of
		/// elements, and the other three hold the simulated objects that the setters below walk.
		/// </summary>
		public Dictionary <int, VehicleElementType> m_VehicleElementTypes = new Dictionary<int, VehicleElementType>();
		public Dictionary <int, Vehicle> m_Vehicles = new Dictionary <int, Vehicle> ();
		public Dictionary <int, STEPS_Object> m_Lifts = new Dictionary <int, STEPS_Object> ();
		public Dictionary <int, STEPS_Object> m_Characters = new Dictionary <int, STEPS_Object> ();

		/// <summary>
		/// These prefabs are loaded from Resources the first time createCharacter needs them and
		/// then reused for every later figure.
		/// </summary>
		private GameObject m_goAnimatedMan;
		private GameObject m_goAnimatedWoman;

		public void SetTimeStep (float fTimeStep)
		{
			m_fTimeStep = fTimeStep;
		}

		public float GetTimeStep ()
		{
			return m_fTimeStep;			
		}

		public void SetStartFrame (uint uiStartFrame)
		{
			m_uiStartFrame = uiStartFrame;
		}

		public uint GetStartFrame ()
		{
			return m_uiStartFrame;
		}

		public void SetEndFrame (uint uiEndFrame)
		{
			m_uiEndFrame = uiEndFrame;
		}

		public uint GetEndFrame ()
		{
			return m_uiEndFrame;
		}

		public void SetCurrentTimeFrame (double dTimeFrame)
		{
			m_dTimeFrame = dTimeFrame;
		}

		public double GetCurrentTimeFrame ()
		{
			return m_dTimeFrame;		
		}

		public void SetStopped (bool bStopped)
		{
			m_bStopped = bStopped;
		}

		public bool GetStopped ()
		{
			return m_bStopped;
		}

		/// <summary>
		/// Stores the flag, then turns off or on the Animation component of each character's child
		/// object. Box figures have no Animation component, so they are skipped. So is any
		/// character without a child object.
		/// </summary>
		public void SetPaused (bool bPaused)
		{
			m_bPaused = bPaused;

			foreach (KeyValuePair <int, STEPS_Object> character in m_Characters)
			{
				STEPS_Object _object = character.Value;
				GameObject gameObject = _object.GetSubGameObject ();
				if (gameObject != null)
				{
					Animation animation = gameObject.GetComponent <Animation> ();
					if (animation != null)
					{
						if (m_bPaused)
						{
							animation.enabled = false;
						}
						else
						{
							animation.enabled = true;
						}
					}
				}
			}
		}

		public bool GetPaused ()
		{
			return m_bPaused;
		}

		/// <summary>
		/// Builds one figure without attaching it to a parent. The parity of the id picks the sex:
		/// even ids give a man and odd ids a woman. The current m_bAnimatedChars value picks either
		/// a prefab copy or a plain box. For example, id 7 with animated figures on gives "Woman
		/// 7", and id 12 with them off gives "Box 12".
		/// </summary>
		public GameObject createCharacter (int id, int charType)
		{
			GameObject charObject;
			bool isMale = (id % 2 == 0);

			if (m_bAnimatedChars)
			{
				GameObject prefabGO;
				if (isMale)
				{
					if (m_goAnimatedMan == null)
					{
						m_goAnimatedMan = Resources.Load("People/man", typeof(GameObject)) as GameObject;
					}
					prefabGO = m_goAnimatedMan;
				}
				else
				{
					if (m_goAnimatedWoman == null)
					{
						m_goAnimatedWoman = Resources.Load("People/woman", typeof(GameObject)) as GameObject;
					}
					prefabGO = m_goAnimatedWoman;
				}

				// The copy keeps the prefab's own position and rotation. SetAnimatedChars then
				// parents it while the parent sits at the origin, so that pose becomes its offset.
				charObject = (GameObject)UnityEngine.Object.Instantiate (prefabGO, prefabGO.transform.position, prefabGO.transform.rotation);
			}
			else
			{
				charObject = GameObject.CreatePrimitive (PrimitiveType.Cube);
				charObject.GetComponent <Renderer> ().material = new Material (Shader.Find ("Diffuse"));
				// A y of 0.8 is half the 1.6 height, so the box's base rests at the parent's
				// origin.
				charObject.transform.localPosition = new Vector3 (0.0f, 0.8f, 0.0f);
				charObject.transform.localScale = new Vector3 (0.3f, 1.6f, 0.2f);
			}

			charObject.name = (m_bAnimatedChars ? (isMale ? "Man " : "Woman ") : "Box ") + id;
			
			return charObject;
		}

		/// <summary>
		/// Figures are rebuilt only when the value really changes, so setting the same value twice
		/// does nothing. A rebuild destroys each character's child and creates a new one in the new
		/// style.
		/// </summary>
		public void SetAnimatedChars (bool bAnimatedChars)
		{
			bool bChanged = (bAnimatedChars != m_bAnimatedChars);
			m_bAnimatedChars = bAnimatedChars;

			if (bChanged)
			{
				int charType = 0;
				if (m_bAnimatedChars)
				{
					charType = 1;
				}

				foreach (KeyValuePair <int, STEPS_Object> character in m_Characters)
				{
					STEPS_Object _object = character.Value;
					// Destroy takes effect at the end of the frame, but the reference is
					// overwritten below, so nothing reads the old child again.
					UnityEngine.Object.Destroy (_object.GetSubGameObject ());
					GameObject gameObject = _object.GetGameObject ();
					Vector3 currentPosition = gameObject.transform.position;
					Quaternion currentRotation = gameObject.transform.rotation;
					// Setting transform.parent keeps the child's world pose. The parent is moved
					// to the origin with no rotation first, so the new figure's world offset
					// becomes its local offset. Moving the parent back then carries the figure
					// along.
					gameObject.transform.position = new Vector3 (0, 0, 0);
					gameObject.transform.rotation = Quaternion.identity;
					GameObject childObject = createCharacter (_object.GetId (), charType);
					childObject.transform.parent = _object.GetGameObject ().transform;
					gameObject.transform.position = currentPosition;
					gameObject.transform.rotation = currentRotation;
					_object.SetSubGameObject (childObject);
				}
				// The new figures' animations follow the current pause state.
				SetPaused (m_bPaused);
			}
		}

		public bool GetAnimatedChars ()
		{
			return m_bAnimatedChars;
		}

		/// <summary>
		/// Sets alpha to 0.3 or 1.0 on the renderer of every element of every vehicle and keeps the
		/// RGB values. Every element must already have its child built by Initialize. The fade
		/// shows because that child uses the Transparent/Diffuse shader.
		/// </summary>
		public void SetTransparentVehicles (bool bTransparentVehicles)
		{
			m_bVehicleTransparent = bTransparentVehicles;
			foreach (KeyValuePair <int, Vehicle> vehicle in m_Vehicles)
			{
				Vehicle v = vehicle.Value;
				foreach (KeyValuePair <int, STEPS_Object> element in v.m_Elements)
				{
					STEPS_Object _object = element.Value;
					GameObject gameObject = _object.GetSubGameObject ();
					
					Color c = gameObject.GetComponent <Renderer> ().material.color;
					
					if (m_bVehicleTransparent)
					{
						c.a = 0.3f;
					}
					else
					{
						c.a = 1.0f;
					}
					
					gameObject.GetComponent <Renderer> ().material.color = c;
				}
				
			}
		}

		public bool GetTransparentVehicles ()
		{
			return m_bVehicleTransparent;
		}

		/// <summary>
		/// Works like SetTransparentVehicles for each lift. It needs every lift's child cube to
		/// exist already, and it changes only the alpha channel.
		/// </summary>
		public void SetTransparentLifts (bool bTransparentLifts)
		{
			m_bLiftTransparent = bTransparentLifts;

			foreach (KeyValuePair <int, STEPS_Object> lift in m_Lifts)
			{
				STEPS_Object _object = lift.Value;
				GameObject gameObject = _object.GetSubGameObject ();
				
				Color c = gameObject.GetComponent <Renderer> ().material.color;
				
				if (m_bLiftTransparent)
				{
					c.a = 0.3f;
				}
				else
				{
					c.a = 1.0f;
				}
				
				gameObject.GetComponent <Renderer> ().material.color = c;
			}
		}

		public bool GetTransparentLifts ()
		{
			return m_bLiftTransparent;
		}

		public void SetLoop (bool bLoop)
		{
			m_bLoop = bLoop;
		}

		public bool GetLoop ()
		{
			return m_bLoop;
		}

		/// <summary>
		/// Searches the list in order and returns the index of the first entry whose reference
		/// matches, or -1 if none does. For example, with references [5, 9], passing 9 returns 1
		/// and passing 3 returns -1.
		/// </summary>
		public int GetPeopleTypePosition (int iReference)
		{
			for (int index = 0; index < m_PeopleTypes.Count; index ++)
			{
				STEPSUI_PeopleType peopleType = m_PeopleTypes [index];
				if (peopleType.m_iReference == iReference)
				{
					return index;
				}
			}
			return -1;
		}
	}
	#endregion

	#region Simulation Objects

	/// <summary>
	/// The field initializer below adds an empty GameObject to the open scene for each new
	/// instance. Subclasses then add their visible child through SetSubGameObject.
	/// </summary>
	public class STEPS_Object 
	{
		private int id;
		private float speed;
		private bool status;
		
		private GameObject m_GameObject = new GameObject ();
		private GameObject m_SubGameObject;
		
		public STEPS_Object (int id, float speed, bool status)
		{
			this.id = id;
			this.speed = speed;
			this.status = status;
		}
		
		public int GetId ()
		{
			return id;
		}
		
		public float GetSpeed ()
		{
			return speed;
		}
		
		public bool GetStatus ()
		{
			return status;
		}
		
		public void SetStatus (bool status)
		{
			this.status = status;
		}
		
		public GameObject GetGameObject ()
		{
			return m_GameObject;
		}
		
		public void SetGameObject (GameObject gameobject)
		{
			m_GameObject = gameobject;
		}
		
		public GameObject GetSubGameObject ()
		{
			return m_SubGameObject;
		}
		
		public void SetSubGameObject (GameObject subgameobject)
		{
			m_SubGameObject = subgameobject;
		}

		/// <summary>
		/// The base class builds nothing. Lift and VehicleElement override this to make their child
		/// cube.
		/// </summary>
		public virtual void Initialize ()
		{
		}
	}
	
	public class Character : STEPS_Object
	{
		public Character (int id, float speed, bool status)
			:base (id, speed, status)
		{
		}
	}
	
	public class VehicleElementType
	{
		public float m_fLength;
		public float m_fWidth;
		public float m_fHeight;
	}
	
	public class VehicleElement : STEPS_Object
	{
		public VehicleElementType m_VehicleElementType;

		public VehicleElement (int id, float speed, bool status)
			:base (id, speed, status)
		{
		}

		/// <summary>
		/// m_VehicleElementType must be set before this call. The cube is offset by half its height
		/// and half its length, so it rests on the parent's origin and stretches forward along z.
		/// For example, length 4 and height 2 give position (0, 1, 2) and a span along z from 0 to
		/// 4.
		/// </summary>
		public override void Initialize ()
		{
			GetGameObject ().name = "Vehicle Element " + GetId ();
			VehicleElementType	vehicleElementType = m_VehicleElementType;
			GameObject cube = GameObject.CreatePrimitive (PrimitiveType.Cube);
			cube.GetComponent <Renderer> ().material.shader = Shader.Find ("Transparent/Diffuse");
			cube.GetComponent <Renderer> ().material.color = new Color (0.75f, 0.75f, 0.75f, 1.0f);
			cube.transform.parent = GetGameObject ().transform;
			cube.transform.localPosition = new Vector3 (0.0f, vehicleElementType.m_fHeight / 2, vehicleElementType.m_fLength / 2);
			cube.transform.localScale = new Vector3 (vehicleElementType.m_fWidth, vehicleElementType.m_fHeight, vehicleElementType.m_fLength);
			SetSubGameObject (cube);
		}
	}
	
	public class Vehicle
	{
		public Dictionary <int, STEPS_Object> m_Elements = new Dictionary <int, STEPS_Object> ();
	}
	
	public class Lift : STEPS_Object
	{
		public float m_fWidth;
		public float m_fDepth;
		public float m_fHeight;
		
		public Lift (int id, float speed, bool status)
			:base (id, speed, status)
		{
		}

		/// <summary>
		/// The three sizes must be set before this call. The cube is centered in x and z and raised
		/// by half its height, so a height of 3 puts its center at y 1.5. The x axis takes the
		/// depth and the z axis takes the width.
		/// </summary>
		public override void Initialize ()
		{
			GetGameObject ().name = "Lift " + GetId ();
			GameObject cube = GameObject.CreatePrimitive (PrimitiveType.Cube);
			cube.GetComponent <Renderer> ().material.shader = Shader.Find ("Transparent/Diffuse");
			cube.GetComponent <Renderer> ().material.color = new Color (0.75f, 0.5f, 0.0f, 1.0f);
			cube.transform.parent = GetGameObject ().transform;
			cube.transform.localPosition = new Vector3 (0.0f, this.m_fHeight / 2.0f, 0.0f);
			cube.transform.localScale = new Vector3 (this.m_fDepth, this.m_fHeight, this.m_fWidth);
			SetSubGameObject (cube);
		}
	}
	#endregion
}
