// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that
// Fennelia.Analytics calls.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Player preferences, kept in memory for the life of the process.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> _values = new Dictionary<string, int>();

        public static void SetInt(string key, int value)
        {
            _values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return _values.TryGetValue(key, out int value) ? value : defaultValue;
        }
    }

    /// <summary>
    /// Writes log messages to standard output.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Serializes objects to JSON through Newtonsoft.Json.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None);
        }
    }

    /// <summary>
    /// Base class for attributes shown in the inspector.
    /// </summary>
    public abstract class PropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a static method that the engine runs when the game loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}

namespace UnityEngine.Scripting
{
    /// <summary>
    /// Keeps a member from being stripped from the build.
    /// </summary>
    public class PreserveAttribute : Attribute
    {
    }
}
