// Stand-in for the Unity engine (UnityEngine): the built-in components and assets the scripts use
// (text meshes, colliders, bodies, particles, sprites, textures, text assets, audio), the
// attributes, and RectOffset. Nothing is drawn and no physics is simulated: contacts come from
// EngineHost.Contact, particles only keep their play state and time.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	public partial class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom); }
	}

	public struct RaycastHit { }

	public partial class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
		public int fontSize;
	}

	// 当たり判定: bounds はワールド座標の箱 (回転と拡大込み)
	public abstract partial class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// In this stub bounds is always computed from the transform, even for a disabled collider;
		/// in Unity a disabled collider or an inactive object gives an empty box.
		/// </summary>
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
	public partial class Collider2D : Behaviour { }
	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 offset;
		public Vector2 size = new Vector2(1, 1);
		public Bounds bounds { get { return Collider.WorldBox(transform, offset, size); } }
	}
	public partial class CircleCollider2D : Collider2D { }

	public partial class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool simulated = true;
	}
	public partial class Collision2D
	{
		public GameObject gameObject { get; internal set; }
	}

	// 粒子は描かず、再生状態と時間だけ持つ
	public partial class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float time { get; private set; }
		public void Play() { foreach (ParticleSystem p in Family(true)) { p.isPlaying = true; p.time = 0; } }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Family(withChildren)) p.time = (restart ? 0 : p.time) + t;
		}
		ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
	}

	public partial class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
	// 描画しないので、読み取った画面は無地のまま
	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	// 絵はなく、名前だけを持つ無地のスプライト
	public partial class Sprite : Object
	{
		public static Sprite Create(string name) { return new Sprite { name = name }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = "" }; }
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
		/// <summary>
		/// In this stub only a .txt file under Resources is found, and it always becomes a
		/// TextAsset, while Unity's Resources.Load also returns prefabs, textures and other assets;
		/// a missing path gives null in both.
		/// </summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
		}
	}

	public partial class AudioClip : Object
	{
		public static AudioClip Create(string name) { return new AudioClip { name = name }; }
	}
	// 音は鳴らさず、再生状態だけ持つ
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		/// <summary>
		/// The delay is ignored and the sound counts as playing at once, whereas Unity starts it
		/// only after delay seconds.
		/// </summary>
		public void PlayDelayed(float delay) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
