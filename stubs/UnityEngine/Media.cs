// Stand-in for the Unity engine's rendering and sound components (UnityEngine.Renderer, MeshRenderer,
// Material, Camera, Canvas, CanvasGroup, Sprite, Texture2D, AudioSource, AudioClip, AudioListener,
// ParticleSystem, Animation). Not Unity's code: nothing is drawn or heard; the components keep the
// state the scripts set and read, and the camera does a real perspective projection.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField] Color m_Color = Color.white;
        /// <summary>
        /// Only the base color and the listed property values are kept; no shader or texture is
        /// held.
        /// </summary>
        [NonSerialized] readonly System.Collections.Generic.Dictionary<string, Vector2> m_offsets = new System.Collections.Generic.Dictionary<string, Vector2>();
        [NonSerialized] readonly System.Collections.Generic.Dictionary<string, Color> m_colors = new System.Collections.Generic.Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            m_Color = source.m_Color;
            foreach (var p in source.m_offsets) m_offsets[p.Key] = p.Value;
            foreach (var p in source.m_colors) m_colors[p.Key] = p.Value;
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return m_offsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }

        public void SetTextureOffset(string name, Vector2 offset) { m_offsets[name] = offset; }
        public void SetColor(string name, Color value) { m_colors[name] = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [NonSerialized] bool m_instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// This is true whenever the renderer is enabled and its object is active; Unity's
        /// isVisible instead tells whether any camera currently sees the renderer.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        /// <summary>Like Unity, the first read gives this renderer its own copies of its materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!m_instanced)
                {
                    if (m_Materials.Length == 0)
                        m_Materials = new[] { new Material() };
                    m_Materials = Array.ConvertAll(m_Materials, m => m == null ? new Material() : new Material(m));
                    m_instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value; m_instanced = true; }
        }

        public Material material
        {
            get { return materials[0]; }
            set { m_Materials = new[] { value }; m_instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    /// <summary>A perspective camera over the Screen size: world points map to pixels and back.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public DepthTextureMode depthTextureMode;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.FindAll<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
            float x = v.x / (z * TanHalf * Aspect);
            float y = v.y / (z * TanHalf);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = position.x / Screen.width * 2f - 1f;
            float y = position.y / Screen.height * 2f - 1f;
            Vector3 dir = new Vector3(x * TanHalf * Aspect, y * TanHalf, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        /// <summary>
        /// The format and mipmap arguments are ignored, and no pixel memory is made; Unity uses
        /// them to set up the texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>There is no frame buffer here: nothing is read.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// This uploads nothing; in Unity it sends pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored and not kept; Unity stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>No sound output: a clip counts as playing for its length after Play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [NonSerialized] bool m_playing;
        [NonSerialized] double m_startTime;

        public bool isPlaying
        {
            get { return m_playing && clip != null && Engine.s_unscaledTime - m_startTime < clip.length; }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Engine.s_unscaledTime;
        }

        public void Stop() { m_playing = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// This always returns true, and isPlaying then stays true, since nothing here clears it;
        /// Unity returns false when there is no default clip and clears isPlaying when the clip
        /// ends.
        /// </summary>
        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }
}
