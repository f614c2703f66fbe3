// Stand-in for the Unity engine: Resources, read from the Resources folder beside the build (the
// game's src/Resources, copied there by its project). A prefab is a small JSON file, a .xml or
// .txt file is a TextAsset, and a sprite sheet is a PNG strip cut into square frames.
//
// A prefab: { "name", "layer" (a layer's name), "tag", "position" and "scale" ([x, y, z], local),
// "components": [ { "type": a component's class name, then values for its public fields and
// properties } ], "children": [ prefabs ] }. A value is a number, a string, true or false, an
// array of numbers for a Vector2, Vector3 or Color, or { "sheet": path, "index": frame } for a
// Sprite. A "RectTransform" among the components takes the place of the Transform.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>
        /// A prefab as a template that is not in the scene until instantiated, or a TextAsset; null
        /// when the path is not there.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Root, path);
            if (File.Exists(file + ".json"))
            {
                using (JsonDocument prefab = JsonDocument.Parse(File.ReadAllText(file + ".json")))
                {
                    return Build(prefab.RootElement);
                }
            }
            foreach (string extension in new string[] { ".xml", ".txt" })
            {
                if (File.Exists(file + extension))
                {
                    TextAsset textAsset = new TextAsset();
                    textAsset.name = Path.GetFileName(path);
                    textAsset.text = File.ReadAllText(file + extension);
                    return textAsset;
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        /// <summary>
        /// The frames of a sprite sheet, left to right, each as wide as the sheet is high and named
        /// "sheet_index"; an empty array when the sheet is not there.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string file = Path.Combine(Root, path + ".png");
            if (!File.Exists(file))
            {
                return new T[0];
            }
            // Only the PNG header is read: the width and the height stand at bytes 16 and 20.
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(file))
            {
                stream.ReadExactly(header, 0, header.Length);
            }
            int width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
            int height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
            Sprite[] sprites = new Sprite[width / height];
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i] = new Sprite(Path.GetFileName(path) + "_" + i, height, height);
            }
            return sprites as T[] ?? new T[0];
        }

        private static GameObject Build(JsonElement element)
        {
            List<JsonElement> components = new List<JsonElement>();
            bool rectTransform = false;
            JsonElement value;
            if (element.TryGetProperty("components", out value))
            {
                foreach (JsonElement component in value.EnumerateArray())
                {
                    components.Add(component);
                    rectTransform |= component.GetProperty("type").GetString() == "RectTransform";
                }
            }
            GameObject gObj = new GameObject(element.GetProperty("name").GetString(), rectTransform);
            if (element.TryGetProperty("layer", out value))
            {
                gObj.layer = LayerMask.NameToLayer(value.GetString());
            }
            if (element.TryGetProperty("tag", out value))
            {
                gObj.tag = value.GetString();
            }
            if (element.TryGetProperty("position", out value))
            {
                gObj.transform.localPosition = (Vector3)Convert(value, typeof(Vector3));
            }
            if (element.TryGetProperty("scale", out value))
            {
                gObj.transform.localScale = (Vector3)Convert(value, typeof(Vector3));
            }
            foreach (JsonElement component in components)
            {
                Type type = FindType(component.GetProperty("type").GetString());
                Component target = type == typeof(RectTransform) ? gObj.transform : gObj.Attach((Component)Activator.CreateInstance(type));
                foreach (JsonProperty member in component.EnumerateObject())
                {
                    if (member.Name != "type")
                    {
                        SetMember(target, member.Name, member.Value);
                    }
                }
            }
            if (element.TryGetProperty("children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray())
                {
                    Build(child).transform.SetParent(gObj.transform);
                }
            }
            return gObj;
        }

        private static void SetMember(Component target, string name, JsonElement value)
        {
            FieldInfo field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                field.SetValue(target, Convert(value, field.FieldType));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
            {
                throw new ArgumentException("prefab: " + target.GetType().Name + " has no public member " + name);
            }
            property.SetValue(target, Convert(value, property.PropertyType));
        }

        private static object Convert(JsonElement value, Type type)
        {
            if (type == typeof(Sprite))
            {
                Sprite[] sheet = LoadAll<Sprite>(value.GetProperty("sheet").GetString());
                int index = value.GetProperty("index").GetInt32();
                return index < sheet.Length ? sheet[index] : null;
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                float[] n = new float[4];
                int i = 0;
                foreach (JsonElement number in value.EnumerateArray())
                {
                    n[i++] = number.GetSingle();
                }
                if (type == typeof(Vector2))
                {
                    return new Vector2(n[0], n[1]);
                }
                return type == typeof(Vector3) ? (object)new Vector3(n[0], n[1], n[2]) : new Color(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(string))
            {
                return value.GetString();
            }
            if (type == typeof(bool))
            {
                return value.GetBoolean();
            }
            return System.Convert.ChangeType(value.GetDouble(), type);
        }

        /// <summary>
        /// A component class by its full name or its plain name, among the loaded assemblies.
        /// </summary>
        private static Type FindType(string name)
        {
            Type found;
            if (_types.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    if ((type.FullName == name || (found == null && type.Name == name)) && typeof(Component).IsAssignableFrom(type))
                    {
                        found = type;
                    }
                }
            }
            if (found == null)
            {
                throw new ArgumentException("prefab: no component class " + name);
            }
            _types[name] = found;
            return found;
        }
    }
}
