// Stand-in for the Unity engine: value types, static services, assets and built-in components.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Only prints the address to the console here, whereas Unity hands it to the system
        /// browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? (string)v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Does nothing here, and no value outlives the process, whereas Unity writes the
        /// preferences to disk.
        /// </summary>
        public static void Save() { }
    }

    /// <summary>The mouse, fed by the host one state per frame.</summary>
    public static class Input
    {
        static readonly Queue<(bool pressed, Vector3 position)> fed = new Queue<(bool, Vector3)>();
        static bool pressed, wasPressed;
        public static Vector3 mousePosition { get; private set; }
        public static void Feed(bool buttonPressed, Vector3 position) { lock (fed) fed.Enqueue((buttonPressed, position)); }
        /// <summary>
        /// The button number is ignored here, so every button reads the one state the host fed,
        /// unlike Unity, which tracks each button apart; the Down and Up checks below do the same.
        /// </summary>
        public static bool GetMouseButton(int button) => pressed;
        public static bool GetMouseButtonDown(int button) => pressed && !wasPressed;
        public static bool GetMouseButtonUp(int button) => !pressed && wasPressed;

        internal static void NextFrame()
        {
            wasPressed = pressed;
            lock (fed)
                if (fed.Count > 0) (pressed, mousePosition) = fed.Dequeue();
        }
    }

    public class TextAsset : Object { public string text; }
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

    public static class Resources
    {
        /// <summary>Reads Resources/ beside the game's assembly.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
            // Only TextAsset loads here, and any other type gives null, unlike Unity, which also
            // returns sprites, clips and other assets; the folder part of the path is dropped, and
            // the first file with that name and any extension is read.
            if (typeof(T) != typeof(TextAsset) || files.Length == 0) return null;
            return (T)(Object)new TextAsset { name = path, text = File.ReadAllText(files[0]) };
        }
    }

    public class Camera : Behaviour { }
    public class Light : Behaviour { }
    public class Rigidbody : Component { public Vector3 velocity; }

    /// <summary>No clips exist, so nothing is ever playing.</summary>
    public class Animation : Behaviour
    {
        public bool isPlaying => false;
        public bool Play(string clip) => false;
    }

    /// <summary>The audio device is not rebuilt: it prints what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Console.WriteLine($"[audio] play {clip?.name} (volume {volume:F1}{(loop ? ", loop" : "")})"); }
        public void PlayOneShot(AudioClip c, float v) => Console.WriteLine($"[audio] play {c?.name} (volume {v:F1})");
        public void Stop() { if (isPlaying) Console.WriteLine($"[audio] stop {clip?.name}"); isPlaying = false; }
    }
}

namespace UnityEngine.UI
{
    using System.Linq;

    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text; }
    public class Image : Graphic { public Sprite sprite; }
    public class CanvasGroup : Component { public float alpha = 1f; }
    public class LayoutElement : Component { public float preferredHeight; }

    public class ScrollRect : Behaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public MovementType movementType = MovementType.Elastic;
    }

    public static class LayoutRebuilder
    {
        /// <summary>Stacks the root's active children: its height is the sum of theirs.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            var items = layoutRoot.children.Where(c => c.gameObject.activeSelf).Select(c => c as RectTransform).ToList();
            // Unlike Unity, no layout group, padding or spacing is applied, and a child without a
            // RectTransform adds a fixed 100.
            layoutRoot.sizeDelta = new Vector2(layoutRoot.sizeDelta.x, items.Sum(r => r == null ? 100f : r.sizeDelta.y));
        }
    }
}
