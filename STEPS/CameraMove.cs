using UnityEngine;

namespace STEPS
{
	public class CameraMove : MonoBehaviour
	{

		/// <summary>
		/// The default is orbit mode. Start applies it through Initialize.
		/// </summary>
		private CameraMove.eCameraModes m_eMode = CameraMove.eCameraModes.CM_ORBIT;
		private float fKeyboardTranslateSpeed = 60.0f;
		private float fMouseRotateSpeed = 100.0f;
		private float fMouseTranslateSpeed = 10.0f;
		private Vector3 vMouseOrigin;
		private bool bRotating;
		private Quaternion qRotation;
		private bool bPanning;
		private Vector3 vPosition;

		public enum eCameraModes
		{
			CM_FREE, //No "up" enforced; left-drag rotation; usual (xyz) translation; 
			CM_ORBIT, //Rotation around a point; Scroll wheel zooms in/ out
			CM_WALKING, //"up" enforced; Rotates the Y axis of the player; usual translation; (optional) jumping
		};

		public CameraMove.eCameraModes GetMode()
		{
			return m_eMode;
		}

		public void SetMode(CameraMove.eCameraModes eMode)
		{
			// Switching mode re-runs Initialize, which adds or removes physics components and
			// resets the orbit angles and target.
			m_eMode = eMode;

			/// Reinit when mode changes, perhaps not the prettiest way to do things, but seems to work.
			Initialize();
		}

		private static float ClampAngle(float angle, float min, float max)
		{
			if (angle < -360F)
				angle += 360F;
			if (angle > 360F)
				angle -= 360F;
			return Mathf.Clamp(angle, min, max);
		}

		private void Initialize()
		{
			// Check to see if your camera has a rigidbody, if not, Method for creating a Rigidbody if your object (perhaps the camera) doesn't have them.
			Rigidbody rb = gameObject.GetComponent<Rigidbody>();
			BoxCollider collider = gameObject.GetComponent<BoxCollider>();

			// Only walking mode keeps a Rigidbody and BoxCollider. Rotation is frozen so the body
			// does not tip over. Every other mode removes both components.
			if (m_eMode == CameraMove.eCameraModes.CM_WALKING)
			{
				if (rb == null)
				{
					rb = gameObject.AddComponent<Rigidbody>();
					//With this constraint, our object will not tumble over when it's supposed to stand up.
					rb.constraints = RigidbodyConstraints.FreezeRotation;
				}

				if (collider == null)
				{
					gameObject.AddComponent<BoxCollider>();
				}
			}
			else //In any other cameras, remove the rigidbody.
			{
				if (rb != null)
				{
					Destroy(rb);
				}

				if (collider != null)
				{
					Destroy(collider);
				}
			}

			// Call specific initialization functions depending on camera mode.
			if (m_eMode == CameraMove.eCameraModes.CM_FREE)
			{
				Initialize_Free();
			}
			else if (m_eMode == CameraMove.eCameraModes.CM_ORBIT)
			{
				Initialize_Orbit();
			}
			else if (m_eMode == CameraMove.eCameraModes.CM_WALKING)
			{
				Initialize_Walking();
			}
		}

		private void Initialize_Free()
		{
		}

		private void Initialize_Orbit()
		{
			Vector3 angles = this.transform.eulerAngles;
			// Yaw goes into x and pitch into y, matching how DoMode_Orbit rebuilds the rotation.
			x = angles.y;
			y = angles.x;

			// The orbit camera orbits whatever the GO is called.
			target = GameObject.Find("People Manager").transform;

			// Make the rigid body not change rotation
			if (GetComponent<Rigidbody>())
				GetComponent<Rigidbody>().freezeRotation = true;
		}

		private void Initialize_Walking()
		{
		}

		void Start()
		{
			Initialize();
		}

		/// <summary>
		/// LateUpdate runs after the other scripts' Update calls, so the orbit position uses the
		/// target's position for this frame.
		/// </summary>
		void LateUpdate()
		{
			// Call specific updating functions depending on camera mode.
			if (m_eMode == CameraMove.eCameraModes.CM_FREE)
			{
				DoMode_Free();
			}
			else if (m_eMode == CameraMove.eCameraModes.CM_ORBIT)
			{
				DoMode_Orbit();
			}
			else if (m_eMode == CameraMove.eCameraModes.CM_WALKING)
			{
				DoMode_Walking();
			}
		}

		private void DoZoom_Free()
		{
			if (Input.GetAxis("Mouse ScrollWheel") < 0)
			{
				// Scrolling out widens the field of view by 10 and scrolling in narrows it by 5.
				// Each limit is checked before the step is applied, so 95 becomes 105.
				GetComponent<Camera>().fieldOfView = GetComponent<Camera>().fieldOfView >= 100 ? 100 : GetComponent<Camera>().fieldOfView + 10;
			}
			if (Input.GetAxis("Mouse ScrollWheel") > 0)
			{
				GetComponent<Camera>().fieldOfView = GetComponent<Camera>().fieldOfView <= 10 ? 10 : GetComponent<Camera>().fieldOfView - 5;
			}
		}

		private void DoMode_Free()
		{
			// If mouse is over GUI, do not process camera movements
			if (GUIUtility.hotControl != 0)
				return;

			// Keyboard translations
			float fTranslateSpeed = fKeyboardTranslateSpeed;
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
			{
				// Ctrl divides the speed by 4 and Shift multiplies it by 4. With the default of
				// 60, Ctrl gives 15, Shift gives 240, and both together give 60.
				fTranslateSpeed /= 4.0f;
			}
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				fTranslateSpeed *= 4.0f;
			}

			Vector3 translate_delta = new Vector3(Input.GetAxis("Horizontal") * fTranslateSpeed * Time.deltaTime, 0,
				Input.GetAxis("Vertical") * fTranslateSpeed * Time.deltaTime);

			this.transform.Translate(translate_delta);

			// Mouse rotations
			if (Input.GetMouseButtonDown(0))
			{
				vMouseOrigin = Input.mousePosition;
				qRotation = this.transform.rotation;
				bRotating = true;
			}

			if (Input.GetMouseButtonUp(0))
			{
				bRotating = false;
			}

			if (bRotating)
			{
				Vector3 delta = Camera.main.ScreenToViewportPoint(Input.mousePosition - vMouseOrigin);

				// Each frame the rotation is reset to its value at press time and then turned by
				// the whole drag since the press. The result depends only on the cursor's offset
				// from where the drag began, so changes do not build up from frame to frame.
				this.transform.rotation = qRotation;
				this.transform.RotateAround(this.transform.position, this.transform.right, -delta.y * fMouseRotateSpeed);
				this.transform.RotateAround(this.transform.position, Vector3.up, delta.x * fMouseRotateSpeed);
			}

			// Middle mouse panning
			if (Input.GetMouseButtonDown(2))
			{
				vMouseOrigin = Input.mousePosition;
				vPosition = this.transform.position;
				bPanning = true;
			}

			if (Input.GetMouseButtonUp(2))
			{
				bPanning = false;
			}

			if (bPanning)
			{
				Vector3 delta = Camera.main.ScreenToViewportPoint(Input.mousePosition - vMouseOrigin);
				// The total factor is fMouseTranslateSpeed * 10, so a drag across the full
				// viewport width moves the camera 100 units by default.
				Vector3 pan_delta = new Vector3(-delta.x * fMouseTranslateSpeed * 10.0f, -delta.y * fMouseTranslateSpeed * 10.0f, 0);

				// As with rotation, panning starts again from the position captured at press time
				// and applies the full drag offset.
				this.transform.position = vPosition;
				this.transform.Translate(pan_delta);
			}

			DoZoom_Free();
		}

		private void DoZoom_Orbit()
		{
			if (Input.GetAxis("Mouse ScrollWheel") < 0)
			{
				distance += 10.0f;
			}
			// Distance only shrinks while it is above 10. For example, 15 goes to 5 and then stays
			// at 5.
			if (Input.GetAxis("Mouse ScrollWheel") > 0 && distance > 10.0f)
			{
				distance -= 10.0f;
			}
		}

		private void DoMode_Orbit()
		{
			/// If mouse is over GUI, do not process camera movements
			if (UnityEngine.GUIUtility.hotControl != 0)
				return;

			// Unlike free and walking modes, orbit adds the per-frame mouse axis deltas to x and y
			// instead of using an offset from the press position.
			if (Input.GetMouseButtonDown(0))
			{
				bRotating = true;
			}

			if (Input.GetMouseButtonUp(0))
			{
				bRotating = false;
			}

			if (bRotating && target)
			{
				x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
				y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
				// This wraps once by 360 and then clamps pitch to yMinLimit..yMaxLimit, which
				// default to -10..50 degrees.
				y = ClampAngle(y, yMinLimit, yMaxLimit);
			}

			// Middle mouse panning
			if (Input.GetMouseButtonDown(2))
			{
				vMouseOrigin = Input.mousePosition;
				vPosition = target.position;
				bPanning = true;
			}

			if (Input.GetMouseButtonUp(2))
			{
				bPanning = false;
			}

			if (bPanning)
			{
				Vector3 dirStart = vMouseOrigin;
				// Both screen points are projected to the depth of the orbit distance, so the
				// world-space offset matches how far the scene appears to move under the cursor.
				// Start minus end moves the target against the drag, so the geometry follows the
				// mouse.
				dirStart.z = Camera.main.nearClipPlane + distance;
				Vector3 dirEnd = Input.mousePosition;
				dirEnd.z = Camera.main.nearClipPlane + distance;
				Vector3 worldStart = Camera.main.ScreenToWorldPoint(dirStart);
				Vector3 worldEnd = Camera.main.ScreenToWorldPoint(dirEnd);
				Vector3 translate_delta = worldStart - worldEnd;

				target.position = vPosition;
				target.Translate(translate_delta, Space.World);
			}

			DoZoom_Orbit();

			// x holds yaw and y holds pitch, so they go into Euler in swapped order: pitch first,
			// then yaw.
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			// Keep the geometry centered.
			Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;

			this.transform.rotation = rotation;
			this.transform.position = position;
		}

		private void DoMode_Walking()
		{
			Vector3 translate_delta = new Vector3(Input.GetAxis("Horizontal") * fKeyboardTranslateSpeed * Time.deltaTime, 0,
				Input.GetAxis("Vertical") * fKeyboardTranslateSpeed * Time.deltaTime);

			this.transform.Translate(translate_delta);

			if (Input.GetButtonDown("Jump"))
			{
				// The upward velocity of 6 replaces the body's whole velocity, including any
				// horizontal part.
				this.GetComponent<Rigidbody>().velocity = new Vector3(0, 6, 0);
			}

			// Mouse rotations
			if (Input.GetMouseButtonDown(0))
			{
				vMouseOrigin = Input.mousePosition;
				qRotation = this.transform.rotation;
				bRotating = true;
			}

			if (Input.GetMouseButtonUp(0))
			{
				bRotating = false;
			}

			if (bRotating)
			{
				Vector3 delta = Camera.main.ScreenToViewportPoint(Input.mousePosition - vMouseOrigin);

				this.transform.rotation = qRotation;
				this.transform.RotateAround(this.transform.position, this.transform.right, -delta.y * fMouseRotateSpeed);
				this.transform.RotateAround(this.transform.position, Vector3.up, delta.x * fMouseRotateSpeed);
			}
		}

		public float distance = 100.0f;
		public float xSpeed = 250.0f;
		public float ySpeed = 120.0f;

		public float yMinLimit = -10f;
		public float yMaxLimit = 50f;

		public float xMinLimit = -90f;
		public float xMaxLimit = 90f;

		public Transform target;

		private float x;
		private float y;
	}
}
