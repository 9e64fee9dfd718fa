// Stand-in for the Unity engine: camera, input, rendering, sound, animation and particle components,
// which keep their state and draw or play nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Orthographic, looking down z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Fixed at 4:3 in this stub; in Unity, aspect follows the screen or viewport unless it is
        /// set.
        /// </summary>
        public float aspect = 4f / 3f;

        public static Camera main => Runtime.objects
            .Where(o => o.CompareTag("MainCamera") && o.activeInHierarchy && !o.isPrefab)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
        }
    }

    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, Z, X, C, Return, Space, Escape }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>For the host: holds these keys from the next frame on; those not held before go down on it.</summary>
        public static void Hold(params KeyCode[] keys)
        {
            down = new HashSet<KeyCode>(keys.Where(k => !held.Contains(k)));
            held = new HashSet<KeyCode>(keys);
        }

        internal static void EndFrame() => down.Clear();
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        public void SetTexture(string name, Texture2D texture) => textures[name] = texture;
        public Texture2D GetTexture(string name) => textures.TryGetValue(name, out var texture) ? texture : null;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Object
    {
        Color[] pixels;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void Apply(bool updateMipmaps) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float level = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>Kept within 0..1.</summary>
        public float volume { get => level; set => level = Mathf.Clamp01(value); }
        /// <summary>
        /// isPlaying stays true here until Stop; in Unity it turns false when a non-looping clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Plays nothing in this stub; Unity plays the clip once, alongside whatever the source is
        /// playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>Stores parameters; no clip runs.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, int> integers = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetInteger(string name, int value) => integers[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out var value) ? value : 0;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class ParticleSystem : Component
    {
        public int particleCount;
        /// <summary>
        /// Particles never die here, so particleCount only grows; in Unity it falls as particles
        /// reach the end of their lifetime.
        /// </summary>
        public void Emit(int count) => particleCount += count;
    }

    /// <summary>Kept in a plain file in the current directory, so a later run reads what an earlier one saved.</summary>
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, int> Load() => !System.IO.File.Exists(FileName) ? new Dictionary<string, int>()
            : System.IO.File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

        public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            var all = Load();
            all[key] = value;
            System.IO.File.WriteAllLines(FileName, all.Select(p => $"{p.Key}={p.Value}"));
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToList()) call(); }

        // A copied object's events call the copies of the listeners' objects.
        internal UnityEvent Copy(Func<object, object> remap)
        {
            var copy = new UnityEvent();
            foreach (var call in listeners)
                copy.listeners.Add(call.Target is Object target
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), remap(target), call.Method) : call);
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "", pending;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>Takes effect at the end of the frame, or at once between frames.</summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            if (!Runtime.inFrame) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            foreach (var obj in Runtime.objects.Where(o => o.transform.parent is null && !o.dontDestroyOnLoad && !o.prefab).ToList())
                Runtime.DestroyNow(obj);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = "";
            pending = null;
            sceneLoaded = null;
        }
    }
}
