// Stand-in for Unity's Resources, JsonUtility, PlayerPrefs and Application, not Unity. Resources are
// read from the Resources folder beside the program: <path>.txt is a text file, <path>.json an asset
// ({"script": type, fields...}) or a prefab ({"name", "components": {type: fields}, "children": [...]});
// a field holding an object reference names a child of the prefab (a path of names, "." the root) or
// another resource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static GameObject prefabRoot;

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var loaded))
                return loaded;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".txt"))
                loaded = new TextAsset { text = File.ReadAllText(file + ".txt") };
            else if (File.Exists(file + ".json"))
            {
                var json = JsonDocument.Parse(File.ReadAllText(file + ".json")).RootElement;
                if (json.TryGetProperty("script", out var script))
                {
                    loaded = (Object)Activator.CreateInstance(FindType(script.GetString()));
                    Fill(loaded, json);
                }
                else
                    loaded = new GameObject(json.GetProperty("name").GetString(), false) { source = json };
            }
            if (loaded is object)
            {
                loaded.name = Path.GetFileName(path);
                cache[path] = loaded;
            }
            return loaded;
        }

        internal static GameObject Build(JsonElement prefab, Transform parent)
        {
            var outerRoot = prefabRoot;
            var fields = new List<(Component, JsonElement)>();
            var root = prefabRoot = Build(prefab, parent, fields);
            foreach (var (component, json) in fields)
                Fill(component, json);
            prefabRoot = outerRoot;
            return root;
        }

        static GameObject Build(JsonElement json, Transform parent, List<(Component, JsonElement)> fields)
        {
            var gameObject = new GameObject(json.GetProperty("name").GetString());
            gameObject.transform.parent = parent;
            if (json.TryGetProperty("components", out var components))
                foreach (var component in components.EnumerateObject())
                    fields.Add((gameObject.AddComponent(FindType(component.Name)), component.Value));
            if (json.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray())
                    Build(child, gameObject.transform, fields);
            return gameObject;
        }

        static void Fill(object target, JsonElement json)
        {
            foreach (var property in json.EnumerateObject())
            {
                var field = JsonUtility.Fields(target.GetType()).FirstOrDefault(f => f.Name == property.Name);
                field?.SetValue(target, property.Value.Deserialize(field.FieldType, JsonUtility.options));
            }
        }

        internal static Object Resolve(string path, Type type)
        {
            var found = (Object)prefabRoot?.transform.Find(path)?.gameObject ?? Load(path);
            return found is GameObject gameObject && typeof(Component).IsAssignableFrom(type) ? gameObject.GetComponent(type) : found;
        }

        static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(t => t != null);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Fields only, public or [SerializeField], as Unity's; object references by resource path.</summary>
    public static class JsonUtility
    {
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
            Converters = { new References() },
        };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        /// <summary>
        /// Unity also requires the class of a custom field type to be marked Serializable. There is
        /// no such check here.
        /// </summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized && !field.IsInitOnly)
                        yield return field;
        }

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
                return;
            info.Properties.Clear();
            foreach (var field in Fields(info.Type))
            {
                var property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                property.Get = field.GetValue;
                property.Set = field.SetValue;
                info.Properties.Add(property);
            }
        }

        class References : JsonConverterFactory
        {
            public override bool CanConvert(Type type)
            {
                return typeof(Object).IsAssignableFrom(type);
            }

            public override JsonConverter CreateConverter(Type type, JsonSerializerOptions options)
            {
                return (JsonConverter)Activator.CreateInstance(typeof(Reference<>).MakeGenericType(type));
            }
        }

        class Reference<T> : JsonConverter<T> where T : Object
        {
            public override T Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
            {
                return (T)Resources.Resolve(reader.GetString(), type);
            }

            // Unity writes an instance id that means nothing in another run; the stand-in writes null.
            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                writer.WriteNullValue();
            }
        }
    }

    /// <summary>Kept as PlayerPrefs.json in persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Read().GetValueOrDefault(key, "");
        }

        public static void SetString(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }
    }

    public static class Application
    {
        /// <summary>Set by the host and the tests.</summary>
        public static string persistentDataPath = ".";
        /// <summary>
        /// Setting it has no effect here. In Unity it keeps the player running while the window is
        /// unfocused.
        /// </summary>
        public static bool runInBackground;
    }
}
