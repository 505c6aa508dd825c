// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours and
// transforms, with Unity's lifecycle messages driven by EngineHost. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		[NonSerialized] internal bool mDestroyed;
		[NonSerialized] internal int mInstanceId = ++sNextId;
		[NonSerialized] string mName;
		static int sNextId;

		public virtual string name { get { return mName; } set { mName = value; } }
		public override string ToString() { return name; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && mDestroyed); }
		public override int GetHashCode() { return mInstanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// 生成 -----------------------------------------------------------
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }

		// 破棄 -----------------------------------------------------------
		// フレームの終わりに破棄する
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) EngineHost.QueueDestroy(obj);
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.mDontDestroy = true;
		}

		// 検索 -----------------------------------------------------------
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.mComponents)
					if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
	}

	public sealed partial class GameObject : Object
	{
		[NonSerialized] internal List<Component> mComponents = new List<Component>();
		[NonSerialized] internal Transform mTransform;
		[NonSerialized] internal bool mActiveSelf = true;
		[NonSerialized] internal bool mPrefab;
		[NonSerialized] internal bool mDontDestroy;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			mTransform = new Transform();
			Attach(mTransform);
			if (register) EngineHost.Register(this);
		}

		public Transform transform { get { return mTransform; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return mActiveSelf && (mTransform.mParent == null || mTransform.mParent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) EngineHost.ActiveChanged(this, now);
		}

		internal void Attach(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
		}

		// コンポーネント -------------------------------------------------
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type rt in new[] { rc.m_Type0, rc.m_Type1 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			if (type == typeof(RectTransform) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(type))
			{
				if (!(mTransform is RectTransform)) mTransform.ConvertTo(new RectTransform());
				if (type == typeof(RectTransform)) return mTransform;
			}
			if (type == typeof(Transform)) return mTransform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents) if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return mComponents.Where(c => !c.mDestroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> list)
		{
			if (!inactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform ch in go.mTransform.mChildren.ToArray()) Collect(ch.gameObject, inactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				T c = t.gameObject.GetComponent<T>();
				// Parents are checked whether or not their game objects are active, unlike Unity,
				// whose default GetComponentInParent skips components on inactive objects.
				if (c != null && !c.Equals(null)) return c;
			}
			return default(T);
		}

		// メッセージ -----------------------------------------------------
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in mComponents.ToArray())
			{
				if (c.mDestroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = Messages.Find(c.GetType(), methodName);
				if (m == null) continue;
				received = true;
				Messages.Invoke(c, m, value);
			}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string path) { return EngineHost.FindByPath(path, false); }
	}

	public partial class Component : Object
	{
		[NonSerialized] internal GameObject mGameObject;
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.mTransform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null) { mGameObject.SendMessage(methodName, value); }
	}

	public partial class Behaviour : Component
	{
		bool mEnabled = true;
		[NonSerialized] internal bool mAwoken, mStarted, mEnableCalled;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				EngineHost.EnabledChanged(this);
			}
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(c => c.mOwner == this); }
	}

	public partial class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform mParent;
		[NonSerialized] internal List<Transform> mChildren = new List<Transform>();
		[NonSerialized] Vector3 mLocalPosition;
		[NonSerialized] Quaternion mLocalRotation = Quaternion.identity;
		[NonSerialized] Vector3 mLocalScale = Vector3.one;

		// RectTransform への置き換え (uGUI の部品を足したとき)
		internal void ConvertTo(Transform t)
		{
			t.mLocalPosition = mLocalPosition; t.mLocalRotation = mLocalRotation; t.mLocalScale = mLocalScale;
			t.mParent = mParent; t.mChildren = mChildren;
			foreach (Transform ch in mChildren) ch.mParent = t;
			if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(this)] = t;
			GameObject go = mGameObject;
			t.mGameObject = go;
			go.mComponents[go.mComponents.IndexOf(this)] = t;
			go.mTransform = t;
		}
		internal void CopyLocal(Transform from)
		{
			mLocalPosition = from.mLocalPosition; mLocalRotation = from.mLocalRotation; mLocalScale = from.mLocalScale;
		}

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == mParent) return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = p;
			if (p != null) p.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive) EngineHost.ActiveChanged(gameObject, nowActive);
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.mChildren.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return mChildren.ToList().GetEnumerator(); }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } }
		/// <summary>
		/// Setting eulerAngles keeps only value.z and sets a pure z rotation, dropping x and y,
		/// which Unity would apply.
		/// </summary>
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.EulerZ(value.z); } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		/// <summary>
		/// Only z turns the transform here, and x and y are ignored, unlike Unity, which applies
		/// all three Euler angles.
		/// </summary>
		public void Rotate(float x, float y, float z) { mLocalRotation = mLocalRotation * Quaternion.EulerZ(z); }
		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
	}

	// メッセージ (Awake, Update, ボタンの呼び出しなど) をリフレクションで探す
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> sCache = new Dictionary<(Type, string), MethodInfo>();

		public static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			if (sCache.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition)
					{
						if (m == null || mi.GetParameters().Length == 0) m = mi;
					}
				}
			}
			sCache[(type, name)] = m;
			return m;
		}

		public static object Invoke(object target, MethodInfo m, object value)
		{
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object v = value;
				if (v != null && !pt.IsInstanceOfType(v))
				{
					try { v = pt.IsEnum ? Enum.ToObject(pt, Convert.ToInt32(v)) : Convert.ChangeType(v, pt, System.Globalization.CultureInfo.InvariantCulture); }
					catch (Exception) { v = null; }
				}
				if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
				args = new[] { v };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}
}
