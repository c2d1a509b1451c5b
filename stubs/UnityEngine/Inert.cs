// Stand-in for the engine's rendering, audio, particles, animation, physics, input and screen:
// inert components that keep the values the game sets and draw, play and hit nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Shader shader { get; set; } = new Shader();
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { m_Properties["_MainTex"] = value; } }

        /// <summary>
        /// This reports only properties set on this material, whereas Unity answers from the
        /// shader's properties, whether or not they were set.
        /// </summary>
        public bool HasProperty(string propertyName) { return m_Properties.ContainsKey(propertyName); }
        public Color GetColor(string propertyName) { object v; return m_Properties.TryGetValue(propertyName, out v) ? (Color)v : Color.white; }
        public void SetColor(string propertyName, Color color) { m_Properties[propertyName] = color; }
        public Texture GetTexture(string propertyName) { object v; return m_Properties.TryGetValue(propertyName, out v) ? (Texture)v : null; }
        public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 vector) { m_Properties[propertyName] = vector; }
        public Vector2 GetTextureOffset(string propertyName) { object v; return m_Properties.TryGetValue(propertyName + "_ST", out v) ? (Vector2)v : Vector2.zero; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Properties[propertyName + "_ST"] = offset; }
    }

    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// This is always false, where Unity reports whether any camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return false; } }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        /// <summary>
        /// This gives the shared material itself, whereas Unity copies it on first access, so
        /// changes here reach every renderer that shares it.
        /// </summary>
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        // Unset channels read as empty arrays, as the engine gives them.
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }

        public void RecalculateNormals() { }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) / 2, max - min);
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        /// <summary>
        /// Unlike Unity, which duplicates a shared mesh on first access, this edits the shared mesh
        /// in place.
        /// </summary>
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This returns any camera, whereas Unity returns the first enabled one tagged MainCamera.
        /// </summary>
        public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }
        public static Camera mainCamera { get { return main; } }
        public int cullingMask { get; set; } = -1;
        public float orthographicSize { get; set; } = 5f;

        /// <summary>A straight ray into the scene from the point (the screen mapped one to one onto the world).</summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(position), Vector3.forward); }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            return transform.position + new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = 1024, height = 768 }; } }

        /// <summary>
        /// The requested size is ignored, and Screen stays 1024 by 768.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { fullScreen = fullscreen; }
    }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27 }

    /// <summary>No device: nothing is pressed, the pointer rests at the origin.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static float GetAxis(string axisName) { return 0; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public enum EventType { MouseDown, MouseUp, KeyDown, Repaint }

    public class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public bool functionKey { get; set; }
    }

    public static class GUI
    {
        /// <summary>
        /// This is always false, even for a queued MouseDown event, where Unity returns true on a
        /// click.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public struct LayerMask
    {
        private static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// An unknown name is added and gets a new index here, whereas Unity returns -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!s_Names.Contains(layerName)) s_Names.Add(layerName);
            return s_Names.IndexOf(layerName);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>No physics: a ray hits nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray, out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo); }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; }
    }

    public class AudioClip : Object
    {
        public float length { get { return 0; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, whereas Unity clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { isPlaying = clip != null; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AnimationState
    {
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get; set; }
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public bool isPlaying { get { return false; } }

        /// <summary>
        /// An unknown clip name yields a fresh state here, whereas Unity returns null.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_States.TryGetValue(name, out state)) m_States[name] = state = new AnimationState();
                return state;
            }
        }
        public bool Play() { return false; }
        public bool Play(string animation) { return false; }
        public void Stop() { }
        public void Rewind() { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; }
        public void Emit() { }
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation { get; set; } = new Color[5];
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    /// <summary>No network: the download finishes at once with no texture.</summary>
    public class WWW
    {
        public WWW(string url) { }
        public Texture2D texture { get { return null; } }
    }
}
