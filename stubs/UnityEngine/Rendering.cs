// Stand-in for the Unity engine: rendering, audio, animation and physics as plain holders of what the scripts set (nothing is drawn or simulated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [NonSerialized] private Dictionary<object, object> m_Properties = new Dictionary<object, object>();

        public Material(Shader shader) { m_Shader = shader; name = ""; }
        public Material(Material source)
        {
            m_Shader = source.m_Shader; name = source.name;
            m_Properties = new Dictionary<object, object>(source.m_Properties);
        }
        private Material() { }

        public Shader shader { get { return m_Shader; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        // a property is kept under its name or its id (Shader.PropertyToID)
        public void SetColor(string name, Color value) { m_Properties[name] = value; }
        public Color GetColor(string name) { object v; return m_Properties.TryGetValue(name, out v) ? (Color)v : Color.white; }
        public void SetFloat(int nameID, float value) { m_Properties[nameID] = value; }
        public float GetFloat(int nameID) { object v; return m_Properties.TryGetValue(nameID, out v) ? (float)v : 0f; }
        /// <summary>
        /// Does nothing in this stub; Unity turns the keyword on for the material.
        /// </summary>
        public void EnableKeyword(string keyword) { }
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width = 1, m_Height = 1;
        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public sealed class Texture2D : Texture
    {
        [SerializeField] private byte[] m_Data = new byte[0];

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = width; m_Height = height; name = "";
        }
        private Texture2D() { }

        /// <summary>Reads width and height from the PNG header and keeps the bytes; anything else is refused.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data loads here; Unity also decodes JPG.
            if (data == null || data.Length < 24 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return false;
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            m_Data = (byte[])data.Clone();
            return true;
        }
        /// <summary>
        /// Returns the bytes last given to LoadImage, or an empty array, instead of encoding the
        /// pixels as Unity does.
        /// </summary>
        public byte[] EncodeToPNG() { return (byte[])m_Data.Clone(); }
    }

    public sealed class Sprite : Object
    {
        private Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool m_Instanced;

        /// <summary>The first material; reading it gives this renderer its own copies, as Unity does.</summary>
        public Material material
        {
            get { return materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; m_Instanced = true; }
        }
        public Material sharedMaterial { set { m_Materials = new[] { value }; m_Instanced = false; } }
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                        if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                    m_Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
        }
        public void UpdateGIMaterials() { }
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        [NonSerialized] private string m_State;

        public void Play(string stateName) { m_State = stateName; }
        public void StopPlayback() { }
        /// <summary>
        /// layerIndex is ignored here; Unity returns the state of that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State); }
    }

    /// <summary>The state that Play started last.</summary>
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        internal AnimatorStateInfo(string name) { m_Name = name; }
        public bool IsName(string name) { return m_Name == name; }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public sealed class AudioClip : Object
    {
        private AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Mute, m_Loop;
        [NonSerialized] private bool m_Playing;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        /// <summary>
        /// After Play this stays true while a clip is set, even for a clip that does not loop,
        /// whereas Unity turns it false when playback ends.
        /// </summary>
        public bool isPlaying { get { return m_Playing && m_Clip != null; } }
        public void Play() { m_Playing = true; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public enum ForceMode { VelocityChange = 2 }

    /// <summary>Holds velocities; torque changes the angular velocity at once (capped by maxAngularVelocity), nothing is simulated.</summary>
    public class Rigidbody : Component
    {
        [NonSerialized] private Vector3 m_AngularVelocity;
        [NonSerialized] private float m_MaxAngularVelocity = 7f;

        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = Vector3.ClampMagnitude(value, m_MaxAngularVelocity); } }
        public float maxAngularVelocity { set { m_MaxAngularVelocity = value; } }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity = m_AngularVelocity + torque;
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.rotation * torque, mode); }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluates linearly between its keys (clamped at both ends).</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    // Unity evaluates cubic Hermite segments instead: for Keyframe(0, 0) and
                    // Keyframe(1, 10), whose tangents are zero, time 0.5 gives 5 in both, but time
                    // 0.25 gives 2.5 here and about 1.56 in Unity.
                    return b.time > a.time ? Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time)) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>Perspective projection of a world point to Screen pixels (z is the depth along the view).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Mathf.Abs(p.z) < 1E-06f) return new Vector3(Screen.width / 2f, Screen.height / 2f, p.z);
            float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f), aspect = (float)Screen.width / Screen.height;
            return new Vector3((p.x / p.z * f / aspect + 1f) / 2f * Screen.width, (p.y / p.z * f + 1f) / 2f * Screen.height, p.z);
        }
    }
}
