// Stand-in for Unity's engine: assets and scene components. No renderer, no audio output: textures keep
// their name, AudioSource prints which clip plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void SetPixels(Color[] colors) { m_pixels = (Color[])colors.Clone(); }
        public void Apply() { }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public bool Create() { return true; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
        /// <summary>
        /// Unity answers from the shader's properties; here only _MainTex, _Color and names given a
        /// texture offset count.
        /// </summary>
        public bool HasProperty(string property) { return property == "_MainTex" || property == "_Color" || m_offsets.ContainsKey(property); }
        public void SetTextureOffset(string property, Vector2 offset) { m_offsets[property] = offset; }
        public Vector2 GetTextureOffset(string property) { return m_offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureScale(string property, Vector2 scale) { m_scales[property] = scale; }
        public Vector2 GetTextureScale(string property) { return m_scales.TryGetValue(property, out Vector2 v) ? v : Vector2.one; }
        public void SetTexture(string property, Texture tex) { if (property == "_MainTex") mainTexture = tex; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        /// <summary>
        /// Does nothing, so the mesh stays empty, unlike Unity, which fills it from the combined
        /// meshes.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true) { }
    }

    public struct CombineInstance { public Mesh mesh; public Matrix4x4 transform; }

    public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled = true;
        /// <summary>
        /// Unity copies the shared material; here a renderer without one gets a new shader-less
        /// material named after its object.
        /// </summary>
        public Material material { get { return m_material ?? (m_material = new Material((Shader)null) { name = gameObject.name }); } set { m_material = value; } }
        public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
    }
    public class MeshRenderer : Renderer { }

    public class AudioClip : Object { public float length; public bool isReadyToPlay { get { return true; } } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public bool ignoreListenerVolume;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true after the clip's length has passed, until Stop is called.
        /// </summary>
        public void Play() { isPlaying = clip != null; Console.WriteLine("[sound] play " + (clip == null ? "(no clip)" : clip.name) + (loop ? " (loop)" : "")); }
        public void Stop() { isPlaying = false; }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
        public float time;
        public float length = 1;
        public bool enabled;
        public WrapMode wrapMode;
    }

    /// <summary>Animation clips by name; playing one only marks it as playing.</summary>
    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        string m_playing;
        public WrapMode wrapMode;
        public AnimationClip clip;
        public AnimationState this[string name]
        {
            // An unknown name creates a state here, where Unity's indexer gives null.
            get { if (!m_states.TryGetValue(name, out AnimationState s)) m_states[name] = s = new AnimationState { name = name }; return s; }
        }
        public bool isPlaying { get { return m_playing != null; } }
        public bool Play() { return Play(clip == null ? "default" : clip.name); }
        public bool Play(string name) { m_playing = name; this[name].enabled = true; this[name].time = 0; return true; }
        public void Stop() { m_playing = null; }
        public void Stop(string name) { if (m_playing == name) m_playing = null; }
        public System.Collections.IEnumerator GetEnumerator() { return m_states.Values.GetEnumerator(); }
    }
    public class AnimationClip : Object { public float length = 1; }

    public class Light : Behaviour { public Color color = Color.white; public float range = 10; }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f, farClipPlane = 1000;
        public float aspect = 1.6f;
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public int cullingMask = -1;
        public float depth;
        public RenderTexture targetTexture;
        /// <summary>
        /// Found by the object name "Main Camera", not by the MainCamera tag Unity uses.
        /// </summary>
        public static Camera main { get { GameObject go = GameObject.Find("Main Camera"); return go == null ? null : go.GetComponent<Camera>(); } }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
    }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
    public static class RenderSettings
    {
        public static bool fog;
        public static FogMode fogMode;
        public static Color fogColor;
        public static float fogDensity, fogStartDistance, fogEndDistance;
        public static Color ambientLight;
    }

    public class ParticleSystem : Component
    {
        public float startDelay;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
