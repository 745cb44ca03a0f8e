// Stand-in for Unity's assets (UnityEngine): Resources.Load reads the Resources folder beside the
// program, a view being one JSON file (name, active, components with their field values,
// children), and Object.Instantiate copies a view or an object with its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load takes the first file, in name order, in the Resources folder beside the
    /// program whose name matches the path with any extension, builds an asset for the requested
    /// type and caches it per type and path; views become object trees through ViewLoader, and
    /// Cloner copies a tree with its components, pointing references inside it at the copy.
    /// </summary>
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture2D : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The size read from a PNG or JPEG header; anything else gives Unity's 8x8.</summary>
        internal static Texture2D FromBytes(byte[] data, string name)
        {
            int w = 8, h = 8;
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else
            {
                for (int i = 2; i + 8 < data.Length && data[0] == 0xFF; i++)
                {
                    if (data[i] == 0xFF && data[i + 1] >= 0xC0 && data[i + 1] <= 0xC2)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                }
            }
            return new Texture2D(w, h) { name = name };
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        /// <summary>
        /// Pivot and pixelsPerUnit are dropped; a Unity sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class AudioClip : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!s_loaded.TryGetValue(key, out Object asset))
            {
                string dir = Path.GetDirectoryName(Path.Combine(Root, path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
                if (file == null) return null;
                asset = LoadFile<T>(file);
                s_loaded[key] = asset;
            }
            return asset as T;
        }

        static Object LoadFile<T>(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (typeof(T) == typeof(GameObject)) return ViewLoader.Load(JObject.Parse(File.ReadAllText(file)));
            if (typeof(T) == typeof(TextAsset)) return new TextAsset { text = File.ReadAllText(file), name = name };
            if (typeof(T) == typeof(Sprite))
            {
                Texture2D tex = Texture2D.FromBytes(File.ReadAllBytes(file), name);
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            }
            // Only the name is kept; the audio in the file is never read, unlike Unity's loaded
            // clips.
            if (typeof(T) == typeof(AudioClip)) return new AudioClip { name = name };
            return null;
        }

        /// <summary>
        /// Frees nothing and is already done; Unity unloads unreferenced assets over later frames,
        /// while s_loaded here keeps every loaded asset.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    /// <summary>Builds a view's object tree as an asset: it takes part in no frame until it is
    /// instantiated. A value "@Name" refers to the object of that name in the view ("@" is its root);
    /// an event's value lists "Component.Method" calls on the same object.</summary>
    internal static class ViewLoader
    {
        static Dictionary<string, Type> s_types;

        internal static GameObject Load(JObject view)
        {
            List<(GameObject, JObject)> nodes = new List<(GameObject, JObject)>();
            GameObject root = Build(view, null, nodes);
            foreach ((GameObject go, JObject node) in nodes)
            {
                foreach (JProperty p in node.Properties().Where(p => char.IsUpper(p.Name[0])))
                {
                    Component c = p.Name == "RectTransform" ? go.transform : go.GetComponent(FindType(p.Name));
                    foreach (JProperty field in ((JObject)p.Value).Properties()) Set(c, field.Name, field.Value, root);
                }
            }
            return root;
        }

        static GameObject Build(JObject node, Transform parent, List<(GameObject, JObject)> nodes)
        {
            GameObject go = new GameObject((string)node["n"], true, true);
            go.m_active = (bool?)node["a"] ?? true;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (JProperty p in node.Properties().Where(p => char.IsUpper(p.Name[0]) && p.Name != "RectTransform")) go.AddComponent(FindType(p.Name));
            nodes.Add((go, node));
            foreach (JObject child in (node["ch"] as JArray ?? new JArray())) Build(child, go.transform, nodes);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (s_types == null)
            {
                s_types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                {
                    foreach (Type t in a.GetExportedTypes().Where(t => typeof(Component).IsAssignableFrom(t)))
                    {
                        if (!s_types.ContainsKey(t.Name)) s_types[t.Name] = t;
                    }
                }
            }
            if (s_types.TryGetValue(name, out Type type)) return type;
            s_types = null;
            throw new InvalidOperationException("No component type " + name);
        }

        static void Set(Component c, string name, JToken value, GameObject root)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags) ?? t.GetField("m_" + name, flags);
                if (f != null)
                {
                    f.SetValue(c, Convert(value, f.FieldType, c, root));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(c, Convert(value, p.PropertyType, c, root));
                    return;
                }
            }
            throw new InvalidOperationException(c.GetType().Name + " has no field " + name);
        }

        static object Convert(JToken value, Type type, Component owner, GameObject root)
        {
            if (value.Type == JTokenType.String && ((string)value).StartsWith("@"))
            {
                string target = ((string)value).Substring(1);
                GameObject go = target.Length == 0 ? root : Scene.Walk(root, true).First(g => g.name == target);
                if (type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                UnityEventBase e = (UnityEventBase)Activator.CreateInstance(type);
                foreach (string call in value.Values<string>())
                {
                    string[] parts = call.Split('.');
                    e.m_persistent.Add(new PersistentCall { target = owner.gameObject.GetComponent(FindType(parts[0])), method = parts[1] });
                }
                return e;
            }
            if (type.IsArray)
            {
                JArray items = (JArray)value;
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], type.GetElementType(), owner, root), i);
                return array;
            }
            if (value is JArray a && type == typeof(Vector2)) return new Vector2((float)a[0], (float)a[1]);
            if (value is JArray b && type == typeof(Vector3)) return new Vector3((float)b[0], (float)b[1], b.Count > 2 ? (float)b[2] : 0f);
            if (value is JArray c && type == typeof(Color)) return new Color((float)c[0], (float)c[1], (float)c[2], c.Count > 3 ? (float)c[3] : 1f);
            return value.ToObject(type);
        }
    }

    /// <summary>Copies an object tree with its components and their serialized fields; references
    /// inside the tree point into the copy, and events keep their wired calls only.</summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            foreach (GameObject go in Scene.Walk(copy, true)) go.m_asset = false;
            copy.transform.m_parent = parent;
            if (parent != null) parent.m_children.Add(copy.transform);
            Scene.UpdateRoot(copy);
            if (copy.activeInHierarchy) Scene.ActivationChanged(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform, true);
            go.m_active = source.m_active;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.m_components.Add(copy);
                if (copy is MonoBehaviour mb) Scene.Register(mb);
                map[c] = copy;
            }
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.m_children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool standIn = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = standIn || f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (serialized) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case UnityEventBase e:
                    UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(e.GetType());
                    foreach (PersistentCall call in e.m_persistent) copy.m_persistent.Add(new PersistentCall { target = (Object)CopyValue(call.target, map), method = call.method });
                    return copy;
                case RectOffset r:
                    return new RectOffset { left = r.left, right = r.right, top = r.top, bottom = r.bottom };
                case Array a:
                    Array array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                default:
                    // Other values, such as a List, are shared by source and copy, where Unity
                    // gives the copy its own serialized list.
                    return value;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
