// Stand-in for the Unity engine: materials, shaders, meshes, renderers, lights, render textures, particles (state only; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    /// <summary>A shader by name; Find gives the same object for the same name.</summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// This is always Geometry in this stub, whatever the shader, while Unity gives the queue
        /// the shader declares.
        /// </summary>
        public int renderQueue { get { return (int)RenderQueue.Geometry; } }

        /// <summary>
        /// Any name gives a shader here, made on first request and reused after, while Unity
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || s == null)
                s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>A shader and the property values and keywords set on it.</summary>
    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [SerializeField] private int m_CustomRenderQueue = -1;
        [NonSerialized] private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        [NonSerialized] private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [NonSerialized] private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        [NonSerialized] private Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        [NonSerialized] private HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_CustomRenderQueue = source.m_CustomRenderQueue;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
            m_Keywords = new HashSet<string>(source.m_Keywords);
            name = source.name;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public int renderQueue
        {
            get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : m_Shader != null ? m_Shader.renderQueue : (int)RenderQueue.Geometry; }
            set { m_CustomRenderQueue = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetInt(string name, int value) { m_Floats[name] = value; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
    }

    public struct BoneWeight
    {
        public float weight0, weight1, weight2, weight3;
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public struct SkeletonBone
    {
        public string name;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public int transformModified;
    }

    /// <summary>Mesh data held as set (arrays are copied in and out, as Unity does).</summary>
    public sealed class Mesh : Object
    {
        [NonSerialized] private Vector3[] m_Vertices = new Vector3[0];
        [NonSerialized] private Vector3[] m_Normals = new Vector3[0];
        [NonSerialized] private Vector4[] m_Tangents = new Vector4[0];
        [NonSerialized] private Vector2[] m_UV = new Vector2[0];
        [NonSerialized] private Vector2[] m_UV2 = new Vector2[0];
        [NonSerialized] private Color[] m_Colors = new Color[0];
        [NonSerialized] private BoneWeight[] m_BoneWeights = new BoneWeight[0];
        [NonSerialized] private Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        [NonSerialized] private int[] m_Triangles = new int[0];
        [NonSerialized] private int m_SubMeshCount = 1;
        [NonSerialized] private Bounds m_Bounds;

        private static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
        public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(m_BoneWeights); } set { m_BoneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }
        /// <summary>
        /// No index is checked against the vertex count here, while Unity rejects triangles that
        /// point past the vertices and logs an error.
        /// </summary>
        public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }
        public int subMeshCount { get { return m_SubMeshCount; } set { m_SubMeshCount = value; } }
        public int vertexCount { get { return m_Vertices.Length; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
            m_UV = new Vector2[0]; m_UV2 = new Vector2[0]; m_Colors = new Color[0];
            m_BoneWeights = new BoneWeight[0]; m_Triangles = new int[0]; m_Bounds = new Bounds();
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        [NonSerialized] private bool m_Instanced;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

        /// <summary>This filter's own copy of the shared mesh, made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_Instanced)
                {
                    m_Mesh = (Mesh)Object.Instantiate(m_Mesh);
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private bool m_ReceiveShadows = true;
        [SerializeField] private ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] private int m_SortingOrder;
        [NonSerialized] private bool m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
                m_Instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
        }

        /// <summary>This renderer's own copies of its materials, made on first use (as Unity does).</summary>
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                        if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
                    m_Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = true; }
        }

        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
                m_Instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh m_Mesh;
        [SerializeField] private Transform[] m_Bones = new Transform[0];
        [SerializeField] private Transform m_RootBone;
        [SerializeField] private Bounds m_LocalBounds;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; } }
        public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
        public Bounds localBounds { get { return m_LocalBounds; } set { m_LocalBounds = value; } }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public sealed class Light : Behaviour
    {
        [SerializeField] private LightType m_Type = LightType.Point;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_Intensity = 1f;
        [SerializeField] private float m_BounceIntensity = 1f;
        [SerializeField] private LightShadows m_Shadows = LightShadows.None;
        [SerializeField] private float m_ShadowStrength = 1f;

        public LightType type { get { return m_Type; } set { m_Type = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
        public float bounceIntensity { get { return m_BounceIntensity; } set { m_BounceIntensity = value; } }
        public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
        public float shadowStrength { get { return m_ShadowStrength; } set { m_ShadowStrength = value; } }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        /// <summary>
        /// readWrite is not stored in this stub, while Unity uses it to choose linear or sRGB reads
        /// and writes.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }

        /// <summary>
        /// Create only returns true and Release does nothing, while Unity creates and frees the
        /// texture's GPU resource.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
    }

    /// <summary>Holds its play state and the legacy (pre-module) settings. No particles are simulated.</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private float m_PlaybackSpeed = 1f;
        [SerializeField] private float m_StartDelay;
        [SerializeField] private float m_StartLifetime = 5f;
        [NonSerialized] private bool m_Playing;

        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }
        public float startDelay { get { return m_StartDelay; } set { m_StartDelay = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        /// <summary>
        /// Only Play and Stop change this flag, so startDelay and startLifetime have no effect and
        /// a non-looping system stays playing, while in Unity it stops once its duration has run
        /// and its particles have died.
        /// </summary>
        public bool isPlaying { get { return m_Playing; } }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) p.m_Playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) p.m_Playing = false; }
        public void Clear() { Clear(true); }
        /// <summary>Removes the live particles; there are none to remove here.</summary>
        public void Clear(bool withChildren) { }
    }

    /// <summary>Immediate-mode GUI: called from OnGUI, which this player never raises; nothing is drawn.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
    }

    /// <summary>Immediate-mode layout GUI: no GUI events reach it here, so no control is ever pressed or edited.</summary>
    public static class GUILayout
    {
        public static void Space(float pixels) { }
        public static void Label(string text) { }
        public static bool Button(string text) { return false; }
        public static string TextField(string text) { return text; }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }
}
