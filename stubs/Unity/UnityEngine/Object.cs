// Stand-in for UnityEngine.Object: a name, Unity's "fake null" once destroyed, and the static
// Instantiate/Destroy/DontDestroyOnLoad/FindObjectOfType calls, all served by Engine.
namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;

		public string name { get; set; }

		static bool IsNull(Object _o)
		{
			return ReferenceEquals(_o, null) || _o.m_Destroyed;
		}

		public static bool operator ==(Object _a, Object _b)
		{
			bool an = IsNull(_a), bn = IsNull(_b);
			if (an || bn) return an && bn;
			return ReferenceEquals(_a, _b);
		}

		public static bool operator !=(Object _a, Object _b)
		{
			return !(_a == _b);
		}

		public static implicit operator bool(Object _o)
		{
			return !IsNull(_o);
		}

		public override bool Equals(object _o)
		{
			return ReferenceEquals(this, _o) || (_o == null && m_Destroyed);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			// Returns only the name, which is null until one is set; Unity's Object.ToString puts
			// the type in parentheses after the name.
			return name;
		}

		public static void Destroy(Object _obj)
		{
			Engine.Destroy(_obj);
		}

		public static void DontDestroyOnLoad(Object _obj)
		{
			Engine.Keep(_obj);
		}

		public static T Instantiate<T>(T _original) where T : Object
		{
			return (T)Engine.Clone(_original);
		}

		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
		{
			Object clone = Engine.Clone(_original);
			Transform tr = clone is GameObject ? ((GameObject)clone).transform : ((Component)clone).transform;
			tr.position = _position;
			tr.localRotation = _rotation;
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.FindObjectOfType<T>();
		}
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute { }

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute { }

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : System.Attribute { }
}
