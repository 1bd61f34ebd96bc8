// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Transform, MonoBehaviour,
// ScriptableObject, Texture2D and the inspector attributes). Not Unity: only what the scripts, the start
// and the tests call, so that the scripts in src/ can run in a console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Object here has no == overload, so a destroyed object does not compare equal to null as it
    /// does in Unity.
    /// </summary>
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.Clone(map);
            // Fields that point into the original's hierarchy point into the clone's.
            foreach (Component copy in map.Values.OfType<Component>())
                for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(copy, Remap(field.GetValue(copy), map));
            clone.name = source.name + "(Clone)";
            clone.transform.SetParent(null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            StandIn.Activate(clone);
            return (T)map[original];
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
            if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
            {
                var copies = (Object[])array.Clone();
                for (int i = 0; i < copies.Length; i++) copies[i] = (Object)Remap(copies[i], map);
                return copies;
            }
            return value;
        }

        /// <summary>Destroys a GameObject at the end of the frame, or after t seconds of scaled time.</summary>
        public static void Destroy(Object obj, float t = 0f) => StandIn.Destroy((GameObject)obj, t);

        public static T FindFirstObjectByType<T>() where T : Object =>
            StandIn.Live().SelectMany(go => go.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name) : this()
        {
            this.name = name;
            StandIn.roots.Add(this);
        }

        GameObject()
        {
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            if (!value) StandIn.Deactivate(this);
            activeSelf = value;
            if (value) StandIn.Activate(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && StandIn.Runs(this)) behaviour.Enable();
            return component;
        }

        /// <summary>The first active object in the scene with this name.</summary>
        public static GameObject Find(string name) => StandIn.Live().FirstOrDefault(go => go.name == name);

        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            var copy = new GameObject { name = name, activeSelf = activeSelf };
            map[this] = copy;
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component c = component.Copy(copy);
                map[component] = c;
                copy.components.Add(c);
            }
            copy.transform = (Transform)map[transform];
            foreach (Transform child in transform.children)
                child.gameObject.Clone(map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Copy(GameObject owner)
        {
            // Makes a shallow copy. Apart from the Object fields that Instantiate remaps, lists
            // and other arrays stay shared with the original, whereas Unity's Instantiate gives
            // the clone its own copies of serialized lists and arrays.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // Position adds only the parent's rotation and position and ignores the parent's
            // scale, unlike Unity, where a scaled parent also scales its children's offsets.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Moves along the object's own rotated axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            Quaternion turn = rotation;
            if (parent != null) parent.children.Remove(this);
            else StandIn.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            else StandIn.roots.Add(gameObject);
            if (!worldPositionStays) return;
            position = world;
            rotation = turn;
        }

        internal override Component Copy(GameObject owner)
        {
            var copy = (Transform)base.Copy(owner);
            copy.children = new List<Transform>();
            copy.parent = null;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>A disabled script gets no Update or FixedUpdate; its coroutines go on.</summary>
        public bool enabled { get; set; } = true;

        /// <summary>Runs the coroutine to its first yield at once; the player loop resumes it.</summary>
        public void StartCoroutine(IEnumerator routine) => StandIn.StartCoroutine(this, routine);

        internal object Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            Send("OnEnable");
        }

        internal override Component Copy(GameObject owner)
        {
            var copy = (MonoBehaviour)base.Copy(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class ScriptableObject : Object { }
    public class Texture2D : Object { }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The type argument is ignored, so nothing is added, unlike Unity, which adds the required
    /// component along with the script.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.UI { class Placeholder { } }
namespace UnityEngine.Rendering { class Placeholder { } }
namespace Unity.VisualScripting { class Placeholder { } }
