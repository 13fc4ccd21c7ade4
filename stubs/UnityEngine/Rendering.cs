// Stand-in for the Unity engine: rendering, audio, animation and physics as plain holders of what the scripts set (nothing is drawn or simulated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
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
        [SerializeField] private Texture m_MainTexture;
        [NonSerialized] private Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        [NonSerialized] private HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Shader shader) { m_Shader = shader; name = ""; }
        public Material(Material source)
        {
            m_Shader = source.m_Shader; m_MainTexture = source.m_MainTexture; name = source.name;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
            m_Keywords = new HashSet<string>(source.m_Keywords);
        }
        private Material() { }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }

        private static string Key(int id) { return "#" + id; }
        public void SetColor(string name, Color value) { m_Properties[name] = value; }
        public void SetColor(int nameID, Color value) { m_Properties[Key(nameID)] = value; }
        public Color GetColor(string name) { object v; return m_Properties.TryGetValue(name, out v) ? (Color)v : Color.white; }
        public void SetFloat(string name, float value) { m_Properties[name] = value; }
        public void SetFloat(int nameID, float value) { m_Properties[Key(nameID)] = value; }
        public float GetFloat(string name) { object v; return m_Properties.TryGetValue(name, out v) ? (float)v : 0f; }
        public float GetFloat(int nameID) { object v; return m_Properties.TryGetValue(Key(nameID), out v) ? (float)v : 0f; }
        public void SetTexture(string name, Texture value) { m_Properties[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Properties[name] = value; }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

    public sealed class Texture2D : Texture
    {
        [SerializeField] private TextureFormat m_Format = TextureFormat.RGBA32;
        [SerializeField] private byte[] m_Data = new byte[0];

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = width; m_Height = height; m_Format = textureFormat; name = "";
        }
        private Texture2D() { }

        public TextureFormat format { get { return m_Format; } }

        /// <summary>Reads width and height from the PNG header and keeps the bytes.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
            {
                m_Width = m_Height = 8;
                m_Data = new byte[0];
                return false;
            }
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            m_Data = (byte[])data.Clone();
            return true;
        }
        public byte[] EncodeToPNG() { return (byte[])m_Data.Clone(); }
        public byte[] GetRawTextureData() { return (byte[])m_Data.Clone(); }
        public void LoadRawTextureData(byte[] data) { m_Data = (byte[])data.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public sealed class Sprite : Object
    {
        [SerializeField] private Texture2D m_Texture;
        [SerializeField] private Rect m_Rect;
        [SerializeField] private Vector2 m_Pivot;
        private Sprite() { }
        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, name = texture != null ? texture.name : "" };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private bool m_Enabled = true;
        [NonSerialized] private bool m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>The first material; reading it gives this renderer its own copy, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) };
                if (!m_Instanced) InstanceMaterials();
                return m_Materials[0];
            }
            set { SetShared(0, value); m_Instanced = true; }
        }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { SetShared(0, value); m_Instanced = false; } }
        public Material[] materials
        {
            get { if (!m_Instanced) InstanceMaterials(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = false; } }

        private void SetShared(int i, Material m)
        {
            if (m_Materials.Length <= i) Array.Resize(ref m_Materials, i + 1);
            m_Materials[i] = m;
        }
        private void InstanceMaterials()
        {
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            m_Instanced = true;
        }
        public void UpdateGIMaterials() { }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Animator : Behaviour
    {
        [NonSerialized] public readonly List<string> played = new List<string>();
        [NonSerialized] private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        public void Play(string stateName) { played.Add(stateName); }
        public void Play(string stateName, int layer) { played.Add(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { played.Add(stateName); }
        public void StopPlayback() { }
        public void SetTrigger(string name) { m_Parameters[name] = true; }
        public void ResetTrigger(string name) { m_Parameters.Remove(name); }
        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public bool GetBool(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is bool b && b; }
        public void SetFloat(string name, float value) { m_Parameters[name] = value; }
        public void SetInteger(string name, int value) { m_Parameters[name] = value; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool m_Playing;
        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        public void Play() { m_Playing = true; }
        public void Play(bool withChildren) { m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public void Stop(bool withChildren) { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void Clear() { }
    }

    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length;
        private AudioClip() { }
        public float length { get { return m_Length; } }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Mute, m_Loop;
        [SerializeField] private float m_Volume = 1f, m_Pitch = 1f;
        [SerializeField] private bool m_PlayOnAwake = true;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] public AudioClip lastPlayedOneShot;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool isPlaying { get { return m_Playing && m_Clip != null; } }
        public float time { get; set; }
        public void Play() { m_Playing = true; time = 0f; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void UnPause() { m_Playing = true; }
        public void PlayOneShot(AudioClip clip) { lastPlayedOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastPlayedOneShot = clip; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_IsKinematic, m_UseGravity = true;
        [NonSerialized] private Vector3 m_Velocity, m_AngularVelocity;
        [NonSerialized] private float m_MaxAngularVelocity = 7f;

        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = Vector3.ClampMagnitude(value, m_MaxAngularVelocity); } }
        public float maxAngularVelocity { get { return m_MaxAngularVelocity; } set { m_MaxAngularVelocity = value; } }

        private float Scale(ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return Time.fixedDeltaTime / m_Mass;
                case ForceMode.Acceleration: return Time.fixedDeltaTime;
                case ForceMode.Impulse: return 1f / m_Mass;
                default: return 1f;
            }
        }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { m_Velocity += force * Scale(mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity = m_AngularVelocity + torque * Scale(mode); }
        public void AddRelativeTorque(Vector3 torque) { AddRelativeTorque(torque, ForceMode.Force); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.rotation * torque, mode); }
    }

    public class Collider : Component { public bool enabled { get; set; } = true; public bool isTrigger { get; set; } }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] private float m_Time, m_Value;
        public Keyframe(float time, float value) { m_Time = time; m_Value = value; }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
    }

    /// <summary>Evaluates linearly between its keys (clamped at both ends).</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve;
        public AnimationCurve(params Keyframe[] keys) { m_Curve = keys ?? new Keyframe[0]; }
        public AnimationCurve() : this(new Keyframe[0]) { }
        public Keyframe[] keys { get { return (Keyframe[])m_Curve.Clone(); } set { m_Curve = (Keyframe[])value.Clone(); } }
        public int length { get { return m_Curve.Length; } }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) { return Linear(timeStart, valueStart, timeEnd, valueEnd); }
        public float Evaluate(float time)
        {
            if (m_Curve.Length == 0) return 0f;
            if (time <= m_Curve[0].time) return m_Curve[0].value;
            for (int i = 1; i < m_Curve.Length; i++)
                if (time <= m_Curve[i].time)
                {
                    Keyframe a = m_Curve[i - 1], b = m_Curve[i];
                    return b.time > a.time ? Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time)) : b.value;
                }
            return m_Curve[m_Curve.Length - 1].value;
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private Color m_BackgroundColor = Color.black;
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        /// <summary>Perspective projection of a world point to pixels (z is the distance along the view).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Mathf.Abs(p.z) < 1E-06f) return new Vector3(pixelWidth / 2f, pixelHeight / 2f, p.z);
            float f = 1f / Mathf.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f), aspect = (float)pixelWidth / pixelHeight;
            return new Vector3((p.x / p.z * f / aspect + 1f) / 2f * pixelWidth, (p.y / p.z * f + 1f) / 2f * pixelHeight, p.z);
        }
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                    if (((Camera)o).enabled && ((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }
    }

    public class Light : Behaviour { public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1f; }
}
