// Stand-in for Unity's Resources and for its scene and prefab files: plain text layouts (one object
// a line, two spaces of indent a level, name, component types, key=value settings) and blank
// placeholder assets read from <output>/Resources. Not Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static string Root => Path.Combine(Application.dataPath, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static T[] LoadAll<T>(string folder) where T : Object =>
            Directory.GetFiles(Path.Combine(Root, folder)).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(folder + "/" + Path.GetFileNameWithoutExtension(f), typeof(T)) as T)
                .Where(a => a != null).ToArray();

        /// <summary>A prefab, material, mesh or sprite loads once and is shared; a .json file is read anew.</summary>
        internal static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            Object asset;
            // Each load of a .json file gives a new TextAsset, so two loads of one path are
            // different objects, while Unity returns the one loaded asset.
            if (file.EndsWith(".json"))
                asset = new TextAsset { text = File.ReadAllText(file) };
            else if (!assets.TryGetValue(path, out asset))
                assets[path] = asset = Make(file);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
                return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object Make(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file).Trim();
            switch (Path.GetExtension(file))
            {
                case ".prefab":
                    return Layout.Build(file, false)[0];
                case ".mat":
                    var material = new Material((Shader)null) { name = name };
                    if (text != "")
                        material.color = (Color)Layout.Convert(text, typeof(Color));
                    return material;
                case ".mesh":
                    return new Mesh { name = name };
                // Any file that is not a prefab, material or mesh becomes an empty Sprite, so
                // loading it as a texture gives null here, where Unity returns the texture.
                default:
                    return new Sprite { name = name };
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    internal static class Layout
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static List<GameObject> Build(string file, bool inScene)
        {
            var roots = new List<GameObject>();
            var stack = new List<GameObject>();
            foreach (var line in File.ReadAllLines(file))
            {
                string trimmed = line.Trim();
                if (trimmed == "" || trimmed.StartsWith("#"))
                    continue;
                int depth = (line.Length - line.TrimStart().Length) / 2;
                var tokens = Tokens(trimmed);
                var go = new GameObject(tokens[0], tokens.Contains("RectTransform")) { inScene = inScene };
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth == 0)
                    roots.Add(go);
                else
                {
                    go.transform.parentTransform = stack[depth - 1].transform;
                    stack[depth - 1].transform.children.Add(go.transform);
                }
                stack.Add(go);
                foreach (var token in tokens.Skip(1).Where(t => !t.Contains('=') && t != "RectTransform"))
                    go.Attach((Component)Activator.CreateInstance(FindType(token), true));
                foreach (var token in tokens.Skip(1).Where(t => t.Contains('=')))
                    Apply(go, token.Substring(0, token.IndexOf('=')), token.Substring(token.IndexOf('=') + 1));
            }
            return roots;
        }

        /// <summary>tag, active, a Transform member, or Type.member of a component on the line.</summary>
        private static void Apply(GameObject go, string key, string value)
        {
            if (key == "tag")
                go.tag = value;
            else if (key == "active")
                go.activeSelf = bool.Parse(value);
            else
            {
                int dot = key.IndexOf('.');
                object target = dot < 0 ? go.transform : go.GetComponent(FindType(key.Substring(0, dot)));
                string memberName = key.Substring(dot + 1);
                var member = target.GetType().GetMember(memberName).First();
                if (member is FieldInfo field)
                    field.SetValue(target, Convert(value, field.FieldType));
                else
                    ((PropertyInfo)member).SetValue(target, Convert(value, ((PropertyInfo)member).PropertyType));
            }
        }

        internal static object Convert(string value, Type type)
        {
            float[] n = type == typeof(string) ? null : value.Split(',').Select(v => float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0).ToArray();
            if (type == typeof(string))
                return value;
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (type == typeof(bool))
                return bool.Parse(value);
            if (type == typeof(Vector3))
                return new Vector3(n[0], n[1], n[2]);
            if (type == typeof(Vector2))
                return new Vector2(n[0], n[1]);
            if (type == typeof(Color))
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            if (typeof(Object).IsAssignableFrom(type))
                return Resources.Load(value, type);
            return System.Convert.ChangeType(n[0], type, CultureInfo.InvariantCulture);
        }

        private static List<string> Tokens(string line)
        {
            var tokens = new List<string>();
            string current = "";
            bool quoted = false;
            foreach (char ch in line + " ")
            {
                if (ch == '"')
                    quoted = !quoted;
                else if (ch == ' ' && !quoted)
                {
                    if (current != "")
                        tokens.Add(current);
                    current = "";
                }
                else
                    current += ch;
            }
            return tokens;
        }

        /// <summary>A component type by its name, in the loaded assemblies or those beside the engine.</summary>
        private static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var type))
                return type;
            type = Search(name);
            if (type == null)
            {
                foreach (var dll in Directory.GetFiles(Application.dataPath, "*.dll"))
                {
                    try
                    {
                        Assembly.Load(Path.GetFileNameWithoutExtension(dll));
                    }
                    catch (Exception)
                    {
                        // Not an assembly this program can load.
                    }
                }
                type = Search(name);
            }
            return types[name] = type ?? throw new TypeLoadException("No component type " + name);
        }

        private static Type Search(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a == typeof(Engine).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "Stubs"))
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
    }
}
