// Stand-in for Unity's engine: assets and scene components. No renderer, no audio output: textures keep
// their name, AudioSource prints which clip plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode;
    }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void SetPixels(Color[] colors) { m_pixels = (Color[])colors.Clone(); }
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        public void SetPixel(int x, int y, Color c) { m_pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) { return m_pixels[y * width + x]; }
        public void Apply() { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public static RenderTexture active;
        public bool Create() { return true; }
        public void Release() { }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
        public bool HasProperty(string property) { return property == "_MainTex" || property == "_Color" || m_offsets.ContainsKey(property); }
        public void SetTextureOffset(string property, Vector2 offset) { m_offsets[property] = offset; }
        public Vector2 GetTextureOffset(string property) { return m_offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureScale(string property, Vector2 scale) { m_scales[property] = scale; }
        public Vector2 GetTextureScale(string property) { return m_scales.TryGetValue(property, out Vector2 v) ? v : Vector2.one; }
        public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
        public Color GetColor(string property) { return color; }
        public void SetFloat(string property, float value) { }
        public void SetTexture(string property, Texture tex) { if (property == "_MainTex") mainTexture = tex; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true) { }
    }

    public struct CombineInstance { public Mesh mesh; public Matrix4x4 transform; }

    public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh; }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled = true;
        public Material material { get { return m_material ?? (m_material = new Material((Shader)null) { name = gameObject.name }); } set { m_material = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
        public bool isVisible { get { return enabled; } }
    }
    public class MeshRenderer : Renderer { }

    public class AudioClip : Object { public float length; public bool isReadyToPlay { get { return true; } } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public bool ignoreListenerVolume;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; Console.WriteLine("[sound] play " + (clip == null ? "(no clip)" : clip.name) + (loop ? " (loop)" : "")); }
        public void PlayOneShot(AudioClip c) { Console.WriteLine("[sound] " + (c == null ? "(no clip)" : c.name)); }
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
        public float time;
        public float length = 1;
        public float normalizedTime;
        public float weight = 1;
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
            get { if (!m_states.TryGetValue(name, out AnimationState s)) m_states[name] = s = new AnimationState { name = name }; return s; }
        }
        public bool isPlaying { get { return m_playing != null; } }
        public bool IsPlaying(string name) { return m_playing == name; }
        public bool Play() { return Play(clip == null ? "default" : clip.name); }
        public bool Play(string name) { m_playing = name; this[name].enabled = true; this[name].time = 0; return true; }
        public bool Play(string name, PlayMode mode) { return Play(name); }
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void Stop() { m_playing = null; }
        public void Stop(string name) { if (m_playing == name) m_playing = null; }
        public void Sample() { }
        public System.Collections.IEnumerator GetEnumerator() { return m_states.Values.GetEnumerator(); }
    }
    public class AnimationClip : Object { public float length = 1; }

    public enum LightType { Spot, Directional, Point }
    public class Light : Behaviour { public Color color = Color.white; public float intensity = 1; public float range = 10; public LightType type; }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f, farClipPlane = 1000;
        public float aspect = 1.6f;
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Color backgroundColor;
        public int cullingMask = -1;
        public float depth;
        public RenderTexture targetTexture;
        public static Camera main { get { GameObject go = GameObject.Find("Main Camera"); return go == null ? null : go.GetComponent<Camera>(); } }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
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
