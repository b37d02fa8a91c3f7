// Stand-ins for Unity's audio, animation, camera, textures, colliders and physics: plain holders of
// what is set on them. Nothing is rendered or simulated; a raycast hits nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string _name) { name = _name; }
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public AudioClip clip;
		public AudioClip lastOneShot;
		// Clips are blank placeholders, each a second long.
		double mEnd;
		public bool isPlaying { get { return Time.mTime < mEnd; } }

		public void Play() { mEnd = clip != null ? Time.mTime + 1 : 0; }
		public void Stop() { mEnd = 0; }
		public void PlayOneShot(AudioClip _clip) { lastOneShot = _clip; }
	}

	public class AudioListener : Behaviour { }

	public class Animator : Behaviour
	{
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string _name, bool _value) { parameters[_name] = _value; }
		public void SetTrigger(string _name) { parameters[_name] = true; }
	}

	public class Animation : Behaviour
	{
		public string playing;

		public void Play(string _name) { playing = _name; }
		public void Stop() { playing = null; }
	}

	public class Camera : Behaviour
	{
		static Camera mMain;

		public float aspect;

		public static Camera main
		{
			get
			{
				// Unity returns null when no camera is tagged MainCamera. This stub makes a camera
				// on first use and keeps returning it.
				if (mMain == null) mMain = new GameObject("Main Camera").AddComponent<Camera>();
				return mMain;
			}
		}

		public Ray ScreenPointToRay(Vector3 _position)
		{
			return new Ray(_position, Vector3.forward);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 _origin, Vector3 _direction) { origin = _origin; direction = _direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance)
		{
			_hit = default(RaycastHit);
			return false;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size;
	}

	public class Collider2D : Behaviour { }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new Shader, even for an unknown name. Unity's Shader.Find returns null
		/// in that case.
		/// </summary>
		public static Shader Find(string _name) { return new Shader { name = _name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;

		public Material(Shader _shader) { shader = _shader; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public byte[] bytes;

		public Texture2D(int _width, int _height) { }

		public bool LoadImage(byte[] _data)
		{
			// The data is stored, not decoded, and the result is always true. Unity returns false
			// for data it cannot decode.
			bytes = _data;
			return true;
		}
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string _className) { }

		public T GetStatic<T>(string _field) { return default(T); }
		public void CallStatic(string _method, params object[] _args) { }
		public T CallStatic<T>(string _method, params object[] _args) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _className) : base(_className) { }
	}
}
