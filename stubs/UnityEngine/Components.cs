// Stand-in for the Unity engine (UnityEngine): the built-in components and assets the scripts use
// (text meshes, colliders, bodies, particles, sprites, textures, text assets, audio), the
// attributes, and RectOffset. Nothing is drawn and no physics is simulated: contacts come from
// EngineHost.Contact, particles only keep their play state and time.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int l) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	public partial class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
		public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom); }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public partial class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}
	public partial class MeshRenderer : Renderer { }
	public partial class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public partial class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
		public int fontSize;
		public float lineSpacing = 1f;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}

	// 当たり判定: bounds はワールド座標の箱 (回転と拡大込み)
	public abstract partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public abstract Bounds bounds { get; }
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 c = t.TransformPoint(center);
			Vector3 half = Vector3.Scale(t.lossyScale, size) * 0.5f;
			Vector3 ax = t.rotation * new Vector3(half.x, 0, 0), ay = t.rotation * new Vector3(0, half.y, 0), az = t.rotation * new Vector3(0, 0, half.z);
			var ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(c, ext * 2f);
		}
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return WorldBox(transform, center, size); } }
	}
	public partial class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { return WorldBox(transform, center, Vector3.one * radius * 2f); } }
	}
	public abstract partial class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public abstract Bounds bounds { get; }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
	}
	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override Bounds bounds { get { return Collider.WorldBox(transform, offset, size); } }
	}
	public partial class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public override Bounds bounds { get { return Collider.WorldBox(transform, offset, Vector2.one * radius * 2f); } }
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	public partial class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool simulated = true;
		public RigidbodyType2D bodyType;
		public void AddForce(Vector2 force) { velocity += force; }
		public void Sleep() { }
		public void WakeUp() { }
	}
	public partial class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public void AddForce(Vector3 force) { velocity += force; }
	}
	public partial class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}
	public partial class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	// 粒子は描かず、再生状態と時間だけ持つ
	public partial class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public float duration = 1f;
		public bool loop;
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public float time { get; set; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; time = 0; ForChildren(withChildren, p => { p.isPlaying = true; p.time = 0; }); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; ForChildren(withChildren, p => p.isPlaying = false); }
		public void Pause() { isPlaying = false; }
		public void Clear() { time = 0; }
		public bool IsAlive() { return isPlaying && (loop || time < duration); }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart) time = 0;
			time += t;
			ForChildren(withChildren, p => p.time = restart ? t : p.time + t);
		}
		void ForChildren(bool withChildren, Action<ParticleSystem> a)
		{
			if (!withChildren) return;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p);
		}
	}

	public partial class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	// 描画しないので、読み取った画面は黒の無地
	public partial class Texture2D : Texture
	{
		Color32[] mPixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width; this.height = height; this.format = format;
			mPixels = new Color32[width * height];
		}
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && y + destY < height; y++)
				for (int x = 0; x < (int)source.width && x + destX < width; x++)
					mPixels[(y + destY) * width + x + destX] = new Color32(0, 0, 0, 255);
		}
		public void Apply() { }
		public Color GetPixel(int x, int y) { return mPixels[y * width + x]; }
		public void SetPixel(int x, int y, Color c) { mPixels[y * width + x] = c; }
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) { Color32 c = mPixels[y * width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BE(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			var tail = new byte[4];
			BE(tail, 0, ~crc);
			s.Write(tail, 0, 4);
		}
	}

	// 絵はなく、名前だけを持つ無地のスプライト
	public partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(string name) { return new Sprite { name = name }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = "", texture = texture, rect = rect }; }
	}

	public partial class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	// Resources/ フォルダ (ビルド先に置かれる) から読む
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
		}
	}

	public partial class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public static AudioClip Create(string name) { return new AudioClip { name = name }; }
	}
	// 音は鳴らさず、再生状態だけ持つ
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool playOnAwake;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void PlayDelayed(float delay) { isPlaying = true; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}
}
