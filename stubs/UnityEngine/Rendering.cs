// Stand-in for the Unity engine's rendering classes (textures, sprites, materials, renderers, cameras, canvases): they keep their state and draw nothing, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5
    }

    public enum FilterMode
    {
        Point = 0, Bilinear = 1, Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0, Clamp = 1
    }

    public class Texture : Object
    {
        [SerializeField]
        protected int m_Width;
        [SerializeField]
        protected int m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    // Pixels are plain state. LoadImage keeps the encoded bytes and reads the size from the PNG or JPEG header
    // (a loaded image's pixels are not decoded: they read as clear). EncodeToPNG gives the loaded bytes back,
    // or encodes the pixels set since; EncodeToJPG encodes PNG too.
    public class Texture2D : Texture
    {
        [SerializeField]
        private Color[] m_Pixels;
        [SerializeField]
        private byte[] m_Encoded;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipChain argument is ignored here, whereas in Unity it decides whether the texture
        /// gets a mipmap chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            m_Pixels = new Color[Math.Max(0, width * height)];
        }

        private Texture2D() : this(2, 2)
        {
        }

        public TextureFormat format { get; private set; }

        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !ReadSize(data, out w, out h))
            {
                return false;
            }
            Resize(w, h);
            m_Encoded = (byte[])data.Clone();
            return true;
        }

        private static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            }
            else if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                for (int i = 2; i + 9 < d.Length && w == 0;)
                {
                    byte marker = d[i + 1];
                    if (d[i] != 0xFF)
                    {
                        i++;
                    }
                    else if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                    }
                    else
                    {
                        i += 2 + ((d[i + 2] << 8) | d[i + 3]);
                    }
                }
            }
            return w > 0 && h > 0;
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, whatever wrapMode says, while
            // Unity clamps or repeats them by the texture's wrap mode. For example, on a texture 4
            // pixels wide, GetPixel(5, 0) reads column 3 here, but Unity with Repeat reads column
            // 1.
            return m_Pixels.Length == 0 ? Color.clear : m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
            {
                m_Pixels[y * m_Width + x] = color;
                m_Encoded = null;
            }
        }

        public Color[] GetPixels() => (Color[])m_Pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_Pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            m_Pixels = (Color[])colors.Clone();
            m_Encoded = null;
        }

        // Nothing is rendered, so what is read from the render target is clear.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    SetPixel(destX + i, destY + j, Color.clear);
                }
            }
        }

        /// <summary>
        /// Apply does nothing in this stub because pixels are never uploaded, unlike Unity, where
        /// it copies the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
            m_Encoded = null;
            return true;
        }

        public byte[] EncodeToPNG() => m_Encoded != null ? (byte[])m_Encoded.Clone() : Png.Encode(m_Width, m_Height, m_Pixels);

        public byte[] EncodeToJPG(int quality = 75) => EncodeToPNG();

        private static class Png
        {
            private static readonly uint[] CrcTable = Enumerable.Range(0, 256).Select(n =>
            {
                uint c = (uint)n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                return c;
            }).ToArray();

            // RGBA, 8 bits, rows top first (the texture's rows run bottom first).
            public static byte[] Encode(int w, int h, Color[] pixels)
            {
                MemoryStream z = new MemoryStream();
                using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true))
                {
                    for (int y = h - 1; y >= 0; y--)
                    {
                        zs.WriteByte(0);
                        for (int x = 0; x < w; x++)
                        {
                            Color32 c = pixels[y * w + x];
                            zs.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                        }
                    }
                }
                MemoryStream png = new MemoryStream();
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] ihdr = new byte[13];
                Put(ihdr, 0, (uint)w);
                Put(ihdr, 4, (uint)h);
                ihdr[8] = 8;
                ihdr[9] = 6;
                Chunk(png, "IHDR", ihdr);
                Chunk(png, "IDAT", z.ToArray());
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }

            private static void Put(byte[] b, int at, uint v)
            {
                for (int i = 0; i < 4; i++)
                {
                    b[at + i] = (byte)(v >> (24 - 8 * i));
                }
            }

            private static void Chunk(Stream s, string type, byte[] data)
            {
                byte[] head = new byte[8];
                Put(head, 0, (uint)data.Length);
                for (int i = 0; i < 4; i++)
                {
                    head[4 + i] = (byte)type[i];
                }
                uint crc = 0xFFFFFFFFu;
                foreach (byte b in head.Skip(4).Concat(data))
                {
                    crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
                }
                byte[] tail = new byte[4];
                Put(tail, 0, crc ^ 0xFFFFFFFFu);
                s.Write(head, 0, 8);
                s.Write(data, 0, data.Length);
                s.Write(tail, 0, 4);
            }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
    }

    public sealed class Sprite : Object
    {
        [SerializeField]
        private Texture2D m_Texture;
        [SerializeField]
        private Rect m_Rect;
        [SerializeField]
        private Vector2 m_Pivot;
        [SerializeField]
        private float m_PixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create needs a texture.");
                return null;
            }
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit,
                name = texture.name
            };
        }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;
        public Bounds bounds => new Bounds((m_Rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit, m_Rect.size / m_PixelsPerUnit);
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader in this stub, created and cached on first request, unlike Unity,
        /// where Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!_shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader { name = name };
                _shaders[name] = s;
            }
            return s;
        }
    }

    // Properties are plain named values.
    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _values = new Dictionary<string, object>(source._values);
        }

        private Material()
        {
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        private object Get(string key, object fallback)
        {
            object v;
            return _values.TryGetValue(key, out v) ? v : fallback;
        }

        /// <summary>
        /// In Unity HasProperty asks the material's shader, but here it is true only for names set
        /// on this material and for _Color and _MainTex, whatever the shader.
        /// </summary>
        public bool HasProperty(string name) => _values.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        public void SetColor(string name, Color value) => _values[name] = value;
        public Color GetColor(string name) => (Color)Get(name, Color.white);
        public void SetFloat(string name, float value) => _values[name] = value;
        public float GetFloat(string name) => (float)Get(name, 0f);
        public void SetInt(string name, int value) => _values[name] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetTexture(string name, Texture value) => _values[name] = value;
        public Texture GetTexture(string name) => Get(name, null) as Texture;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private Material[] m_Materials = new Material[0];
        private bool _instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        // Nothing draws: a renderer counts as visible when it is enabled on an active object.
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => m_Materials = new[] { value }; }

        // As in the engine, the first access gives this renderer its own copies of its materials.
        public Material material
        {
            get
            {
                if (!_instanced)
                {
                    _instanced = true;
                    m_Materials = m_Materials.Length == 0
                        ? new[] { new Material(Shader.Find("Standard")) }
                        : m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                }
                return m_Materials[0];
            }
            set => sharedMaterial = value;
        }

        // A copy of the array, as in the engine; the first access instances the materials as material does.
        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    _instanced = true;
                    m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                _instanced = true;
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
            }
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        protected Bounds WorldBounds(Bounds local)
        {
            return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                return f == null || f.sharedMesh == null ? base.bounds : WorldBounds(f.sharedMesh.bounds);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public override Bounds bounds => m_Sprite == null ? base.bounds : WorldBounds(m_Sprite.bounds);
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_Mesh;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }

        public Mesh mesh { get => m_Mesh ?? (m_Mesh = new Mesh()); set => m_Mesh = value; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    // Projection is plain maths over the camera's transform and Screen's fixed size.
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera.
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // Half extents of the view at a distance (perspective) or anywhere (orthographic).
        private Vector2 HalfExtents(float distance)
        {
            float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float x = half.x != 0f ? local.x / half.x : 0f;
            float y = half.y != 0f ? local.y / half.y : 0f;
            return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            }
            return new Ray(transform.position, ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }

        /// <summary>
        /// Render draws nothing here, unlike Unity, where it renders the camera's view into its
        /// target.
        /// </summary>
        public void Render()
        {
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    // Gizmos are drawn in the editor only; here they draw nothing.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
