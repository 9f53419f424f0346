using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace STEPS
{
	/// <summary>
	/// The component on "People Manager": starts the player and plays the tracking events back.
	/// </summary>
	public class STEPS_Import : MonoBehaviour
	{
		public STEPS_Scene m_Scene = new STEPS_Scene ();

		private const int m_iPeople = 0;
		private const int m_iVehicles = 1;
		private const int m_iLifts = 2;

		/// <summary>
		/// Each moving object with its position in each frame.
		/// </summary>
		private Dictionary <STEPS_Object, List <Vector3>> m_Tracks = new Dictionary <STEPS_Object, List <Vector3>> ();

		/// <summary>
		/// The people type reference of each person, by id.
		/// </summary>
		private Dictionary <int, int> m_PeopleTypeOfCharacter = new Dictionary <int, int> ();

		void Start ()
		{
			Camera mainCamera = Camera.main;
			if (mainCamera == null)
			{
				GameObject goCamera = new GameObject ("Main Camera");
				goCamera.tag = "MainCamera";
				mainCamera = goCamera.AddComponent <Camera> ();
			}
			if (m_Scene.m_iDefaultCamera >= 0 && m_Scene.m_iDefaultCamera < m_Scene.m_Cameras.Count && m_Scene.m_Cameras [m_Scene.m_iDefaultCamera].m_Camera != null)
			{
				mainCamera.CopyFrom (m_Scene.m_Cameras [m_Scene.m_iDefaultCamera].m_Camera);
			}
			if (mainCamera.GetComponent <CameraMove> () == null)
			{
				mainCamera.gameObject.AddComponent <CameraMove> ();
			}

			gameObject.AddComponent <STEPS_GUI> ().SetScene (m_Scene);

			foreach (string strTrackingEvent in m_Scene.m_strTrackingEvents)
			{
				// As the inspector's scan, the copies are found under Resources; an entry with no
				// file picked yet loads nothing.
				TextAsset txtTrackingEvent = Resources.Load ("Tracking Events/" + strTrackingEvent, typeof (TextAsset)) as TextAsset;
				if (txtTrackingEvent != null)
				{
					ImportTrackingEvents (txtTrackingEvent.bytes, m_iPeople);
				}
			}
			if (m_Scene.m_bVehicleIncludeData && m_Scene.m_bVehicleSeparateTrackingEventData && m_Scene.m_strVehicleTrackingEvent != "")
			{
				ImportTrackingEvents (File.ReadAllBytes (m_Scene.m_strVehicleTrackingEvent), m_iVehicles);
			}
			if (m_Scene.m_bLiftIncludeData && m_Scene.m_bLiftSeparateTrackingEventData && m_Scene.m_strLiftTrackingEvent != "")
			{
				ImportTrackingEvents (File.ReadAllBytes (m_Scene.m_strLiftTrackingEvent), m_iLifts);
			}

			m_Scene.SetAnimatedChars (m_Scene.m_iPeopleModel == 1);
			m_Scene.SetTransparentVehicles (m_Scene.m_bVehicleTransparent);
			m_Scene.SetTransparentLifts (m_Scene.m_bLiftTransparent);
		}

		void Update ()
		{
			if (!m_Scene.GetStopped () && !m_Scene.GetPaused () && m_Scene.GetTimeStep () > 0)
			{
				double dTimeFrame = m_Scene.GetCurrentTimeFrame () + Time.deltaTime * m_Scene.m_fAnimationSpeed / m_Scene.GetTimeStep ();
				if (dTimeFrame > m_Scene.GetEndFrame ())
				{
					if (m_Scene.GetLoop ())
					{
						dTimeFrame = m_Scene.GetStartFrame ();
					}
					else
					{
						dTimeFrame = m_Scene.GetEndFrame ();
						m_Scene.SetStopped (true);
					}
				}
				m_Scene.SetCurrentTimeFrame (dTimeFrame);
			}

			// In every state, so that the time slider seeks.
			int iFrame = (int)m_Scene.GetCurrentTimeFrame ();
			foreach (KeyValuePair <STEPS_Object, List <Vector3>> track in m_Tracks)
			{
				List <Vector3> lsPositions = track.Value;
				track.Key.GetGameObject ().transform.position = lsPositions [Math.Max (0, Math.Min (iFrame, lsPositions.Count - 1))];
			}

			foreach (KeyValuePair <int, STEPS_Object> character in m_Scene.m_Characters)
			{
				GameObject goFigure = character.Value.GetSubGameObject ();
				int iPeopleType;
				if (goFigure != null && goFigure.GetComponent <Renderer> () != null && m_PeopleTypeOfCharacter.TryGetValue (character.Key, out iPeopleType))
				{
					int iPosition = m_Scene.GetPeopleTypePosition (iPeopleType);
					if (iPosition != -1)
					{
						goFigure.GetComponent <Renderer> ().material.color = m_Scene.m_PeopleTypes [iPosition].m_rgbaColor;
					}
				}
			}
		}

		/// <summary>
		/// Reads a tracking event file (.ste) as people, vehicles or lifts: the frames set the time
		/// step and the end frame, and the k-th event of an object is its position in frame k.
		/// </summary>
		private void ImportTrackingEvents (byte [] arrBytes, int iKind)
		{
			BinaryReader br = new BinaryReader (new MemoryStream (arrBytes), Encoding.Unicode);

			// Signature, version and whether STE textures were written
			br.ReadBytes (4);
			br.ReadUInt32 ();
			br.ReadBoolean ();

			int iFrames = br.ReadInt32 ();
			int [] arrFrames = new int [iFrames];
			for (int i = 0; i < iFrames; i++)
			{
				arrFrames [i] = br.ReadInt32 ();
			}
			if (iFrames > 0)
			{
				m_Scene.SetTimeStep (arrFrames [0] / 1000.0f);
				m_Scene.SetStartFrame (0);
				m_Scene.SetEndFrame (Math.Max (m_Scene.GetEndFrame (), (uint)(iFrames - 1)));
			}

			List <STEPS_Object> lsObjects = new List <STEPS_Object> ();

			int iObjects = br.ReadInt32 ();
			for (int i = 0; i < iObjects; i++)
			{
				int iID = br.ReadInt32 ();
				float fA = br.ReadSingle ();
				float fB = br.ReadSingle ();
				float fC = br.ReadSingle ();

				if (iKind == m_iPeople)
				{
					Character character = new Character (iID, 0.0f, true);
					character.GetGameObject ().name = "Character " + iID;
					// The figure is built while the character sits at the origin, as
					// SetAnimatedChars does, so its local placement is kept.
					GameObject goFigure = m_Scene.createCharacter (iID, 0);
					goFigure.transform.parent = character.GetGameObject ().transform;
					character.SetSubGameObject (goFigure);
					m_Scene.m_Characters [iID] = character;
					lsObjects.Add (character);
				}
				else if (iKind == m_iVehicles)
				{
					VehicleElementType vehicleElementType = new VehicleElementType ();
					vehicleElementType.m_fLength = fA;
					vehicleElementType.m_fWidth = fB;
					vehicleElementType.m_fHeight = fC;
					m_Scene.m_VehicleElementTypes [iID] = vehicleElementType;
				}
				else
				{
					Lift lift = new Lift (iID, 0.0f, true);
					lift.m_fWidth = fA;
					lift.m_fDepth = fB;
					lift.m_fHeight = fC;
					lift.Initialize ();
					m_Scene.m_Lifts [iID] = lift;
					lsObjects.Add (lift);
				}
			}

			int iGroups = br.ReadInt32 ();
			for (int i = 0; i < iGroups; i++)
			{
				int iGroupID = br.ReadInt32 ();
				Vehicle vehicle = new Vehicle ();
				if (iKind == m_iVehicles)
				{
					m_Scene.m_Vehicles [iGroupID] = vehicle;
				}

				int iObjectsInGroup = br.ReadInt32 ();
				for (int j = 0; j < iObjectsInGroup; j++)
				{
					int iP = br.ReadInt32 ();
					int iQ = br.ReadInt32 ();

					if (iKind == m_iPeople)
					{
						// Each group is a people type, and p a person of that type
						m_PeopleTypeOfCharacter [iP] = iGroupID;
					}
					else if (iKind == m_iVehicles)
					{
						// p is the element, q its element type
						VehicleElement vehicleElement = new VehicleElement (iP, 0.0f, true);
						vehicleElement.m_VehicleElementType = m_Scene.m_VehicleElementTypes [iQ];
						vehicleElement.Initialize ();
						vehicle.m_Elements [iP] = vehicleElement;
						lsObjects.Add (vehicleElement);
					}
				}
			}

			Dictionary <int, List <Vector3>> dicPositions = new Dictionary <int, List <Vector3>> ();
			int iEvents = br.ReadInt32 ();
			for (int i = 0; i < iEvents; i++)
			{
				int iID = br.ReadInt32 ();
				float fX = br.ReadSingle ();
				float fY = br.ReadSingle ();
				float fZ = br.ReadSingle ();

				if (!dicPositions.ContainsKey (iID))
				{
					dicPositions [iID] = new List <Vector3> ();
				}
				// y and z swapped, as ImportSTG swaps the model's axes
				dicPositions [iID].Add (new Vector3 (fX, fZ, fY));
			}

			foreach (STEPS_Object _object in lsObjects)
			{
				if (dicPositions.ContainsKey (_object.GetId ()))
				{
					m_Tracks [_object] = dicPositions [_object.GetId ()];
				}
			}

			br.Close ();
		}
	}
}
