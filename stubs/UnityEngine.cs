// Stand-in for the Unity engine: objects, the GameObject hierarchy and its components, asset
// bundles, materials and shaders. A plain stand-in that lets the plug-in's code run; it renders
// nothing. Only the members that the plug-in and the game's stand-in use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Sends the Awake message, as the engine does when an object is made.
        /// </summary>
        internal static void SendAwake(Object target)
        {
            try
            {
                target.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            SendAwake(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object's components and its children's, depth first in hierarchy order.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            if (!activeSelf && !includeInactive)
            {
                return Array.Empty<T>();
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            SendAwake(instance);
            return instance;
        }
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        private static readonly List<Shader> loadedShaders = new List<Shader>();

        private Shader()
        {
            loadedShaders.Add(this);
        }

        /// <summary>
        /// Null when no loaded shader has that name.
        /// </summary>
        public static Shader Find(string name)
        {
            return loadedShaders.FirstOrDefault(shader => shader.name == name);
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
    }

    public class Renderer : Component
    {
    }

    /// <summary>
    /// A bundle in the stand-in's plain format: a text file that lists one asset path a line;
    /// lines that begin with # are comments. Each listed asset is made once, as the type that
    /// first loads it, and named by the path that loaded it.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly HashSet<string> paths;
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        private AssetBundle(IEnumerable<string> paths)
        {
            this.paths = new HashSet<string>(paths.Select(Key));
        }

        public static AssetBundle LoadFromStream(Stream stream)
        {
            string[] lines = new StreamReader(stream).ReadToEnd().Split('\n');
            return new AssetBundle(lines.Select(line => line.Trim()).Where(line => line.Length > 0 && !line.StartsWith("#")));
        }

        /// <summary>
        /// Null for a path that the bundle does not list. Case and / or \ do not matter.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            string key = Key(name);
            if (!paths.Contains(key))
            {
                return null;
            }
            if (!assets.TryGetValue(key, out Object asset))
            {
                assets[key] = asset = (T)Activator.CreateInstance(typeof(T), true);
                asset.name = name;
            }
            return asset as T;
        }

        private static string Key(string path)
        {
            return path.Replace('\\', '/').ToLowerInvariant();
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
