// Stand-in of the Unity engine: sound, animation, camera, canvas, particles, display, quality and JSON.
// Nothing is drawn or heard: what a player would see and hear goes to the log.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play()
        {
            if (clip)
            {
                Host.Log(gameObject.name + " plays " + clip.name);
            }
        }

        public void Stop()
        {
            Host.Log(gameObject.name + " stops");
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip)
            {
                Host.Log(FormattableString.Invariant($"{gameObject.name} plays {clip.name} at {volumeScale:0.00} from {transform.position}"));
            }
        }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public static int StringToHash(string name)
        {
            // string.GetHashCode need not be stable between runs, while Unity's StringToHash gives
            // a name the same id every run.
            int id = name.GetHashCode();
            names[id] = name;
            return id;
        }

        public void SetTrigger(int id)
        {
            Host.Log(gameObject.name + " animates " + names[id]);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class Canvas : Behaviour
    {
    }

    public static class RenderSettings
    {
        static Material sky;

        public static Material skybox
        {
            get => sky;
            set
            {
                sky = value;
                Host.Log("skybox " + value?.name);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public struct Burst
        {
            public float time;
            public int minCount;

            public Burst(float time, int count)
            {
                this.time = time;
                minCount = count;
            }
        }

        public class EmissionModule
        {
            Burst[] bursts = new Burst[0];

            public int burstCount => bursts.Length;

            public void GetBursts(Burst[] target)
            {
                Array.Copy(bursts, target, Math.Min(bursts.Length, target.Length));
            }

            public void SetBursts(Burst[] source)
            {
                bursts = (Burst[])source.Clone();
            }
        }

        public EmissionModule emission { get; } = new EmissionModule();

        public void Emit(int count)
        {
            Host.Log(FormattableString.Invariant($"{gameObject.name} emits {count} at {transform.position}"));
        }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    /// <summary>
    /// A stand-in display: some sizes come at two refresh rates, lowest first.
    /// </summary>
    public static class Screen
    {
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 144 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 144 }
        };

        public static Resolution currentResolution { get; private set; } = resolutions[resolutions.Length - 1];
        public static bool fullScreen { get; private set; }
        /// <summary>
        /// These follow currentResolution, which SetResolution overwrites; in Unity a windowed
        /// player's currentResolution stays the desktop's.
        /// </summary>
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = 60 };
            fullScreen = fullscreen;
            Host.Log("screen " + width + " x " + height + (fullscreen ? " full screen" : " windowed"));
        }
    }

    public static class QualitySettings
    {
        static int level = 5;

        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>
        /// applyExpensiveChanges is ignored, while Unity uses it to decide whether costly changes
        /// such as anti-aliasing apply.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
            Host.Log("quality " + names[level]);
        }
    }

    /// <summary>
    /// Public fields to and from JSON, handed on to System.Text.Json.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Public properties are written too, unlike Unity's JsonUtility, which writes serialised
        /// fields only.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        /// <summary>
        /// Malformed JSON throws ArgumentException.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Any name is accepted and true returned, while Unity returns false for a name that is
            // not an exposed parameter.
            values[name] = value;
            Host.Log(FormattableString.Invariant($"mixer {name} {value:0.##}"));
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            // A name never set gives false here, while Unity reads any exposed parameter.
            return values.TryGetValue(name, out value);
        }
    }
}
