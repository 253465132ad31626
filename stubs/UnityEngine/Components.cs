// Stand-in for Unity's engine: the built-in components and assets the scripts touch. No rendering and no
// sound: renderers, cameras, animations, animators and audio keep their state; colliders give world bounds for triggers.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [NonSerialized] internal bool visibleNow;
        /// <summary>Set by a sprite that knows its size (tk2d); else the renderer is a point at its position.</summary>
        [NonSerialized] internal Func<Bounds> boundsSource;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool isVisible => visibleNow;
        /// <summary>
        /// Without a boundsSource the box has zero size and sits at the transform's position,
        /// unlike Unity, where a renderer's bounds enclose its mesh or sprite in world space.
        /// </summary>
        public Bounds bounds => boundsSource != null ? boundsSource() : new Bounds(transform.position, Vector3.zero);
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class MeshFilter : Component { }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        internal virtual Bounds LocalBox() => new Bounds(Vector3.zero, Vector3.one);
        internal Bounds WorldBounds()
        {
            Bounds local = LocalBox();
            Vector3 mn = local.min, mx = local.max;
            var b = new Bounds(transform.TransformPoint(mn), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
            return b;
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox() => new Bounds(center, size);
    }
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Bounds LocalBox() => new Bounds(center, Vector3.one * radius * 2f);
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        internal override Bounds LocalBox()
        {
            Vector3 size = Vector3.one * radius * 2f;
            size[direction] = Math.Max(height, radius * 2f);
            return new Bounds(center, size);
        }
    }

    /// <summary>An orthographic camera over a 640x960 screen.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The default of 480 is half the 960-pixel screen height, unlike Unity, whose default
        /// orthographic size is 5.
        /// </summary>
        public float orthographicSize = 480f;
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public static Camera main
        {
            get
            {
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
                { Camera c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }
        float HalfWidth => orthographicSize * aspect;
        /// <summary>The view's lower left corner: a 2D Toolkit camera sits there, a plain camera in the middle.</summary>
        Vector3 Corner
        {
            get
            {
                Vector3 p = transform.position;
                return GetComponent("tk2dCamera") != null ? p : new Vector3(p.x - HalfWidth, p.y - orthographicSize, p.z);
            }
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 c = Corner;
            return new Vector3((w.x - c.x) / (2f * HalfWidth), (w.y - c.y) / (2f * orthographicSize), w.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = Corner;
            return new Vector3(c.x + v.x * 2f * HalfWidth, c.y + v.y * 2f * orthographicSize, c.z + v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        internal bool Sees(Bounds b)
        {
            Vector3 c = Corner;
            return b.max.x >= c.x && b.min.x <= c.x + 2f * HalfWidth && b.max.y >= c.y && b.min.y <= c.y + 2f * orthographicSize;
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays nothing; keeps the clip and volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true from Play until Stop, however long the clip is, unlike Unity, where
        /// it turns false once a non-looping clip has played to its end.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    /// <summary>Legacy animation: no art, so it only keeps which clip plays and for how long.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];
        [NonSerialized] AnimationClip playing;
        [NonSerialized] float started;
        /// <summary>
        /// A clip counts as playing only for its length after Play or Rewind, whatever its wrap
        /// mode, unlike Unity, where a looping clip keeps isPlaying true until it is stopped.
        /// </summary>
        public bool isPlaying => playing != null && Time.time - started < playing.length;
        public AnimationClip GetClip(string name)
        {
            foreach (AnimationClip c in clips) if (c != null && c.name == name) return c;
            return clip != null && clip.name == name ? clip : null;
        }
        public bool Play() { playing = clip; started = Time.time; return clip != null; }
        public bool Play(string name) { playing = GetClip(name); started = Time.time; return playing != null; }
        public void Rewind() { started = Time.time; }
        public void Stop() { playing = null; }
    }

    /// <summary>Mecanim animator: with nothing drawn, its parameters and states change nothing.</summary>
    public class Animator : Behaviour
    {
        public void SetInteger(string name, int value) { }
        public void SetTrigger(string name) { }
        public void Play(string state) { }
        public void CrossFade(string state, float duration) { }
    }

    public class Shader : Object
    {
    }
    public class Material : Object
    {
        public Shader shader;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    /// <summary>A texture of blank pixels: nothing is rendered, so a screen read gives black.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = Math.Max(1, width); this.height = Math.Max(1, height); }
        /// <summary>
        /// The format and mipmap arguments are ignored, so EncodeToPNG always writes 8-bit RGB with
        /// no alpha channel, unlike Unity, which keeps alpha when encoding an RGBA32 or ARGB32
        /// texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        /// <summary>A valid PNG of the texture's size (black, as nothing is drawn).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++) { raw.WriteByte(0); raw.Write(new byte[width * 3], 0, width * 3); }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new MemoryStream();
            WriteInt(ihdr, width); WriteInt(ihdr, height); ihdr.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray()); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteInt(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(head, 0, 4); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Concat(head, data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
        static IEnumerable<byte> Concat(byte[] a, byte[] b) { foreach (byte x in a) yield return x; foreach (byte x in b) yield return x; }
    }

    /// <summary>A sprite asset; missing art is a blank sprite with only its name.</summary>
    public class Sprite : Object
    {
        public Rect rect;
    }

    public class TextAsset : Object
    {
    }
}
