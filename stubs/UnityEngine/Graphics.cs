// Stand-in for Unity's graphics types. Nothing is drawn: textures hold pixels (row 0 at the
// bottom) that the game reads and writes, PNG goes through StbImageSharp/StbImageWriteSharp, and the
// camera only does the projection math that input and placement need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipChain argument is ignored in this stub, unlike Unity, which builds a mipmap chain
        /// when it is true; only one level of pixels is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }
        /// <summary>
        /// This stub always clamps out-of-range coordinates to the edge, unlike Unity, where they
        /// are clamped or repeated depending on the texture's wrap mode. For example, on a 4×4
        /// texture, GetPixel(7, -2) reads pixel (3, 0) here.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        /// <summary>
        /// Unity's Apply uploads the pixels to the GPU and may rebuild mipmaps. In this stub all
        /// three overloads do nothing, because reads and writes go straight to the pixel array.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        // As in Unity, the content is undefined afterwards: here it is cleared.
        public bool Resize(int width, int height)
        {
            this.width = width; this.height = height;
            pixels = new Color32[width * height];
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    rgba[i] = c.r; rgba[i + 1] = c.g; rgba[i + 2] = c.b; rgba[i + 3] = c.a;
                }
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return true;
        }

        // Copies from RenderTexture.active (or the screen); nothing is rendered, so it reads blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    Color32 c = rt != null ? rt.Pixel((int)source.x + x, (int)source.y + y) : new Color32(0, 0, 0, 255);
                    if (format == TextureFormat.RGB24) c.a = 255;
                    SetPixel(destX + x, destY + y, c);
                }
        }

        internal override Object CloneAsset()
        {
            var t = new Texture2D(width, height, format, false);
            t.pixels = (Color32[])pixels.Clone();
            return t;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        /// <summary>
        /// The depth argument is ignored in this stub, unlike Unity, which creates a depth buffer
        /// of that many bits. No pixel storage is made either, so Pixel always returns transparent
        /// black.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        internal Color32 Pixel(int x, int y) => new Color32(0, 0, 0, 0);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// Unity's Sprite.Create takes the pivot relative to the rect (0 to 1) and reports the
        /// pivot property in pixels. This stub stores and returns the argument unchanged, so a
        /// pivot of (0.5, 0.5) reads back as (0.5, 0.5), not the rect's centre in pixels.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>(), offsets = new Dictionary<string, Vector2>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material(Shader shader) { this.shader = shader; name = "Default-Material"; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            scales = new Dictionary<string, Vector2>(source.scales);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
        public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
        public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
        public string[] GetTexturePropertyNames() => textures.Keys.ToArray();
        internal override Object CloneAsset() => new Material(this);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        // The per-renderer copies that .material/.materials made; Instantiate does not carry them.
        [NonSerialized] bool[] owned = new bool[0];

        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; owned = new bool[sharedMaterials.Length]; }
        }

        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                return Own(0);
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get { for (int i = 0; i < sharedMaterials.Length; i++) Own(i); return (Material[])sharedMaterials.Clone(); }
            set { sharedMaterials = (Material[])value.Clone(); owned = new bool[sharedMaterials.Length]; }
        }

        Material Own(int i)
        {
            if (owned.Length != sharedMaterials.Length) Array.Resize(ref owned, sharedMaterials.Length);
            if (!owned[i])
            {
                Material src = sharedMaterials[i];
                sharedMaterials[i] = src != null ? new Material(src) { name = src.name + " (Instance)" } : new Material((Shader)null);
                owned[i] = true;
            }
            return sharedMaterials[i];
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        internal override Object CloneAsset() => new Mesh
        {
            vertices = (Vector3[])vertices.Clone(),
            uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone()
        };
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Unity's mesh getter gives the filter its own copy of a shared mesh on first access. Here
        /// mesh and sharedMesh are the same object, so edits through mesh also reach every other
        /// filter that holds it.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class Light : Behaviour { }

    // Projection through the camera's transform (perspective by default, vertical fieldOfView).
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f, farClipPlane = 1000;
        public bool orthographic;
        public float orthographicSize = 5;
        public RenderTexture targetTexture;
        float aspectOverride = -1;

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect { get => aspectOverride > 0 ? aspectOverride : pixelWidth / (float)pixelHeight; set => aspectOverride = value; }
        public static Camera main => Engine.Objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360) * z;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = 2 * pos.x / pixelWidth - 1, ny = 2 * pos.y / pixelHeight - 1;
            Quaternion rot = transform.rotation;
            Vector3 camPos = transform.position;
            if (orthographic)
                return new Ray(camPos + rot * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane), rot * Vector3.forward);
            float h = HalfHeight(1);
            Vector3 dir = new Vector3(nx * h * aspect, ny * h, 1);
            return new Ray(camPos + rot * (dir * nearClipPlane), rot * dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float h = HalfHeight(local.z);
            if (Math.Abs(h) < 1e-6f) h = 1e-6f;
            return new Vector3((local.x / (h * aspect) + 1) / 2 * pixelWidth, (local.y / h + 1) / 2 * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float h = HalfHeight(screen.z);
            Vector3 local = new Vector3((2 * screen.x / pixelWidth - 1) * h * aspect, (2 * screen.y / pixelHeight - 1) * h, screen.z);
            return transform.position + transform.rotation * local;
        }
    }
}
