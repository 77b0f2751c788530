// Stand-in for the Unity engine: objects, components and the messages that Unity calls by name.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// False for null and for an object that was destroyed.
        /// </summary>
        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        /// <summary>
        /// Calls OnDisable of what was enabled, then marks the object destroyed.
        /// </summary>
        public static void Destroy(Object obj) {
            if (obj is GameObject gameObject) {
                foreach (Component each in gameObject.components.ToArray()) each.SetEnabled(false);
            }
            if (obj is Component component) {
                component.SetEnabled(false);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public int layer;

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = null) {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        /// <summary>
        /// Calls OnEnable or OnDisable of the object's components when the state changes.
        /// </summary>
        public void SetActive(bool value) {
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (Component component in components.ToArray()) component.SetEnabled(value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T), null);

        /// <summary>
        /// Runs setUp on the new component before its Awake and, on an active object, its OnEnable.
        /// </summary>
        internal Component AddComponent(Type type, Action<Component> setUp) {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            setUp?.Invoke(component);
            component.SendMessage("Awake");
            if (activeSelf) component.SetEnabled(true);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => ComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => ComponentsInChildren<T>().ToArray();

        private IEnumerable<T> ComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.ComponentsInChildren<T>()));
    }

    public class Component : Object {
        private bool enabled;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal void SetEnabled(bool value) {
            if (enabled == value) return;
            enabled = value;
            SendMessage(value ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// Calls the method of that name with no parameters, private ones and base classes' included.
        /// </summary>
        internal void SendMessage(string methodName) {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType) {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null) {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class MonoBehaviour : Component {
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform parent) {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class Renderer : Component {
        public Material sharedMaterial;
    }

    public class Material : Object {
    }

    public class Sprite : Object {
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator *(Vector3 vector, float factor) => new Vector3(vector.x * factor, vector.y * factor, vector.z * factor);
    }

    public struct Color {
        public float r, g, b;

        public Color(float r, float g, float b) {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }

    /// <summary>
    /// Reads the plain bundle format: one asset path a line; a .prefab line may name after its path
    /// the child models that the prefab holds, each a GameObject with a Renderer.
    /// </summary>
    public class AssetBundle : Object {
        private readonly Dictionary<string, string[]> assets = new Dictionary<string, string[]>();

        public static AssetBundle LoadFromStream(Stream stream) {
            AssetBundle bundle = new AssetBundle();
            using (StreamReader reader = new StreamReader(stream)) {
                string line;
                while ((line = reader.ReadLine()) != null) {
                    string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length > 0) bundle.assets[words[0]] = words.Skip(1).ToArray();
                }
            }
            return bundle;
        }

        public string[] GetAllAssetNames() => assets.Keys.ToArray();

        /// <summary>
        /// Gives null for a path the bundle lacks or an asset of another type.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object {
            if (!assets.TryGetValue(name, out string[] models)) return null;
            string assetName = Path.GetFileNameWithoutExtension(name);
            if (name.EndsWith(".png")) return new Sprite { name = assetName } as T;
            GameObject prefab = new GameObject(assetName);
            foreach (string model in models) {
                GameObject child = new GameObject(model);
                child.AddComponent<Renderer>().sharedMaterial = new Material { name = model };
                child.transform.SetParent(prefab.transform);
            }
            return prefab as T;
        }
    }
}

namespace UnityEngine.Rendering {
    public enum ShadowCastingMode { Off, On }
}
