// The engine's part of the stand-in, driven by the host (the example and the tests): the frame
// call, message methods found by reflection, coroutines, deferred Destroy, scene loading through
// the host's loader, Resources.Load through the host's prefab table, Instantiate, and the one
// helper that makes a scene or prefab object with its serialized fields filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal MonoBehaviour mOwner;
		internal bool mDone;
		internal object mWaitFor;
		internal int mReadyFrame;
		internal double mReadyTime;
	}

	public static class Engine
	{
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<GameObject> mObjects = new List<GameObject>();
		static readonly List<Object> mToDestroy = new List<Object>();
		static readonly List<Coroutine> mCoroutines = new List<Coroutine>();
		static readonly List<Action> mInput = new List<Action>();
		static readonly List<Behaviour> mPending = new List<Behaviour>();
		static readonly Dictionary<string, Object> mResources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> mMethods = new Dictionary<(Type, string, int), MethodInfo>();
		static int mSuspend;
		static string mPendingScene;
		static string[] mBuildList = new string[0];

		/// <summary>Exceptions thrown by the game's message methods and coroutines, and unreceived messages.</summary>
		public static readonly List<string> Errors = new List<string>();

		/// <summary>Builds a scene's objects from its name (the host's scene table).</summary>
		public static Action<string> SceneLoader;
		/// <summary>Makes the prefab at a Resources path (the host's prefab table).</summary>
		public static Func<string, Object> PrefabLoader;
		/// <summary>The other components a component's own object carries.</summary>
		public static Func<Type, Type[]> Companions = _t => Type.EmptyTypes;
		/// <summary>The length an array field gets.</summary>
		public static Func<FieldInfo, int> ArrayLength = _f => 0;
		/// <summary>The Resources path of the prefab a GameObject field points at, or null for a fresh child.</summary>
		public static Func<FieldInfo, string> FieldPrefab = _f => null;

		internal static bool BuildingAsset;

		public static void SetBuildList(params string[] _scenes)
		{
			mBuildList = _scenes;
		}

		internal static string SceneName(int _index)
		{
			return _index >= 0 && _index < mBuildList.Length ? mBuildList[_index] : null;
		}

		public static void PressKey(KeyCode _key)
		{
			Input.mKeysDown.Add(_key);
		}

		/// <summary>Runs during the next frame after the Update calls, as NGUI delivers a tap.</summary>
		public static void InFrame(Action _input)
		{
			mInput.Add(_input);
		}

		public static void Mouse(bool _down, bool _up)
		{
			Input.mMouseDown = _down;
			Input.mMouseUp = _up;
		}

		/// <summary>Everything back to a fresh start: no objects, no saved settings, time zero.</summary>
		public static void Reset()
		{
			foreach (GameObject go in mObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			mObjects.Clear();
			mToDestroy.Clear();
			mCoroutines.Clear();
			mInput.Clear();
			mPending.Clear();
			mResources.Clear();
			mPendingScene = null;
			mSuspend = 0;
			BuildingAsset = false;
			PlayerPrefs.mValues.Clear();
			Input.mKeysDown.Clear();
			Mouse(false, false);
			Time.frameCount = 0;
			Time.mTime = 0;
			Time.timeScale = 1f;
			Application.OpenedURLs.Clear();
			Application.QuitCalled = false;
			Application.loadedLevelName = null;
			Errors.Clear();
		}

		#region Frames

		static bool Runnable(Behaviour _b)
		{
			return !_b.m_Destroyed && _b.m_Enabled && _b.m_Awoken && _b.gameObject.activeInHierarchy;
		}

		// Children come before their parents, so a parent's Start finds its children started.
		static IEnumerable<GameObject> PostOrder(GameObject _go)
		{
			foreach (Transform t in _go.transform.m_Children.ToList())
			{
				foreach (GameObject g in PostOrder(t.gameObject)) yield return g;
			}
			yield return _go;
		}

		/// <summary>One frame: Start, FixedUpdate, Update, coroutines, then Destroy and scene loading.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.mTime += Time.deltaTime;

			List<MonoBehaviour> list = mObjects.Where(g => g.transform.parent == null).ToList().SelectMany(PostOrder)
				.SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in list)
			{
				if (Runnable(b) && !b.m_Started)
				{
					b.m_Started = true;
					if (Call(b, "Start", null) is IEnumerator routine) StartCoroutine(b, routine);
				}
			}
			// FixedUpdate runs exactly once per frame here, before Update. Unity runs it on its
			// fixed timestep, so one frame can have none or several. LateUpdate is never called by
			// this stub.
			foreach (MonoBehaviour b in list) if (Runnable(b) && b.m_Started) Call(b, "FixedUpdate", null);
			foreach (MonoBehaviour b in list) if (Runnable(b) && b.m_Started) Call(b, "Update", null);
			List<Action> input = mInput.ToList();
			mInput.Clear();
			input.ForEach(a => a());
			ResumeCoroutines();

			Input.mKeysDown.Clear();
			Mouse(false, false);
			ProcessDestroys();
			if (mPendingScene != null) DoLoad();
		}

		#endregion

		#region Messages

		static MethodInfo FindMethod(Type _type, string _name, int _params)
		{
			if (mMethods.TryGetValue((_type, _name, _params), out MethodInfo m)) return m;
			for (Type t = _type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(ALL).FirstOrDefault(x => x.Name == _name && x.GetParameters().Length == _params);
			}
			mMethods[(_type, _name, _params)] = m;
			return m;
		}

		static object Invoke(Component _c, MethodInfo _m, object[] _args)
		{
			try
			{
				return _m.Invoke(_c, _args);
			}
			catch (TargetInvocationException e)
			{
				Error(_c.GetType().Name + "." + _m.Name + ": " + e.InnerException);
				return null;
			}
		}

		static object Call(Component _c, string _name, object[] _args)
		{
			MethodInfo m = FindMethod(_c.GetType(), _name, _args == null ? 0 : _args.Length);
			return m == null ? null : Invoke(_c, m, _args);
		}

		static void Error(string _msg)
		{
			Errors.Add(_msg);
			Console.Error.WriteLine(_msg);
		}

		internal static void SendMessage(GameObject _go, string _name, object _value, bool _hasValue)
		{
			if (!_go.activeInHierarchy) return;
			bool received = false;
			foreach (MonoBehaviour b in _go.m_Components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = _hasValue ? FindMethod(b.GetType(), _name, 1) : null;
				if (m != null && (_value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(_value)))
				{
					Invoke(b, m, new object[] { _value });
					received = true;
				}
				else if ((m = FindMethod(b.GetType(), _name, 0)) != null)
				{
					Invoke(b, m, null);
					received = true;
				}
			}
			if (!received) Error("SendMessage " + _name + " has no receiver on " + _go.name);
		}

		#endregion

		#region Objects

		internal static void Register(GameObject _go)
		{
			if (!_go.m_IsAsset) mObjects.Add(_go);
		}

		internal static void Added(Component _c)
		{
			if (!(_c is Behaviour b) || _c.gameObject.m_IsAsset) return;
			if (mSuspend > 0) mPending.Add(b);
			else Activate(b);
		}

		static void Activate(Behaviour _b)
		{
			if (_b.m_Destroyed || !_b.gameObject.activeInHierarchy) return;
			if (!_b.m_Awoken)
			{
				_b.m_Awoken = true;
				Call(_b, "Awake", null);
			}
			if (_b.m_Enabled && !_b.m_EnableCalled && !_b.m_Destroyed && _b.gameObject.activeInHierarchy)
			{
				_b.m_EnableCalled = true;
				Call(_b, "OnEnable", null);
			}
		}

		static void Deactivate(Behaviour _b)
		{
			if (!_b.m_EnableCalled) return;
			_b.m_EnableCalled = false;
			Call(_b, "OnDisable", null);
		}

		internal static void Enable(Behaviour _b)
		{
			if (_b.m_Awoken && !mPending.Contains(_b)) Activate(_b);
		}

		internal static void Disable(Behaviour _b)
		{
			Deactivate(_b);
		}

		static IEnumerable<GameObject> Tree(GameObject _go)
		{
			yield return _go;
			foreach (Transform t in _go.transform.m_Children.ToList())
			{
				foreach (GameObject g in Tree(t.gameObject)) yield return g;
			}
		}

		internal static void ActiveChanged(GameObject _go, bool _nowActive)
		{
			if (_go.m_IsAsset || _go.m_Destroyed) return;
			foreach (GameObject g in Tree(_go).ToList())
			{
				foreach (Behaviour b in g.m_Components.OfType<Behaviour>().ToList())
				{
					if (_nowActive)
					{
						if (!mPending.Contains(b)) Activate(b);
					}
					else
					{
						Deactivate(b);
						if (b is MonoBehaviour mb) StopCoroutines(mb);
					}
				}
			}
		}

		static void Suspend()
		{
			mSuspend++;
		}

		static int Depth(Transform _t)
		{
			return _t.parent == null ? 0 : Depth(_t.parent) + 1;
		}

		// Objects made together wake children first, as they start.
		static void Resume()
		{
			if (--mSuspend > 0) return;
			List<Behaviour> pending = mPending.OrderByDescending(b => Depth(b.transform)).ToList();
			mPending.Clear();
			foreach (Behaviour b in pending) Activate(b);
		}

		internal static void Keep(Object _obj)
		{
			GameObject go = _obj as GameObject ?? (_obj as Component)?.gameObject;
			if (go != null && go.transform.parent == null) go.m_Kept = true;
		}

		internal static void Destroy(Object _obj)
		{
			if (_obj != null && !mToDestroy.Contains(_obj)) mToDestroy.Add(_obj);
		}

		static void ProcessDestroys()
		{
			while (mToDestroy.Count > 0)
			{
				Object obj = mToDestroy[0];
				mToDestroy.RemoveAt(0);
				if (obj.m_Destroyed) continue;
				if (obj is GameObject go) DestroyNow(go);
				else if (obj is Component c) DestroyComponent(c);
				else obj.m_Destroyed = true;
			}
		}

		static void DestroyComponent(Component _c)
		{
			if (_c is Behaviour b)
			{
				Deactivate(b);
				if (b.m_Awoken) Call(b, "OnDestroy", null);
				if (b is MonoBehaviour mb) StopCoroutines(mb);
			}
			_c.m_Destroyed = true;
			_c.gameObject.m_Components.Remove(_c);
		}

		static void DestroyNow(GameObject _go)
		{
			if (_go.m_Destroyed) return;
			List<GameObject> tree = Tree(_go).ToList();
			foreach (GameObject g in tree)
			{
				foreach (Behaviour b in g.m_Components.OfType<Behaviour>()) Deactivate(b);
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToList())
				{
					if (c is Behaviour b && b.m_Awoken) Call(b, "OnDestroy", null);
					if (c is MonoBehaviour mb) StopCoroutines(mb);
					c.m_Destroyed = true;
				}
				g.m_Destroyed = true;
				mObjects.Remove(g);
			}
			if (_go.transform.parent != null) _go.transform.parent.m_Children.Remove(_go.transform);
		}

		internal static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in mObjects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components) if (c is T t && !c.m_Destroyed) return t;
			}
			return null;
		}

		/// <summary>Every live component of a type, for the host to read.</summary>
		public static List<T> FindAll<T>()
		{
			return mObjects.SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed).OfType<T>().ToList();
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
		{
			Coroutine co = new Coroutine { mOwner = _owner };
			co.mStack.Push(_routine);
			Step(co);
			if (!co.mDone) mCoroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour _owner)
		{
			foreach (Coroutine co in mCoroutines) if (co.mOwner == (object)_owner) co.mDone = true;
		}

		static void Step(Coroutine _co)
		{
			_co.mWaitFor = null;
			while (_co.mStack.Count > 0)
			{
				IEnumerator top = _co.mStack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Error(_co.mOwner.GetType().Name + " coroutine: " + e);
					_co.mDone = true;
					return;
				}
				if (!moved)
				{
					_co.mStack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					_co.mStack.Push(nested);
					continue;
				}
				// Any yielded value other than a nested routine, WaitForSeconds, WWW or Coroutine
				// just waits for the next frame's coroutine pass. Unity resumes a
				// WaitForEndOfFrame later in the same frame instead.
				_co.mReadyFrame = Time.frameCount + 1;
				_co.mReadyTime = 0;
				if (current is WaitForSeconds wait) _co.mReadyTime = Time.mTime + wait.mSeconds - 1e-6;
				else if (current is WWW || current is Coroutine) _co.mWaitFor = current;
				return;
			}
			_co.mDone = true;
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine co in mCoroutines.ToList())
			{
				if (co.mDone) continue;
				if (co.mOwner.m_Destroyed || !co.mOwner.gameObject.activeInHierarchy)
				{
					co.mDone = true;
					continue;
				}
				if (Time.frameCount < co.mReadyFrame || Time.mTime < co.mReadyTime) continue;
				if (co.mWaitFor is Coroutine other && !other.mDone) continue;
				if (co.mWaitFor is WWW www) www.Wait();
				Step(co);
			}
			mCoroutines.RemoveAll(c => c.mDone);
		}

		#endregion

		#region Scenes and resources

		internal static void LoadScene(string _name)
		{
			if (_name == null) Error("LoadScene: no such scene in the build list");
			else mPendingScene = _name;
		}

		static void DoLoad()
		{
			string name = mPendingScene;
			mPendingScene = null;
			foreach (GameObject go in mObjects.Where(g => g.transform.parent == null && !g.m_Kept).ToList()) DestroyNow(go);
			Application.loadedLevelName = name;
			Suspend();
			try
			{
				SceneLoader?.Invoke(name);
			}
			finally
			{
				Resume();
			}
			object[] index = { Array.IndexOf(mBuildList, name) };
			foreach (MonoBehaviour b in mObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList())
			{
				if (!b.m_Destroyed) Call(b, "OnLevelWasLoaded", index);
			}
		}

		internal static Object LoadResource(string _path)
		{
			if (mResources.TryGetValue(_path, out Object res)) return res;
			// Any path under Audio/ gives a new, empty AudioClip named after the path's last
			// segment, so a clip that does not exist still loads. Unity's Resources.Load returns
			// null when no asset is at the path.
			if (_path.StartsWith("Audio/"))
			{
				res = new AudioClip(_path.Substring(_path.LastIndexOf('/') + 1));
			}
			else if (PrefabLoader != null)
			{
				bool was = BuildingAsset;
				BuildingAsset = true;
				try
				{
					res = PrefabLoader(_path);
				}
				finally
				{
					BuildingAsset = was;
				}
			}
			// Unity's Resources.Load returns null without reporting an error. This stub also adds
			// an entry to Errors. It caches the null, so a later load of the same path returns
			// null with no second entry.
			if (res == null) Error("Resources.Load found nothing at " + _path);
			mResources[_path] = res;
			return res;
		}

		#endregion

		#region Instantiate

		static bool Serialized(FieldInfo _f)
		{
			if (_f.IsStatic || _f.IsInitOnly || _f.IsNotSerialized) return false;
			return _f.IsPublic || _f.IsDefined(typeof(SerializeField));
		}

		static IEnumerable<FieldInfo> SerializedFields(Type _type)
		{
			for (Type t = _type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(ALL)) if (Serialized(f)) yield return f;
			}
		}

		internal static Object Clone(Object _original)
		{
			GameObject src = _original as GameObject ?? ((Component)_original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool was = BuildingAsset;
			BuildingAsset = false;
			Suspend();
			try
			{
				CloneTree(src, null, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
				{
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				}
			}
			finally
			{
				BuildingAsset = was;
				Resume();
			}
			return map[_original];
		}

		static GameObject CloneTree(GameObject _src, Transform _parent, Dictionary<Object, Object> _map)
		{
			GameObject dst = new GameObject(_parent == null ? _src.name + "(Clone)" : _src.name);
			dst.tag = _src.tag;
			dst.m_ActiveSelf = _src.m_ActiveSelf;
			dst.transform.parent = _parent;
			// Local position, scale and angles are copied as they stand. If the original has a
			// parent, the root copy, which has none, ends up at the original's local position.
			// Unity's Instantiate keeps the original's world position.
			dst.transform.localPosition = _src.transform.localPosition;
			dst.transform.localScale = _src.transform.localScale;
			dst.transform.localEulerAngles = _src.transform.localEulerAngles;
			_map[_src] = dst;
			_map[_src.transform] = dst.transform;
			foreach (Component c in _src.m_Components.Where(x => !(x is Transform) && !x.m_Destroyed).ToList())
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = dst;
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				dst.m_Components.Add(copy);
				Added(copy);
				_map[c] = copy;
			}
			foreach (Transform child in _src.transform.m_Children.ToList()) CloneTree(child.gameObject, dst.transform, _map);
			return dst;
		}

		/// <summary>
		/// Unity serializes only supported field types: it copies lists and Serializable class
		/// instances by value and leaves out types such as Dictionary. Here every public or
		/// SerializeField field is copied. Arrays get a shallow copy with in-tree objects remapped,
		/// and any other reference, a List included, is shared with the original.
		/// </summary>
		static void CopyFields(Component _src, Component _dst, Dictionary<Object, Object> _map)
		{
			foreach (FieldInfo f in SerializedFields(_src.GetType()))
			{
				object value = f.GetValue(_src);
				if (value is Object o && _map.TryGetValue(o, out Object mapped)) value = mapped;
				else if (value is Array arr)
				{
					Array copy = (Array)arr.Clone();
					for (int i = 0; i < copy.Length; i++)
					{
						if (copy.GetValue(i) is Object e && _map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
					}
					value = copy;
				}
				f.SetValue(_dst, value);
			}
		}

		#endregion

		#region Scene and prefab objects

		/// <summary>
		/// Makes one object a type, each with its companions, as Unity would deserialize them in their
		/// plainest form: every serialized GameObject or Component field left null gets a fresh child
		/// of that type (arrays the length the table gives), except a field whose type is one of these
		/// objects, an object above it, or a game class kept across scenes, which points there.
		/// </summary>
		public static List<Component> MakeObjects(params Type[] _types)
		{
			Suspend();
			try
			{
				List<Component> roots = _types.Select(t => AddWithCompanions(new GameObject(t.Name), t)).ToList();
				foreach (Component c in roots) Fill(c.gameObject, roots, new List<Component>(), 0);
				return roots;
			}
			finally
			{
				Resume();
			}
		}

		/// <summary>A prefab or scene object of one or more component types, fields filled.</summary>
		public static GameObject Make(string _name, params Type[] _types)
		{
			Suspend();
			try
			{
				GameObject go = new GameObject(_name);
				foreach (Type t in _types) AddWithCompanions(go, t);
				Fill(go, new List<Component>(), new List<Component>(), 0);
				return go;
			}
			finally
			{
				Resume();
			}
		}

		static Component AddWithCompanions(GameObject _go, Type _type)
		{
			Component main = _go.m_Components.FirstOrDefault(c => c.GetType() == _type) ?? _go.AddComponent(_type);
			foreach (Type t in Companions(_type))
			{
				if (!_go.m_Components.Any(c => c.GetType() == t)) _go.AddComponent(t);
			}
			return main;
		}

		static void Fill(GameObject _go, List<Component> _roots, List<Component> _chain, int _depth)
		{
			if (_depth > 6) return;
			foreach (Component c in _go.m_Components.Where(x => !(x is Transform)).ToList())
			{
				List<Component> chain = new List<Component>(_chain) { c };
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					if (f.IsDefined(typeof(HideInInspector)) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray && IsObjectType(ft.GetElementType()))
					{
						Array arr = Array.CreateInstance(ft.GetElementType(), ArrayLength(f));
						for (int i = 0; i < arr.Length; i++) arr.SetValue(Resolve(f, ft.GetElementType(), c, _roots, chain, _depth), i);
						f.SetValue(c, arr);
					}
					else if (IsObjectType(ft))
					{
						f.SetValue(c, Resolve(f, ft, c, _roots, chain, _depth));
					}
				}
			}
		}

		static bool IsObjectType(Type _t)
		{
			return _t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(_t) && !_t.IsAbstract);
		}

		static Object Resolve(FieldInfo _f, Type _type, Component _owner, List<Component> _roots, List<Component> _chain, int _depth)
		{
			string prefab = FieldPrefab(_f);
			if (prefab != null) return LoadResource(prefab);
			if (_type != typeof(GameObject))
			{
				Component shared = _roots.Concat(_chain).FirstOrDefault(c => c.GetType() == _type);
				if (shared == null && !_owner.gameObject.m_IsAsset && _type.Assembly != typeof(Engine).Assembly)
				{
					shared = mObjects.Where(g => g.m_Kept && !g.m_Destroyed).SelectMany(g => g.m_Components).FirstOrDefault(c => c.GetType() == _type);
				}
				if (shared != null) return shared;
			}
			GameObject child = new GameObject(_f.Name);
			child.transform.parent = _owner.transform;
			if (_type == typeof(GameObject)) return child;
			Component made = AddWithCompanions(child, _type);
			Fill(child, _roots, _chain, _depth + 1);
			return made;
		}

		#endregion
	}
}
