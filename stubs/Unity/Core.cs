// Stand-in for Unity's scene objects (UnityEngine): not Unity itself. Objects, GameObjects,
// components and transforms, with the scene that holds every GameObject made in play or edit.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
	public class Object
	{
		string m_strName = "";
		internal bool m_bDestroyed;

		public virtual string name
		{
			get { return m_strName; }
			set { m_strName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_bDestroyed;
		}

		// As in Unity, a destroyed Object compares equal to null and is false.
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal virtual void OnDestroy()
		{
			m_bDestroyed = true;
		}

		/// <summary>
		/// The object is destroyed at once, so it reads as null in the same frame, unlike Unity,
		/// which destroys it after the current update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				obj.OnDestroy();
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			Destroy(obj);
		}

		/// <summary>
		/// Only a GameObject can be cloned in this stub; any other Object throws
		/// InvalidCastException, unlike Unity, which also clones components with their GameObject.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject goClone = ((GameObject)original).Clone(null);
			goClone.transform.position = position;
			goClone.transform.rotation = rotation;
			return goClone;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> lsFound = new List<Object>();
			foreach (GameObject go in Scene.GameObjects)
			{
				if (go.activeInHierarchy)
				{
					lsFound.AddRange(go.Components.Where(c => type.IsInstanceOfType(c)));
					if (type.IsInstanceOfType(go))
					{
						lsFound.Add(go);
					}
				}
			}
			Array arrFound = Array.CreateInstance(type, lsFound.Count);
			for (int i = 0; i < lsFound.Count; i++)
			{
				arrFound.SetValue(lsFound[i], i);
			}
			return (Object[])arrFound;
		}
	}

	public class ScriptableObject : Object
	{
	}

	public enum Space
	{
		World,
		Self
	}

	/// <summary>
	/// Only the cube of Unity's primitive types.
	/// </summary>
	public enum PrimitiveType
	{
		Cube,
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();

		/// <summary>
		/// Any string is taken here, unlike Unity, which throws for a tag not defined in its tag
		/// manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		// A GameObject outside the scene is a loaded asset, such as a prefab.
		internal GameObject(string name, bool bInScene)
		{
			this.name = name;
			Components.Add(new Transform(this));
			if (bInScene)
			{
				Scene.GameObjects.Add(this);
			}
		}

		public Transform transform { get { return (Transform)Components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// No OnEnable or OnDisable messages are sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		/// <summary>
		/// The behaviour is only attached, unlike Unity, which runs its Awake and OnEnable here.
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T));
			component.m_GameObject = this;
			Components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in Components)
			{
				if (!component.m_bDestroyed && component is T)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Only an exact name matches, unlike Unity, which reads a name with '/' as a path through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Scene.GameObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().mesh = Mesh.Cube();
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
			go.AddComponent<BoxCollider>();
			return go;
		}

		internal override void OnDestroy()
		{
			foreach (Transform child in transform.Children.ToList())
			{
				child.gameObject.OnDestroy();
			}
			if (transform.parent != null)
			{
				transform.parent.Children.Remove(transform);
			}
			foreach (Component component in Components)
			{
				component.m_bDestroyed = true;
			}
			Scene.GameObjects.Remove(this);
			base.OnDestroy();
		}

		// A copy in the scene, with copies of its components and children.
		internal GameObject Clone(Transform parent)
		{
			GameObject goClone = new GameObject(name + "(Clone)");
			goClone.tag = tag;
			goClone.activeSelf = activeSelf;
			goClone.transform.parent = parent;
			goClone.transform.localPosition = transform.localPosition;
			goClone.transform.localRotation = transform.localRotation;
			goClone.transform.localScale = transform.localScale;
			foreach (Component component in Components.Skip(1).Where(c => !c.m_bDestroyed))
			{
				goClone.Components.Add(component.CloneTo(goClone));
			}
			foreach (Transform child in transform.Children)
			{
				child.gameObject.Clone(goClone.transform).name = child.gameObject.name;
			}
			return goClone;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		internal override void OnDestroy()
		{
			m_GameObject.Components.Remove(this);
			base.OnDestroy();
		}

		internal Component CloneTo(GameObject goOwner)
		{
			// A shallow copy, whose references still point at the original objects, unlike Unity's
			// Instantiate, which remaps references into the copied hierarchy.
			Component clone = (Component)MemberwiseClone();
			clone.m_GameObject = goOwner;
			return clone;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		internal readonly List<Transform> Children = new List<Transform>();
		Transform m_Parent;
		Quaternion m_qLocalRotation = Quaternion.identity;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		internal Transform(GameObject go)
		{
			m_GameObject = go;
		}

		public Quaternion localRotation
		{
			get { return m_qLocalRotation; }
			set { m_qLocalRotation = value.Normalized(); }
		}

		// Setting the parent keeps the world pose, as in Unity.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 vPosition = position;
				Quaternion qRotation = rotation;
				Vector3 vScale = lossyScale;
				if (m_Parent != null)
				{
					m_Parent.Children.Remove(this);
				}
				m_Parent = value;
				if (m_Parent != null)
				{
					m_Parent.Children.Add(this);
				}
				position = vPosition;
				rotation = qRotation;
				Vector3 vParentScale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
				localScale = new Vector3(vScale.x / vParentScale.x, vScale.y / vParentScale.y, vScale.z / vParentScale.z);
			}
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
		}

		Vector3 TransformPoint(Vector3 vLocal)
		{
			Vector3 vOut = localRotation * Vector3.Scale(localScale, vLocal) + localPosition;
			return m_Parent == null ? vOut : m_Parent.TransformPoint(vOut);
		}

		Vector3 InverseTransformPoint(Vector3 vWorld)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((m_Parent == null ? vWorld : m_Parent.InverseTransformPoint(vWorld)) - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value.Normalized(); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		// In the object's own axes, as Unity's default Space.Self.
		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.World ? translation : rotation * translation);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
