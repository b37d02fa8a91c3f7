// Stand-in for UnityEngine.GameObject: its components, active state, tag and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_Kept;

		public GameObject() : this("New Game Object") { }

		public GameObject(string _name)
		{
			name = _name;
			tag = "Untagged";
			m_IsAsset = Engine.BuildingAsset;
			transform = new Transform();
			transform.gameObject = this;
			m_Components.Add(transform);
			Engine.Register(this);
		}

		public Transform transform { get; private set; }
		public string tag { get; set; }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool _value)
		{
			if (m_ActiveSelf == _value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = _value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type _type)
		{
			Component c = (Component)Activator.CreateInstance(_type);
			c.gameObject = this;
			m_Components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T t && !c.m_Destroyed) return t;
			}
			return default(T);
		}

		public void SendMessage(string _method)
		{
			Engine.SendMessage(this, _method, null, false);
		}

		public void SendMessage(string _method, object _value)
		{
			Engine.SendMessage(this, _method, _value, true);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public virtual Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string _method)
		{
			gameObject.SendMessage(_method);
		}

		public void SendMessage(string _method, object _value)
		{
			gameObject.SendMessage(_method, _value);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_EnableCalled;
		internal bool m_Started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (value) Engine.Enable(this);
				else Engine.Disable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(System.Collections.IEnumerator _routine)
		{
			return Engine.StartCoroutine(this, _routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> m_Children = new List<Transform>();
		Transform mParent;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }
		public override Transform transform { get { return this; } }

		public Quaternion localRotation
		{
			get { return new Quaternion(localEulerAngles); }
			set { localEulerAngles = value.eulerAngles; }
		}

		// World position is the plain sum of the local positions up the parents.
		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}

		public Transform parent
		{
			get { return mParent; }
			set
			{
				// Only the world position survives a reparent, since this Transform keeps no world
				// rotation or scale. Unity also keeps the world rotation and scale by changing the
				// local ones.
				Vector3 world = position;
				bool was = gameObject.activeInHierarchy;
				if (mParent != null) mParent.m_Children.Remove(this);
				mParent = value;
				if (value != null) value.m_Children.Add(this);
				position = world;
				if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !was);
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int _index)
		{
			return m_Children[_index];
		}

		public Transform FindChild(string _name)
		{
			return m_Children.Find(t => t.gameObject.name == _name);
		}

		/// <summary>
		/// The angles are simply added to the Euler angles. Unity's Rotate composes rotations,
		/// which differs once rotations about more than one axis combine.
		/// </summary>
		public void Rotate(Vector3 _eulers)
		{
			localEulerAngles += _eulers;
		}

		/// <summary>
		/// Adds the axis times the angle to the Euler angles instead of rotating about the axis as
		/// Unity does.
		/// </summary>
		public void Rotate(Vector3 _axis, float _angle)
		{
			localEulerAngles += _axis * _angle;
		}
	}
}
