// Stand-in for the Unity engine: rendering objects (nothing is drawn; values are stored for the game to read back).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        /// <summary>
        /// An unknown name gives a new shader with that name, while Unity's Shader.Find returns
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name }; return s; }
    }

    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
        internal override Object CloneAsset() { return new Material(this); }

        T Get<T>(string n, T d) { return props.TryGetValue(n, out var v) && v is T t ? t : d; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void CopyPropertiesFromMaterial(Material m) { props = new Dictionary<string, object>(m.props); }
        public void SetColor(string n, Color c) { props[n] = c; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetFloat(string n, float f) { props[n] = f; }
        public void SetTextureScale(string n, Vector2 s) { props[n + "#scale"] = s; }
        public void SetTextureOffset(string n, Vector2 o) { props[n + "#offset"] = o; }
    }

    public class Texture : Object
    {
        public int width, height;
        public Texture() { name = ""; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Cubemap : Texture { }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled = true;
        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = shared.Length == 0 ? new Material[1] : (Material[])shared.Clone(); shared[0] = value; instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }
        // Like Unity, reading material(s) gives this renderer its own copies (a blank one if it has none).
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; instanced = true; } }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; instanced = true; } }
        void Instance()
        {
            if (instanced) return;
            if (shared.Length == 0) shared = new[] { new Material(Shader.Find("Standard")) };
            shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            instanced = true;
        }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;
        float Focal { get { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        /// <summary>
        /// Only fieldOfView and the screen size shape this ray. A projectionMatrix set on this
        /// camera has no effect here, although in Unity the ray follows the camera's projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 s)
        {
            return new Ray(transform.position, transform.TransformDirection(new Vector3(s.x - Screen.width / 2f, s.y - Screen.height / 2f, Focal)));
        }
        /// <summary>
        /// This sets the identity matrix, whereas Unity rebuilds a perspective matrix from the
        /// camera's settings.
        /// </summary>
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }
        public void ResetWorldToCameraMatrix() { }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray, ambientSkyColor = Color.gray, ambientEquatorColor = Color.gray, ambientGroundColor = Color.gray;
        public static float fogStartDistance, fogEndDistance = 300f, ambientIntensity = 1f;
        public static Material skybox;
    }

    public static class GL
    {
        /// <summary>
        /// Nothing happens here, while Unity flips the culling of back faces.
        /// </summary>
        public static void SetRevertBackfacing(bool revert) { }
    }

    public struct Resolution { public int width, height, refreshRate; }
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        /// <summary>
        /// The refresh rate is always 60, where Unity reports the display's real rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        /// <summary>
        /// The new size applies at once and fullscreen is ignored, while Unity applies the change
        /// at the end of the frame.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }
    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
}
