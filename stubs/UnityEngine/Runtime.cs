// Stand-in for the rest of the Unity runtime that the scripts use: Debug and print write to
// standard output, Time, Screen, Handheld (a device stand-in), Application, PlayerPrefs (kept in
// memory, or in a file that the host names), and the rendering components, which hold their
// values but draw nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>A device stand-in: there is no motor here, so it says that it vibrates.</summary>
    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("(the device vibrates)"); }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            if (quitting != null)
                quitting();
        }
    }

    /// <summary>
    /// Typed as Unity's: a read of a key kept under another type gives the default. Save writes
    /// them to the file named by Open, read back there at the next start; without one they stay in
    /// memory.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] part = line.Split('\t');
                if (part.Length < 3)
                    continue;
                string value = string.Join("\t", part.Skip(2)).Replace("\\n", "\n");
                if (part[0] == "int")
                    values[part[1]] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (part[0] == "float")
                    values[part[1]] = float.Parse(value, CultureInfo.InvariantCulture);
                else
                    values[part[1]] = value;
            }
        }

        public static void Save()
        {
            if (file == null)
                return;
            File.WriteAllLines(file, values.Select(kv =>
                (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + kv.Key + "\t" +
                Convert.ToString(kv.Value, CultureInfo.InvariantCulture).Replace("\n", "\\n")));
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    /// <summary>Art is a blank placeholder: a sprite or material is only its name.</summary>
    public class Sprite : Object { }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour { }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D { }

    /// <summary>An orthographic camera with one world unit a screen pixel.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.TransformPoint(position);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
