// The Unity stand-in (not Unity): saved preferences, JSON, input, screen, log and the Android side of
// the phone build, written from the callers in src/, example/ and tests/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Kept in PlayerPrefs.json in the working directory, read and written at each call.
    /// </summary>
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.json";

        static Dictionary<string, JsonElement> Read()
        {
            return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
        }

        static void Write(string key, object value)
        {
            Dictionary<string, JsonElement> values = Read();
            values[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key) => Read().TryGetValue(key, out JsonElement value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : 0;
        public static string GetString(string key) => Read().TryGetValue(key, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : "";
        public static void SetInt(string key, int value) => Write(key, value);
        public static void SetString(string key, string value) => Write(key, value);
    }

    /// <summary>
    /// The public fields of [Serializable] classes, by System.Text.Json.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        static KeyCode? pressed;
        static KeyCode? down;

        /// <summary>
        /// The host presses a key: GetKeyDown is true for it in the next frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            pressed = key;
        }

        internal static void NextFrame()
        {
            down = pressed;
            pressed = null;
        }

        public static bool GetKeyDown(KeyCode key) => down == key;
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>
    /// The Android side: the activity answers "buy", a purchase, always unpaid, and keeps the calls.
    /// </summary>
    public class AndroidJavaObject
    {
        public List<string> calls = new List<string>();

        public T Call<T>(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            calls.Add(call);
            Debug.Log("Android " + call + ": unpaid");
            return (T)(object)"unpaid";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject currentActivity = new AndroidJavaObject();
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)(className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? currentActivity : null);
        }
    }
}
