// Stand-in for the Unity engine: animation, audio, particle, renderer, camera, canvas and asset types (they keep their values; nothing draws).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---------- Animation ----------

    /// <summary>Keeps its parameters and records every trigger fired.</summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>Every trigger name passed to SetTrigger, in order (for the host and tests).</summary>
        public readonly List<string> Triggers = new List<string>();
        private float m_speed = 1f;

        public float speed { get { return m_speed; } set { m_speed = value; } }

        /// <summary>
        /// The trigger is only recorded here. Unlike Unity, no state machine reads it, so no state
        /// changes.
        /// </summary>
        public void SetTrigger(string name) { Triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { ints[name] = value; }
    }

    // ---------- Audio ----------

    /// <summary>An audio asset: only a name and a length.</summary>
    public class AudioClip : Object
    {
        private int m_samples;
        private int m_channels = 1;
        private int m_frequency = 44100;

        public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.m_samples = lengthSamples;
            c.m_channels = channels;
            c.m_frequency = frequency;
            return c;
        }
    }

    /// <summary>Plays for the clip's length in real time; Play and PlayOneShot report the clip to the host.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float m_volume = 1f;
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public bool spatialize;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public int priority = 128;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        private bool mainPlaying;
        private float mainEnd;      // realtime the Play() voice ends (ignored while looping)
        private float oneShotEnd;   // realtime the last one-shot ends

        private float Duration(AudioClip c)
        {
            float len = c.length;
            return pitch != 0f ? len / Mathf.Abs(pitch) : len;
        }

        public bool isPlaying
        {
            get
            {
                if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
                float now = Time.realtimeSinceStartup;
                if (mainPlaying && clip != null && (loop || now < mainEnd)) return true;
                return now < oneShotEnd;
            }
        }

        /// <summary>
        /// This only notes an end time and reports the clip name, and nothing is heard, unlike
        /// Unity, which plays the audio.
        /// </summary>
        public void Play()
        {
            if (clip == null) { mainPlaying = false; return; }
            mainPlaying = true;
            mainEnd = Time.realtimeSinceStartup + Duration(clip);
            EngineHost.Report("sound", clip.name);
        }

        public void Stop() { mainPlaying = false; oneShotEnd = 0f; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>
        /// volumeScale is ignored here, unlike Unity, which scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.realtimeSinceStartup + Duration(clip));
            EngineHost.Report("sound", clip.name);
        }

        internal override void EngineAwake()
        {
            if (playOnAwake && clip != null && enabled) Play();
        }
    }

    // ---------- Particles ----------

    public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
    public enum ParticleSystemShapeType { Sphere = 0, Cone = 4 }

    /// <summary>Keeps its module values and whether it is playing (a non-looping system stops after its duration).</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        /// <summary>A constant value where Unity allows curves.</summary>
        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // Module values live on the system so a copied module struct still changes it, as in Unity.
        private bool m_loop = true;
        private bool m_playOnAwake = true;
        private float m_duration = 5f;
        private MinMaxCurve m_startSpeed = 5f;
        private MinMaxCurve m_startSize = 1f;
        private MinMaxCurve m_startRotation = 0f;
        private MinMaxCurve m_gravityModifier = 0f;
        private float m_simulationSpeed = 1f;
        private ParticleSystemSimulationSpace m_simulationSpace = ParticleSystemSimulationSpace.Local;
        private MinMaxCurve m_rateOverTime = 10f;
        private ParticleSystemShapeType m_shapeType = ParticleSystemShapeType.Cone;
        private Vector3 m_shapeScale = Vector3.one;
        private bool m_rotEnabled;
        private MinMaxCurve m_rotX = 0f, m_rotY = 0f, m_rotZ = 0f;
        private bool m_sizeEnabled;
        private bool m_sizeSeparateAxes;

        private bool m_playing;
        private float m_playStart;
        public uint randomSeed;

        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool loop { get { return ps.m_loop; } set { ps.m_loop = value; } }
            public bool playOnAwake { get { return ps.m_playOnAwake; } set { ps.m_playOnAwake = value; } }
            public float duration { get { return ps.m_duration; } set { ps.m_duration = value; } }
            public MinMaxCurve startSpeed { get { return ps.m_startSpeed; } set { ps.m_startSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.m_startSize; } set { ps.m_startSize = value; } }
            public MinMaxCurve startRotation { get { return ps.m_startRotation; } set { ps.m_startRotation = value; } }
            public MinMaxCurve gravityModifier { get { return ps.m_gravityModifier; } set { ps.m_gravityModifier = value; } }
            public float simulationSpeed { get { return ps.m_simulationSpeed; } set { ps.m_simulationSpeed = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.m_simulationSpace; } set { ps.m_simulationSpace = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get { return ps.m_rateOverTime; } set { ps.m_rateOverTime = value; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public ParticleSystemShapeType shapeType { get { return ps.m_shapeType; } set { ps.m_shapeType = value; } }
            public Vector3 scale { get { return ps.m_shapeScale; } set { ps.m_shapeScale = value; } }
        }

        public struct RotationOverLifetimeModule
        {
            private readonly ParticleSystem ps;
            internal RotationOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_rotEnabled; } set { ps.m_rotEnabled = value; } }
            public MinMaxCurve x { get { return ps.m_rotX; } set { ps.m_rotX = value; } }
            public MinMaxCurve y { get { return ps.m_rotY; } set { ps.m_rotY = value; } }
            public MinMaxCurve z { get { return ps.m_rotZ; } set { ps.m_rotZ = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            private readonly ParticleSystem ps;
            internal SizeOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_sizeEnabled; } set { ps.m_sizeEnabled = value; } }
            public bool separateAxes { get { return ps.m_sizeSeparateAxes; } set { ps.m_sizeSeparateAxes = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule(this); } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }

        public bool isPlaying
        {
            get
            {
                if (!m_playing) return false;
                if (m_loop) return true;
                float speed = m_simulationSpeed > 0f ? m_simulationSpeed : 1f;
                return Time.time < m_playStart + m_duration / speed;
            }
        }

        public void Play() { m_playing = true; m_playStart = Time.time; }
        public void Stop() { m_playing = false; }

        internal override void EngineAwake()
        {
            // Unity adds the renderer together with the system.
            if (GetComponent<ParticleSystemRenderer>() == null) gameObject.AddComponent<ParticleSystemRenderer>();
            if (m_playOnAwake) Play();
        }
    }

    // ---------- Rendering ----------

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>Returns the one Shader with that name (created on first use).</summary>
        public static Shader Find(string name)
        {
            Shader s;
            // An unknown name makes and keeps a new Shader here, unlike Unity, where Shader.Find
            // gives null for a shader it cannot find.
            if (!found.TryGetValue(name, out s)) { s = new Shader(); s.name = name; found[name] = s; }
            return s;
        }
    }

    /// <summary>Keeps its shader and the float and int properties set on it.</summary>
    public class Material : Object
    {
        public Shader shader;
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            ints = new Dictionary<string, int>(source.ints);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInt(string name, int value) { ints[name] = value; }
    }

    public class Texture : Object { }
    public class RenderTexture : Texture { }

    public class Sprite : Object { }
    public class Mesh : Object { }

    /// <summary>Renderer base: enabled, and material (an instance made on first read) / sharedMaterial.</summary>
    public class Renderer : Component
    {
        private bool m_enabled = true;
        private Material m_shared;
        private bool m_instanced;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        public Material sharedMaterial { get { return m_shared; } set { m_shared = value; m_instanced = false; } }

        public Material material
        {
            get
            {
                if (!m_instanced && m_shared != null)
                {
                    Material inst = new Material(m_shared);
                    inst.name = m_shared.name + " (Instance)";
                    m_shared = inst;
                    m_instanced = true;
                }
                return m_shared;
            }
            set { m_shared = value; m_instanced = false; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        private static Material defaultMaterial;
        public Sprite sprite;
        public Color color = Color.white;

        // Like Unity's Sprites-Default: one material shared by every sprite renderer.
        public SpriteRenderer()
        {
            if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("Sprites/Default"));
            sharedMaterial = defaultMaterial;
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Mathf.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class TrailRenderer : Renderer
    {
        private List<Vector3> positions = new List<Vector3>();
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public int numCapVertices;

        public void AddPosition(Vector3 position) { positions.Add(position); }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// mesh returns the shared mesh itself here, unlike Unity, whose mesh getter makes and
        /// returns an instance copy on first use.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    /// <summary>Camera.main is the first live, enabled camera tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Live<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    public static class RenderSettings
    {
        private static Material m_skybox;
        public static Material skybox
        {
            get { if (m_skybox == null) m_skybox = new Material(Shader.Find("Skybox/Procedural")); return m_skybox; }
            set { m_skybox = value; }
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// This does nothing and dest is left as it was, unlike Unity, which draws source into dest
        /// through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    /// <summary>Editor drawing: no-ops.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    // ---------- UI containers ----------

    /// <summary>A UI transform; anchoredPosition is the local position's x and y.</summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// Only local x and y count here, while in Unity the anchors and pivot also shape
        /// anchoredPosition.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
