// Stand-in for Unity's engine API (UnityEngine): renderers, sprites, textures, materials and shaders (state kept, nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly HashSet<string> globalKeywords = new HashSet<string>();
        public static int PropertyToID(string name)
        {
            lock (ids) {
                if (!ids.TryGetValue(name ?? "", out int id)) ids[name ?? ""] = id = ids.Count + 1;
                return id;
            }
        }
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // Any non-empty name gets a shader, created on first request, unlike Unity, which
            // returns null for a shader it can't find.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static void EnableKeyword(string k) => globalKeywords.Add(k);
        public static void DisableKeyword(string k) => globalKeywords.Remove(k);
        public static bool IsKeywordEnabled(string k) => globalKeywords.Contains(k);
    }

    public class Material : Object
    {
        internal Dictionary<int, Color> colors = new Dictionary<int, Color>();
        internal Dictionary<int, float> floats = new Dictionary<int, float>();
        internal Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        internal Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        internal HashSet<string> keywords = new HashSet<string>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; renderQueue = source.renderQueue; name = source.name;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            vectors = new Dictionary<int, Vector4>(source.vectors);
            textures = new Dictionary<int, Texture>(source.textures);
            keywords = new HashSet<string>(source.keywords);
        }

        static int Id(string n) => Shader.PropertyToID(n);
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        public void SetColor(string n, Color c) => colors[Id(n)] = c;
        public void SetColor(int id, Color c) => colors[id] = c;
        public Color GetColor(string n) => GetColor(Id(n));
        public Color GetColor(int id) => colors.TryGetValue(id, out var c) ? c : Color.white;
        public void SetFloat(string n, float v) => floats[Id(n)] = v;
        public void SetFloat(int id, float v) => floats[id] = v;
        public float GetFloat(string n) => GetFloat(Id(n));
        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInt(string n, int v) => SetFloat(n, v);
        public void SetInt(int id, int v) => SetFloat(id, v);
        public int GetInt(string n) => (int)GetFloat(n);
        public int GetInt(int id) => (int)GetFloat(id);
        public void SetInteger(string n, int v) => SetFloat(n, v);
        public int GetInteger(string n) => (int)GetFloat(n);
        public void SetVector(string n, Vector4 v) => vectors[Id(n)] = v;
        public void SetVector(int id, Vector4 v) => vectors[id] = v;
        public Vector4 GetVector(string n) => GetVector(Id(n));
        public Vector4 GetVector(int id) => vectors.TryGetValue(id, out var v) ? v : Vector4.zero;
        public void SetTexture(string n, Texture t) => textures[Id(n)] = t;
        public void SetTexture(int id, Texture t) => textures[id] = t;
        public Texture GetTexture(string n) => GetTexture(Id(n));
        public Texture GetTexture(int id) => textures.TryGetValue(id, out var t) ? t : null;
        public void SetTextureOffset(string n, Vector2 v) { var o = GetVector(n + "_ST"); SetVector(n + "_ST", new Vector4(o.x, o.y, v.x, v.y)); }
        public Vector2 GetTextureOffset(string n) { var o = GetVector(n + "_ST"); return new Vector2(o.z, o.w); }
        public void SetTextureScale(string n, Vector2 v) { var o = GetVector(n + "_ST"); SetVector(n + "_ST", new Vector4(v.x, v.y, o.z, o.w)); }
        public Vector2 GetTextureScale(string n) { int id = Id(n + "_ST"); return vectors.TryGetValue(id, out var o) ? new Vector2(o.x, o.y) : Vector2.one; }
        public bool HasProperty(string n) => HasProperty(Id(n));
        /// <summary>
        /// True only once a value has been set under that id; Unity answers from the shader's
        /// declared properties, so a property the shader has but nobody set gives false here.
        /// </summary>
        public bool HasProperty(int id) => colors.ContainsKey(id) || floats.ContainsKey(id) || vectors.ContainsKey(id) || textures.ContainsKey(id);
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
        public void CopyPropertiesFromMaterial(Material m)
        {
            foreach (var kv in m.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in m.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in m.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in m.textures) textures[kv.Key] = kv.Value;
        }
    }

    public class MaterialPropertyBlock
    {
        readonly Material m = new Material((Shader)null);
        public void Clear() { m.colors.Clear(); m.floats.Clear(); m.vectors.Clear(); m.textures.Clear(); }
        public void SetColor(string n, Color c) => m.SetColor(n, c);
        public void SetColor(int id, Color c) => m.SetColor(id, c);
        public Color GetColor(string n) => m.GetColor(n);
        public Color GetColor(int id) => m.GetColor(id);
        public void SetFloat(string n, float v) => m.SetFloat(n, v);
        public void SetFloat(int id, float v) => m.SetFloat(id, v);
        public float GetFloat(string n) => m.GetFloat(n);
        public float GetFloat(int id) => m.GetFloat(id);
        public void SetVector(string n, Vector4 v) => m.SetVector(n, v);
        public Vector4 GetVector(string n) => m.GetVector(n);
        public void SetTexture(string n, Texture t) => m.SetTexture(n, t);
        public Texture GetTexture(string n) => m.GetTexture(n);
        internal void CopyTo(MaterialPropertyBlock o) { o.Clear(); o.m.CopyPropertiesFromMaterial(m); }
    }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[Math.Max(0, width * height)]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Each get builds a new 4×4 texture, unlike Unity, which hands back one shared built-in
        /// texture.
        /// </summary>
        public static Texture2D whiteTexture => Fill(Color.white);
        public static Texture2D blackTexture => Fill(Color.black);
        static Texture2D Fill(Color c) { var t = new Texture2D(4, 4); Array.Fill(t.pixels, c); return t; }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Bounds bounds {
            get {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 c = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(size.x, size.y, 0.2f));
            }
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture?.name ?? "" };
    }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public struct SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };
        int m_Id;
        public int id => m_Id;
        public string name => IDToName(m_Id);
        public int value => m_Id;
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int i = names.IndexOf(name);
            // An unknown name is added as a new layer with the next index, unlike Unity, where
            // sorting layers come only from the project's settings.
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
        public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
        public static bool IsValid(int id) => id >= 0 && id < names.Count;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[1];
        bool[] owned = new bool[1];
        MaterialPropertyBlock block;
        Bounds localBoundsValue = new Bounds(Vector3.zero, Vector3.zero);

        public bool enabled = true;
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }

        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])(value ?? Array.Empty<Material>()).Clone(); owned = new bool[shared.Length]; } }
        public Material material {
            get { EnsureOne(); return Own(0); }
            set { EnsureOne(); shared[0] = value; owned[0] = true; }
        }
        void EnsureOne() { if (shared.Length == 0) { shared = new Material[1]; owned = new bool[1]; } }
        Material Own(int i)
        {
            if (shared[i] != null && !owned[i]) { shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" }; }
            owned[i] = true;
            return shared[i];
        }

        public void SetPropertyBlock(MaterialPropertyBlock p) { if (p == null) block = null; else { block ??= new MaterialPropertyBlock(); p.CopyTo(block); } }
        /// <summary>
        /// materialIndex is ignored and the block applies to the whole renderer, unlike Unity,
        /// which keeps a separate block for that material slot.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock p, int materialIndex) => SetPropertyBlock(p);
        public void GetPropertyBlock(MaterialPropertyBlock dest) { if (block != null) block.CopyTo(dest); else dest.Clear(); }
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) => GetPropertyBlock(dest);

        protected virtual Bounds LocalBounds() => localBoundsValue;
        public Bounds bounds {
            get {
                Bounds lb = LocalBounds();
                Transform t = transform;
                if (t == null) return lb;
                Vector3 s = t.lossyScale;
                Vector3 size = Vector3.Scale(lb.size, new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z)));
                return new Bounds(t.TransformPoint(lb.center), size);
            }
            set => localBoundsValue = new Bounds(value.center - (transform != null ? transform.position : Vector3.zero), value.size);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteDrawMode drawMode;
        Vector2 sizeValue;
        bool sizeSet;
        public Vector2 size {
            get => sizeSet || sprite == null ? sizeValue : (Vector2)sprite.bounds.size;
            set { sizeValue = value; sizeSet = true; }
        }
        protected override Bounds LocalBounds()
        {
            if (sprite == null) return base.LocalBounds();
            Bounds b = sprite.bounds;
            if (drawMode != SpriteDrawMode.Simple && sizeSet) b = new Bounds(Vector3.zero, new Vector3(sizeValue.x, sizeValue.y, b.size.z));
            return b;
        }
    }

    public class MeshRenderer : Renderer { }

    public enum LineAlignment { View = 0, TransformZ = 1 }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public bool loop;
        public Color startColor = Color.white, endColor = Color.white;
        public LineAlignment alignment;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 p) => points[index] = p;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Font : Object
    {
        public int fontSize { get; set; }
        public Material material { get; set; }
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// The destination is left untouched, unlike Unity, which draws the source into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class GraphicsBuffer : IDisposable
    {
        public void Dispose() { }
    }
}
