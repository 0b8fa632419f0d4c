// Stand-ins for Unity's time, input, camera, animator, audio, particles, rendering, gizmos and
// coroutine pieces. Plain: they hold state for the scripts and the host (the start or a test), and
// play, draw and sound nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static int frameCount;
    }

    /// <summary>The axes and buttons that the host holds, by name.</summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public static float GetAxis(string axisName) => values.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    /// <summary>A sound of the given length, with no samples.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        AudioClip playing;
        float startTime;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip sound)
        {
            playing = sound;
            startTime = Time.time;
        }

        public bool isPlaying => playing != null && Time.time - startTime < playing.length;
        public float time => isPlaying ? Time.time - startTime : 0;
    }

    /// <summary>Plays for main.duration seconds; its modules only hold their settings.</summary>
    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule();
        public EmissionModule emission = new EmissionModule();
        public ShapeModule shape = new ShapeModule();
        public VelocityOverLifetimeModule velocityOverLifetime = new VelocityOverLifetimeModule();
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime = new LimitVelocityOverLifetimeModule();
        float playTime = float.NegativeInfinity;

        public void Play() => playTime = Time.time;
        public bool isPlaying => Time.time - playTime < main.duration;

        [Serializable]
        public class MainModule
        {
            public float duration = 5;
            public float startLifetime = 5;
            public float startSize = 1;
            public MinMaxGradient startColor;
        }

        [Serializable]
        public class EmissionModule
        {
            public bool enabled = true;
            public float rateOverTime = 10;
        }

        [Serializable]
        public class ShapeModule
        {
            public float radius = 1;
            public Vector3 scale = Vector3.one;
        }

        [Serializable]
        public class VelocityOverLifetimeModule
        {
            public bool enabled;
            public float orbitalY;
            public float radial;
        }

        [Serializable]
        public class LimitVelocityOverLifetimeModule
        {
            public float limit = 1;
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
        }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float wake;
    }
}
