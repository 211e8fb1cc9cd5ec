// A stand-in for Unity's objects, not Unity itself: GameObject, its components and the transform tree,
// with only the members that the game, the example host and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // Copies the object tree with the public fields of its components, as Unity's serialized fields;
        // references inside the tree point at the copies.
        public static GameObject Instantiate(GameObject original, Vector3? position = null, Quaternion? rotation = null)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = Copy(original, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position ?? original.transform.position;
            copy.transform.rotation = rotation ?? original.transform.rotation;
            foreach (var component in copies.Values.OfType<Component>())
                foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var to))
                        field.SetValue(component, to);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Skip(1))
            {
                var to = (Component)Activator.CreateInstance(component.GetType());
                // Only public fields are copied, so private state starts at its defaults, while
                // Unity also copies private fields marked SerializeField. An array is shared by
                // reference, and its elements are never remapped to the copies.
                foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (field.GetValue(component) is null or ValueType or string or Object or Array)
                        field.SetValue(to, field.GetValue(component));
                to.gameObject = copy;
                copy.components.Add(to);
                copies[component] = to;
            }
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copies).transform.SetParent(copy.transform, false);
            return copy;
        }

        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => target.keep = true;
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public bool active = true;
        internal bool inScene = true, keep;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeInHierarchy => inScene && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and OnEnable are never called here or in the loop, unlike Unity, which calls
            // Awake as a component is added to an active object. Start waits for the next
            // Engine.Step.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Engine.objects.Find(o => o.activeInHierarchy && o.name == name);

        // Calls the method of that name, public or not, on each behaviour of the object.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently, unlike Unity's SendMessage,
            // which by default logs an error when there is no receiver.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        internal void Call(string methodName, object value = null) =>
            GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new[] { value }, null);
    }

    // Position, rotation and scale are kept relative to the parent: a child moves, turns and flips with it.
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        System.Numerics.Vector3 lossyScale => parent == null ? (System.Numerics.Vector3)localScale : parent.lossyScale * localScale;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * (parent.lossyScale * localPosition);
            set
            {
                if (parent == null)
                    localPosition = value;
                else
                    localPosition = (System.Numerics.Vector3)(Quaternion.Inverse(parent.rotation) * (value - parent.position)) / parent.lossyScale;
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Transform GetChild(int index) => children[index];

        // Keeps the local position, rotation and scale, as with worldPositionStays false.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent.children.Add(this);
        }

        public void Translate(Vector3 translation) => position = position + rotation * translation;

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }
}
