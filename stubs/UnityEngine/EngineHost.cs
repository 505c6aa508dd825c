// Stand-in for the Unity engine (UnityEngine): the player loop. EngineHost is the host-facing side
// that the start program and the tests use to load scenes, step frames, give touches, keys and
// contacts, and reset everything. Instantiate's cloner and the coroutine runner live here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static List<GameObject> sObjects = new List<GameObject>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();
		static List<Object> sDestroyQueue = new List<Object>();
		static int sBuildDepth;
		static string sPendingScene;

		/// <summary>Application.LoadLevel hands the scene name to this loader (run inside Build).</summary>
		public static Action<string> SceneLoader;
		public static string CurrentScene { get; private set; }
		public static float FrameTime = 1f / 60f;
		public static TextWriter Out = Console.Out;
		/// <summary>Exceptions thrown by scripts' messages (logged, as the engine does, then counted).</summary>
		public static int ErrorCount;

		public static void Reset()
		{
			foreach (GameObject go in sObjects)
			{
				go.mDestroyed = true;
				foreach (Component c in go.mComponents) c.mDestroyed = true;
			}
			sObjects.Clear();
			sCoroutines.Clear();
			sDestroyQueue.Clear();
			sBuildDepth = 0;
			sPendingScene = null;
			CurrentScene = null;
			ErrorCount = 0;
			PlayerPrefs.DeleteAll();
			Input.Reset();
			Time.Reset();
			// The seed is always 0, so every run after Reset draws the same numbers, unlike Unity,
			// which seeds Random differently at each start.
			Random.InitState(0);
			// ゲームのサーバーの代役も最初の状態へ
			NiftyServer.Reset();
		}

		// 登録と検索 -----------------------------------------------------
		internal static void Register(GameObject go) { sObjects.Add(go); }
		static bool IsPrefab(GameObject go) { return go.transform.root.gameObject.mPrefab; }
		internal static IEnumerable<GameObject> LiveObjects()
		{
			return sObjects.Where(go => !go.mDestroyed && !IsPrefab(go)).ToArray();
		}
		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform ch in go.transform.mChildren.ToArray())
				foreach (GameObject g in Subtree(ch.gameObject)) yield return g;
		}
		/// <summary>Every live object in the scene, roots first in creation order, with its children.</summary>
		public static IEnumerable<GameObject> All() { return LiveObjects(); }

		public static GameObject FindAny(string path) { return FindByPath(path, true); }
		internal static GameObject FindByPath(string path, bool inactive)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in LiveObjects())
			{
				if (go.name != parts[0] || (!inactive && !go.activeInHierarchy)) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null && (inactive || t.gameObject.activeInHierarchy)) return t.gameObject;
			}
			return null;
		}

		// ビルド (シーンファイルの読み込みに当たる) ------------------------
		public static void Build(Action build)
		{
			sBuildDepth++;
			try { build(); }
			finally
			{
				if (--sBuildDepth == 0)
					foreach (GameObject go in LiveObjects())
						if (go.activeInHierarchy) Wake(go);
			}
		}

		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.mPrefab = true;
			return go;
		}

		// ライフサイクル -------------------------------------------------
		static void Wake(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.mDestroyed) continue;
				if (!b.mAwoken)
				{
					b.mAwoken = true;
					Call(b, "Awake");
				}
				if (b.enabled && !b.mEnableCalled && go.activeInHierarchy && !b.mDestroyed)
				{
					b.mEnableCalled = true;
					Call(b, "OnEnable");
				}
			}
		}
		static void Sleep(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || !b.mEnableCalled) continue;
				b.mEnableCalled = false;
				Call(b, "OnDisable");
			}
			StopCoroutines(co => co.mOwner.gameObject == go);
		}
		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (sBuildDepth == 0 && !go.mDestroyed && !IsPrefab(go) && go.activeInHierarchy && sObjects.Contains(go)) Wake(go);
		}
		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (IsPrefab(go) || !sObjects.Contains(go)) return;
			foreach (GameObject g in Subtree(go).ToArray())
			{
				if (g != go && !g.mActiveSelf) continue;
				if (!active) Sleep(g);
				else if (sBuildDepth == 0 && g.activeInHierarchy) Wake(g);
			}
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (sBuildDepth > 0 || !b.mAwoken || IsPrefab(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (b.enabled && !b.mEnableCalled) { b.mEnableCalled = true; Call(b, "OnEnable"); }
			else if (!b.enabled && b.mEnableCalled) { b.mEnableCalled = false; Call(b, "OnDisable"); }
		}
		static object Call(Component c, string message, object arg = null)
		{
			MethodInfo m = Messages.Find(c.GetType(), message);
			return m == null ? null : Messages.Invoke(c, m, arg);
		}

		// フレーム -------------------------------------------------------
		public static void StepSeconds(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
			Step(frames);
		}
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) StepOne();
		}
		static bool Eligible(Behaviour b)
		{
			return !b.mDestroyed && b.mAwoken && b.enabled && b.gameObject.activeInHierarchy;
		}
		static void StepOne()
		{
			Time.Advance(FrameTime);
			Input.BeginFrame();
			Behaviour[] list = LiveObjects().SelectMany(go => go.mComponents.OfType<Behaviour>()).ToArray();
			foreach (Behaviour b in list)
				if (Eligible(b) && !b.mStarted) { b.mStarted = true; Call(b, "Start"); }
			// FixedUpdate runs exactly once per stepped frame here, right before Update, unlike
			// Unity, whose fixed timestep can run it zero or several times in one frame.
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (Behaviour b in list)
					if (Eligible(b) && b.mStarted) Call(b, message);
			RunCoroutines(false);
			foreach (Behaviour b in list)
				if (Eligible(b) && b.mStarted) Call(b, "LateUpdate");
			RunCoroutines(true);
			foreach (Object d in sDestroyQueue.ToArray())
				if (!d.mDestroyed) DestroyNow(d);
			sDestroyQueue.Clear();
			if (sPendingScene != null)
			{
				string scene = sPendingScene;
				sPendingScene = null;
				LoadScene(scene);
			}
			Input.EndFrame();
		}

		public static void ApplicationPause(bool pause)
		{
			foreach (GameObject go in LiveObjects())
				if (go.activeInHierarchy)
					foreach (Behaviour b in go.mComponents.OfType<Behaviour>().ToArray()) Call(b, "OnApplicationPause", pause);
		}

		/// <summary>The physics reports a contact between a and b: each is told of the other (OnCollisionEnter2D).</summary>
		public static void Contact(GameObject a, GameObject b)
		{
			SendContact(a, b);
			SendContact(b, a);
		}
		static void SendContact(GameObject self, GameObject other)
		{
			var collision = new Collision2D { gameObject = other };
			foreach (MonoBehaviour m in self.mComponents.OfType<MonoBehaviour>().ToArray())
				if (!m.mDestroyed) Call(m, "OnCollisionEnter2D", collision);
		}

		// 入力 -----------------------------------------------------------
		public static void TouchDown(float x, float y) { Input.Queue(TouchPhase.Began, x, y); }
		public static void TouchMove(float x, float y) { Input.Queue(TouchPhase.Moved, x, y); }
		public static void TouchUp(float x, float y) { Input.Queue(TouchPhase.Ended, x, y); }
		public static void PressKey(KeyCode key) { Input.QueueKey(key); }

		// 破棄 -----------------------------------------------------------
		internal static void QueueDestroy(Object obj) { sDestroyQueue.Add(obj); }
		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				// Destroying a Transform does nothing here and reports nothing, whereas Unity
				// refuses it with a logged error.
				if (c is Transform) return;
				if (c is Behaviour b && b.mEnableCalled) { b.mEnableCalled = false; Call(b, "OnDisable"); }
				if (c is Behaviour b2 && b2.mAwoken) Call(c, "OnDestroy");
				c.mDestroyed = true;
				c.gameObject.mComponents.Remove(c);
				StopCoroutines(co => co.mOwner == c);
				return;
			}
			GameObject[] tree = Subtree(go).ToArray();
			foreach (GameObject g in tree) if (g.activeInHierarchy) Sleep(g);
			foreach (GameObject g in tree)
				foreach (Behaviour b in g.mComponents.OfType<Behaviour>().ToArray())
					if (b.mAwoken) Call(b, "OnDestroy");
			if (go.transform.mParent != null) go.transform.mParent.mChildren.Remove(go.transform);
			go.transform.mParent = null;
			foreach (GameObject g in tree)
			{
				g.mDestroyed = true;
				foreach (Component c in g.mComponents) c.mDestroyed = true;
				sObjects.Remove(g);
			}
			StopCoroutines(co => co.mOwner.mDestroyed);
		}

		// シーン ---------------------------------------------------------
		internal static void RequestScene(string name) { sPendingScene = name; }
		public static void LoadScene(string name)
		{
			foreach (GameObject go in sObjects.ToArray())
				if (!go.mDestroyed && go.transform.mParent == null && !go.mDontDestroy) DestroyNow(go);
			CurrentScene = name;
			Build(() => { if (SceneLoader != null) SceneLoader(name); });
		}

		// コルーチン -----------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			var co = new Coroutine { mOwner = owner, mRoutine = routine };
			sCoroutines.Add(co);
			Advance(co);
			return co;
		}
		internal static void StopCoroutines(Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in sCoroutines.Where(match).ToArray())
			{
				co.mDone = true;
				sCoroutines.Remove(co);
			}
		}
		static void Advance(Coroutine co)
		{
			try
			{
				if (!co.mRoutine.MoveNext()) { co.mDone = true; sCoroutines.Remove(co); return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				co.mDone = true;
				sCoroutines.Remove(co);
				return;
			}
			object y = co.mRoutine.Current;
			co.mYieldFrame = Time.frameCount;
			co.mWait = y;
			if (y is WaitForSeconds) co.mWaitUntil = Time.time + ((WaitForSeconds)y).mSeconds;
		}
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object y = co.mWait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= co.mWaitUntil - 1e-5f;
			return Time.frameCount > co.mYieldFrame;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone) continue;
				if (co.mOwner.mDestroyed || !co.mOwner.gameObject.activeInHierarchy) { co.mDone = true; sCoroutines.Remove(co); continue; }
				if (Ready(co, endOfFrame)) Advance(co);
			}
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal object mWait;
		internal int mYieldFrame;
		internal float mWaitUntil;
		internal bool mDone;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Instantiate: シリアライズされるフィールドを複製し、階層内への参照は複製先へ付け替える
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			root.transform.localScale = src.transform.localScale;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			EngineHost.Build(() => { foreach (GameObject g in EngineHost.Subtree(root)) EngineHost.Register(g); });
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false);
			go.mActiveSelf = src.mActiveSelf;
			map[src] = go;
			foreach (Component c in src.mComponents)
			{
				if (c.mDestroyed) continue;
				if (c is Transform)
				{
					if (c is RectTransform) go.transform.ConvertTo(new RectTransform());
					go.transform.CopyLocal((Transform)c);
					if (c is RectTransform) ((RectTransform)go.transform).CopyRect((RectTransform)c);
					map[c] = go.transform;
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.mChildren)
			{
				GameObject cg = CloneTree(ch.gameObject, map);
				cg.transform.mParent = go.transform;
				go.transform.mChildren.Add(cg.transform);
			}
			return go;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fs;
			if (sFields.TryGetValue(type, out fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool serialized = IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (serialized) list.Add(f);
				}
			}
			return sFields[type] = list.ToArray();
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsArray)
			{
				var a = (Array)v;
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map));
				return l;
			}
			if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false))
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			// Any other value is kept as it is. So a public or [SerializeField] field whose type
			// is a class without [Serializable] (a Dictionary, say) ends up sharing the original's
			// object here. Unity does not serialize such a field, so its clone keeps what the
			// constructor set.
			return v;
		}
	}
}
