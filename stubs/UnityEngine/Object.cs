// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours,
// transforms and coroutines, with Unity's activation order and its null rule for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// The type appears by its short name, as in "Cube (GameObject)", where Unity writes the
        /// full type name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Player.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.persistent = true;
        }

        /// <summary>
        /// Only a GameObject can be cloned in this stub, since the original is cast to one, and the
        /// rotation argument is ignored; Unity also clones a component along with its object and
        /// applies the given rotation.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Clone((GameObject)original, null, map);
            clone.name = original.name + "(Clone)";
            clone.transform.localPosition = position;
            // References inside the cloned hierarchy point to the clones.
            foreach (var component in map.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var copy)) field.SetValue(component, copy);
                    }
                }
            }
            if (clone.activeInHierarchy) Player.Wake(clone);
            return clone;
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { activeSelf = source.activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var copy = component.CloneFor(go);
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform) Clone(child.gameObject, go.transform, map);
            return go;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Player.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T found) return found;
                var component = go.GetComponent<T>();
                if (!(component is null)) return component;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Player.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            Player.Changed(this, was);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            var component = Activator.CreateInstance<T>();
            component.go = this;
            components.Add(component);
            if (activeInHierarchy && !Player.loading) Player.Wake(this);
            return component;
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name) => Player.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method == null) continue;
                received = true;
                Player.Invoke(method, behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public override string name { get => go.name; set => go.name = value; }
        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.go = owner;
            copy.destroyed = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && go.activeInHierarchy) Player.Refresh(behaviour);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CloneFor(owner);
            copy.awoken = copy.started = copy.live = false;
            return copy;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = this, routine = routine, name = methodName };
            Player.coroutines.Add(coroutine);
            Player.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var coroutine in Player.coroutines.Where(c => c.owner == this && c.name == methodName).ToArray()) Player.Stop(coroutine);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount => children.Count;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>
        /// The local position is kept as it is, so the object moves with its new parent; Unity's
        /// SetParent by default keeps the world position and changes the local position to do so.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            bool was = go.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            Player.Changed(go, was);
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>The direct child with this name.</summary>
        public Transform FindChild(string childName) => children.FirstOrDefault(c => c.name == childName);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object wait;
        internal int frame;
        internal double resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// The header text is dropped in this stub, while Unity's attribute keeps it in a public header
    /// field.
    /// </summary>
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
