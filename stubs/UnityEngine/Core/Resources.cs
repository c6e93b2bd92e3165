// Stand-in for the Unity engine's Resources (no Unity here): Load finds the manifest resources named
// "Resources/{path}.{ext}" in the loaded assemblies (the game ships its Resources folder embedded). Text and data files
// become TextAssets; art (sprites, textures, fonts, materials...) is a blank placeholder whether or not the file is
// there; a missing TextAsset, prefab or ScriptableObject is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, KeyValuePair<Assembly, string>> s_Index;
        static int s_IndexedAssemblies;

        static readonly HashSet<string> s_ImageExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
                return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = path.Replace('\\', '/').Trim('/');
            string fileName = Path.GetFileName(key);
            KeyValuePair<Assembly, string> resource;
            bool found = Find(key, out resource);

            if (found && !s_ImageExtensions.Contains(Path.GetExtension(resource.Value)) && type.IsAssignableFrom(typeof(TextAsset)))
            {
                using (Stream stream = resource.Key.GetManifestResourceStream(resource.Value))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return new TextAsset(memory.ToArray()) { name = fileName };
                }
            }

            // An untyped load of a missing file gets a placeholder only where the folder says what it holds.
            if (type == typeof(Object))
            {
                if (found)
                    type = typeof(Texture2D);
                else if (key.StartsWith("Fonts/", StringComparison.OrdinalIgnoreCase))
                    type = typeof(Font);
                else
                    return null;
            }
            return Placeholder(type, fileName);
        }

        static Object Placeholder(Type type, string name)
        {
            Object placeholder;
            // Prefabs, components and ScriptableObjects come back null here even when a resource
            // of that name exists, whereas Unity would return the asset.
            if (typeof(TextAsset).IsAssignableFrom(type) || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)
                || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            if (type.IsAssignableFrom(typeof(Texture2D)))
                placeholder = new Texture2D(2, 2);
            else if (type == typeof(Sprite))
                placeholder = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Material))
                placeholder = new Material(Shader.Find("Default"));
            else
            {
                try
                {
                    placeholder = (Object)Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    return null;
                }
            }
            placeholder.name = name;
            return placeholder;
        }

        static bool Find(string key, out KeyValuePair<Assembly, string> resource)
        {
            lock (s_Lock)
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (s_Index == null || s_IndexedAssemblies != assemblies.Length)
                {
                    s_Index = new Dictionary<string, KeyValuePair<Assembly, string>>(StringComparer.OrdinalIgnoreCase);
                    s_IndexedAssemblies = assemblies.Length;
                    foreach (Assembly assembly in assemblies)
                    {
                        if (assembly.IsDynamic)
                            continue;
                        foreach (string name in assembly.GetManifestResourceNames())
                        {
                            string normal = name.Replace('\\', '/');
                            if (!normal.StartsWith("Resources/", StringComparison.Ordinal))
                                continue;
                            string withoutExtension = normal.Substring("Resources/".Length);
                            int dot = withoutExtension.LastIndexOf('.');
                            if (dot > withoutExtension.LastIndexOf('/'))
                                withoutExtension = withoutExtension.Substring(0, dot);
                            if (!s_Index.ContainsKey(withoutExtension))
                                s_Index[withoutExtension] = new KeyValuePair<Assembly, string>(assembly, name);
                        }
                    }
                }
                return s_Index.TryGetValue(key, out resource);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded, and the operation is already done when it is returned; in Unity
            // this work spans later frames.
            var operation = new AsyncOperation();
            operation.SetDone();
            return operation;
        }

        /// <summary>Every object of the type on GameObjects, active or not; the array's element type is the given type.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type) { return EngineLoop.FindObjects(type, true); }

        /// <summary>
        /// Unity also returns assets and hidden objects that are not on GameObjects; here only
        /// objects found through the engine loop's GameObjects are returned.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])EngineLoop.FindObjects(typeof(T), true); }
    }
}
