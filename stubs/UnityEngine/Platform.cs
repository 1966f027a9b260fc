// Stand-in for the Unity player's services: Debug, Time, Screen, Input, Application, PlayerPrefs,
// Camera, Renderer, Collider, Animator, StateMachineBehaviour, audio, Sprite/Texture2D and
// WWW/WWWForm. Only the members that the game's files call, plus the few settings (marked) that
// play/ and the tests use to act as the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Not in Unity: what was logged, newest last (the console window).</summary>
        public static readonly List<string> Logged = new List<string>();
        /// <summary>
        /// Lines go only to Logged, plus standard error when SPIDER_LOG is "1", whereas Unity
        /// writes to its own log.
        /// </summary>
        static readonly bool echo = Environment.GetEnvironmentVariable("SPIDER_LOG") == "1";

        static void Write(string kind, object message)
        {
            string line = kind + message;
            Logged.Add(line);
            if (Logged.Count > 500) Logged.RemoveAt(0);
            if (echo) Console.Error.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
    }

    public static class Time
    {
        /// <summary>
        /// These never advance by themselves as Unity's do; they keep whatever was last set through
        /// the internal setters, 0 at first.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        static ScreenOrientation device = ScreenOrientation.Portrait;

        /// <summary>Reads the way the device is held; AutoRotation only lets it follow the device.</summary>
        public static ScreenOrientation orientation
        {
            get { return device; }
            set
            {
                if (value != ScreenOrientation.AutoRotation) device = value;
            }
        }

        /// <summary>The app's window and the whole display, in pixels: set by play/ and the tests as the device's.</summary>
        public static int width;
        public static int height;
        public static Resolution currentResolution;

        public static bool autorotateToPortrait;
        public static bool autorotateToPortraitUpsideDown;
        public static bool autorotateToLandscapeLeft;
        public static bool autorotateToLandscapeRight;
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public enum KeyCode
    {
        None = 0, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public class Gyroscope
    {
        public bool enabled;
        /// <summary>Set by play/ and the tests as the device's motion.</summary>
        public Vector3 rotationRateUnbiased;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static int downFrame = -1;

        public static Gyroscope gyro { get; } = new Gyroscope();

        /// <summary>Not in Unity: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            if (downFrame != Time.frameCount + 1) down.Clear();
            down.Add(key);
            downFrame = Time.frameCount + 1;
        }

        internal static void Clear()
        {
            down.Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // True only for keys queued by PressKey, and only in the frame just after that call;
            // no real keyboard is read.
            return downFrame == Time.frameCount && down.Contains(key);
        }
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>Settable here (the test or the setting SPIDER_DATA_PATH chooses the folder).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("SPIDER_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "SpiderSolitaire");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static string bundleIdentifier = "com.example.spidersolitaire";

        /// <summary>Not in Unity: the URLs that OpenURL was asked to open.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        /// <summary>
        /// Opens nothing, unlike Unity: the URL is only recorded.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); }
    }

    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, int> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Load().TryGetValue(key, out int value) ? value : defaultValue;
        }

        /// <summary>
        /// Reads and rewrites the JSON file on every call, whereas Unity keeps values in memory
        /// until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs));
        }
    }

    public class Camera : Behaviour
    {
        public float aspect = 9f / 16f;
        public float orthographicSize = 5f;
        public float farClipPlane = 1000f;

        /// <summary>
        /// Any Camera found, whereas Unity wants an enabled one tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            Vector3 p = transform.position;
            // Assumes an unrotated orthographic camera, unlike Unity: with size 5 and aspect 9/16,
            // viewport x 1 gives camera x + 2.8125.
            return new Vector3(p.x + (viewport.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (viewport.y - 0.5f) * 2 * orthographicSize, p.z + viewport.z);
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public struct AnimatorStateInfo { }

    public class Animator : Behaviour
    {
        /// <summary>Not in Unity: the triggers set, newest last.</summary>
        public readonly List<int> Triggers = new List<int>();
        readonly Dictionary<int, Action> events = new Dictionary<int, Action>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = 23;
                foreach (char c in name) hash = hash * 31 + c;
                return hash;
            }
        }

        /// <summary>Not in Unity: what the clip that this trigger starts calls when it ends (set by the scene).</summary>
        public void OnTrigger(int hash, Action clipEvent) { events[hash] = clipEvent; }

        public void SetTrigger(int hash)
        {
            Triggers.Add(hash);
            // Runs the clip's end event at once, inside this call, whereas Unity plays the clip
            // over later frames.
            if (events.TryGetValue(hash, out Action clipEvent)) clipEvent();
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
    }

    public class ScriptableObject : Object { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Not in Unity: the clips played, newest last.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip, float volumeScale) { Played.Add(clip); }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenuAttribute : Attribute
    {
        public ContextMenuAttribute(string itemName) { }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    /// <summary>Over HttpClient, which goes through the ordinary proxy setting (HttpClient.DefaultProxy, HTTP_PROXY).</summary>
    public class WWW
    {
        readonly Task<byte[]> request;
        string failure;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            request = Task.Run(async () =>
            {
                try
                {
                    using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                    if (url.StartsWith("file://")) return File.ReadAllBytes(new Uri(url).LocalPath);
                    HttpResponseMessage response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e)
                {
                    failure = e.Message;
                    return new byte[0];
                }
            });
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return request.Result; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        /// <summary>Takes the image's size from its PNG header.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] data = bytes;
            // Sets only width and height from the PNG header and loads no pixels, whereas Unity
            // decodes PNG or JPEG; short or non-PNG data leaves the texture as it was.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return;
            texture.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            texture.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
        }
    }
}
