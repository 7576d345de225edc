// Stand-in for the Unity engine: textures, materials, renderers, camera, light, audio, animator (nothing is drawn or heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        /// <summary>
        /// Takes only a name here, whereas Unity builds a Material from a Shader or from another
        /// Material.
        /// </summary>
        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : Color.clear;
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        [SerializeField] internal Material m_SharedMaterial;
        Material ownMaterial; // not serialized: a copy starts sharing the original's sharedMaterial

        public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; } }

        // The renderer's own copy, made on first read (named "<name> (Instance)"); setting one makes it current.
        public Material material
        {
            get
            {
                if ((object)m_SharedMaterial == null) return null;
                if ((object)ownMaterial != m_SharedMaterial)
                {
                    ownMaterial = new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" };
                    m_SharedMaterial = ownMaterial;
                }
                return ownMaterial;
            }
            set { m_SharedMaterial = ownMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// Divides by the full screen size, whereas Unity divides by the camera's pixel rectangle,
        /// which gives the same result only while the camera's viewport covers the whole screen.
        /// </summary>
        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Collider : Component { }

    public class Canvas : Behaviour { }

    // Keeps parameter values; nothing animates.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    // Silent.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
