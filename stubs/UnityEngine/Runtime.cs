// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, saved settings,
// logging, random numbers and the camera. Input comes from EngineHost (the start's typed touches
// and keys); the camera maps screen pixels to world units one to one.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float sUnscaled;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get { return sUnscaled; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		// 実時間の代わりに進めたフレームの時間を返す (同じ入力で同じ結果になるように)
		public static float realtimeSinceStartup { get { return sUnscaled; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			sUnscaled += dt;
			time += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = sUnscaled = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323,
	}

	public static class Input
	{
		struct TouchEvent { public TouchPhase phase; public Vector2 pos; }
		static Queue<TouchEvent> sEvents = new Queue<TouchEvent>();
		static Queue<KeyCode> sKeys = new Queue<KeyCode>();
		static bool sHeld, sDown, sUp, sActive;
		static Vector2 sPos;
		static TouchPhase sPhase;
		static KeyCode sKey = KeyCode.None;

		internal static void Queue(TouchPhase phase, float x, float y) { sEvents.Enqueue(new TouchEvent { phase = phase, pos = new Vector2(x, y) }); }
		internal static void QueueKey(KeyCode key) { sKeys.Enqueue(key); }
		internal static void Reset()
		{
			sEvents.Clear(); sKeys.Clear();
			sHeld = sDown = sUp = sActive = false;
			sKey = KeyCode.None;
		}
		// 1フレームに1つずつ入力を反映する
		internal static void BeginFrame()
		{
			sKey = sKeys.Count > 0 ? sKeys.Dequeue() : KeyCode.None;
			if (sEvents.Count > 0)
			{
				TouchEvent e = sEvents.Dequeue();
				sPos = e.pos;
				sPhase = e.phase;
				sDown = e.phase == TouchPhase.Began;
				sUp = e.phase == TouchPhase.Ended;
				sHeld = e.phase != TouchPhase.Ended;
				sActive = true;
			}
			else if (sHeld) sPhase = TouchPhase.Stationary;
			else sActive = false;
		}
		internal static void EndFrame()
		{
			sDown = sUp = false;
			sKey = KeyCode.None;
		}

		public static bool GetKeyDown(KeyCode key) { return sKey == key && key != KeyCode.None; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && sDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && sUp; }
		public static bool GetMouseButton(int button) { return button == 0 && (sHeld || sUp); }
		public static Vector3 mousePosition { get { return new Vector3(sPos.x, sPos.y, 0); } }
		/// <summary>
		/// Reports at most one touch, unlike Unity, which counts every finger on the screen.
		/// </summary>
		public static int touchCount { get { return sActive ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index != 0 || !sActive) throw new ArgumentException("Index out of bounds.");
			return new Touch { position = sPos, phase = sPhase };
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here, unlike Unity, where Screen.width and height are read-only.
		/// </summary>
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}


	public static class Application
	{
		public static string version { get; set; } = "1.0";
		// 読み込みはフレームの終わりに行う
		public static void LoadLevel(string name) { EngineHost.RequestScene(name); }
		/// <summary>
		/// Only prints the URL, where Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Out.WriteLine("OpenURL: " + url); }
	}

	// 保存はメモリの中だけ
	public static class PlayerPrefs
	{
		static Dictionary<string, object> sValues = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { sValues[key] = value; }
		public static void SetFloat(string key, float value) { sValues[key] = value; }
		public static void SetString(string key, string value) { sValues[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return sValues.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return sValues.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return sValues.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void DeleteAll() { sValues.Clear(); }
		public static void Save() { }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Out.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e)
		{
			EngineHost.ErrorCount++;
			Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}

	// 描画しない
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class Random
	{
		/// <summary>
		/// Starts from the fixed seed 0, unlike Unity, which seeds its generator differently on
		/// each run.
		/// </summary>
		static System.Random sRandom = new System.Random(0);
		public static void InitState(int seed) { sRandom = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
		public static float value { get { return (float)sRandom.NextDouble(); } }
	}

	public partial class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera c = Object.FindObjectOfType<Camera>();
				if (c == null) c = new GameObject("Main Camera").AddComponent<Camera>();
				return c;
			}
		}
		// 画面の1ピクセルがワールドの1単位
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}
}
