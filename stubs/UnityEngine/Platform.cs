// Stand-in for UnityEngine's Debug, Application, Screen (a fixed portrait size), PlayerPrefs (kept in a JSON
// file named by PLAYERPREFS_FILE) and JsonUtility (public fields through System.Text.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine;

public static class Debug
{
    public static void Log(object message)
    {
        Console.Error.WriteLine(message);
    }
}

public enum SystemLanguage
{
    Chinese,
    ChineseSimplified,
    English,
    Korean,
}

public static class Application
{
    /// <summary>From the LANG environment variable: ko → Korean, zh → ChineseSimplified, else English.</summary>
    public static SystemLanguage systemLanguage
    {
        get
        {
            string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
            if (lang.StartsWith("ko", StringComparison.OrdinalIgnoreCase))
            {
                return SystemLanguage.Korean;
            }
            return lang.StartsWith("zh", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
        }
    }

    public static int targetFrameRate { get; set; } = -1;
}

public static class Screen
{
    public static int width => 1080;

    public static int height => 1920;
}

public static class PlayerPrefs
{
    private static Dictionary<string, string> keys = new Dictionary<string, string>();
    private static string loadedPath;

    public static bool HasKey(string key)
    {
        return Keys.ContainsKey(key);
    }

    public static string GetString(string key, string defaultValue)
    {
        return Keys.TryGetValue(key, out string value) ? value : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Keys[key] = value;
    }

    /// <summary>Writes every key to the file.</summary>
    public static void Save()
    {
        File.WriteAllText(Path, JsonSerializer.Serialize(Keys));
    }

    /// <summary>Forgets every key and empties the file.</summary>
    public static void DeleteAll()
    {
        Keys.Clear();
        Save();
    }

    /// <summary>Forgets the keys in memory, so the next use reads the file again (a relaunch of the game).</summary>
    internal static void Forget()
    {
        loadedPath = null;
    }

    private static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is { Length: > 0 } path ? path : "playerprefs.json";

    /// <summary>The keys of the current file, loaded on first use and again whenever the file path changes.</summary>
    private static Dictionary<string, string> Keys
    {
        get
        {
            string path = Path;
            if (path != loadedPath)
            {
                keys = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
                loadedPath = path;
            }
            return keys;
        }
    }
}

public static class JsonUtility
{
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { DropProperties } },
    };

    public static string ToJson(object obj)
    {
        return JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    public static T FromJson<T>(string json)
    {
        return JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>Keeps public fields only, as Unity's serializer does: properties are left out.</summary>
    private static void DropProperties(JsonTypeInfo info)
    {
        for (int i = info.Kind == JsonTypeInfoKind.Object ? info.Properties.Count - 1 : -1; i >= 0; i--)
        {
            if (info.Properties[i].AttributeProvider is PropertyInfo)
            {
                info.Properties.RemoveAt(i);
            }
        }
    }
}
