// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): a scene of objects with components, written from the
// calls the game makes. Not Unity's code; Engine.cs runs its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Builds a scene of GameObjects whose component list always starts with their Transform, while
    /// Engine owns the shared lists filled here: roots, created, behaviours, coroutines and
    /// destroys. Objects made with new join Engine.roots at once. Instantiate builds its copy
    /// outside the scene, attaches it, then calls Engine.MakeLive and, when the copy is active,
    /// Engine.Activate. Components added before an object is live wait in Engine.created; later
    /// ones on an active object wake at once, getting Awake then OnEnable through a cached
    /// reflection lookup.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Copies the GameObject with its children and components, then wakes the copy.</summary>
        public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Clone(source);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (parent == null || worldPositionStays)
            {
                copy.transform.position = source.transform.position;
            }
            Engine.MakeLive(copy);
            if (copy.activeInHierarchy)
            {
                Engine.Activate(copy);
            }
            if (original is GameObject)
            {
                return copy as T;
            }
            return (T)(Object)copy.components.Find(c => c.GetType() == original.GetType());
        }

        static GameObject Clone(GameObject source)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.activeSelf = source.activeSelf;
            RectTransform from = source.rectTransform, to = copy.rectTransform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localEulerAngles = from.localEulerAngles;
            to.sizeDelta = from.sizeDelta;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    copy.components.Add(c.Copy(copy));
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject).transform.Attach(to, -1);
            }
            return copy;
        }

        /// <summary>Removes a GameObject or a component at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if ((object)obj != null)
            {
                Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool live;

        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal RectTransform rectTransform { get { return (RectTransform)transform; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene)
            {
                Engine.roots.Add(transform);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            // Turning an object off calls no OnDisable in this stub, unlike Unity, which sends
            // OnDisable to its enabled scripts.
            activeSelf = value;
            if (value && live && activeInHierarchy)
            {
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (!live)
            {
                Engine.created.Add(c);
            }
            else if (activeInHierarchy)
            {
                c.Wake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        /// <summary>Itself first, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf && (found = child.gameObject.GetComponentInChildren<T>()) != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>The first active object of that name in the scene.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        /// <summary>A copy for a cloned object: field values copied, lists not shared.</summary>
        internal Component Copy(GameObject owner)
        {
            // Fields are copied shallowly here, and only generic lists get new lists, so arrays
            // stay shared and references to objects inside the copied hierarchy still point at the
            // original, unlike Unity, which copies serialized arrays and remaps such references to
            // the clone.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awoken = false;
            if (copy is MonoBehaviour m)
            {
                m.started = false;
                for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(this) is IList list && field.FieldType.IsGenericType)
                        {
                            field.SetValue(copy, Activator.CreateInstance(field.FieldType, list));
                        }
                    }
                }
            }
            return copy;
        }

        /// <summary>Brings the component to life: Awake, then OnEnable when enabled.</summary>
        internal void Wake()
        {
            if (awoken)
            {
                return;
            }
            awoken = true;
            if (this is MonoBehaviour m)
            {
                Engine.behaviours.Add(m);
                m.Send("Awake");
                if (m.enabled)
                {
                    m.Send("OnEnable");
                }
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                // Disabling sends no OnDisable in this stub, unlike Unity, which calls it on an
                // awake script of an active object.
                isEnabled = value;
                if (value && awoken && this is MonoBehaviour m && gameObject.activeInHierarchy)
                {
                    m.Send("OnEnable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<string, MethodInfo> Messages = new Dictionary<string, MethodInfo>();
        internal bool started;

        /// <summary>Calls the message the script defines, as Unity does, if it defines it.</summary>
        internal void Send(string message)
        {
            string key = GetType().FullName + "." + message;
            MethodInfo method;
            if (!Messages.TryGetValue(key, out method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                Messages[key] = method;
            }
            if (method != null)
            {
                method.Invoke(this, null);
            }
        }

        /// <summary>Runs the routine at once up to its first yield; Engine resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        /// <summary>World position in screen pixels; a child sits at its parent's position plus its own.</summary>
        public Vector3 position
        {
            // World position here is the plain sum of local positions up the chain, ignoring
            // parent rotation and scale, unlike Unity, which applies them.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if ((object)p == parentTransform && (p != null || Engine.roots.Contains(this)))
            {
                return;
            }
            Vector3 world = position;
            Attach(p, -1);
            // Only position is kept here, while Unity with worldPositionStays also keeps world
            // rotation and scale.
            if (worldPositionStays)
            {
                position = world;
            }
        }

        /// <summary>Moves this transform under p (or to the scene's roots) at the given index, -1 last.</summary>
        internal void Attach(Transform p, int index)
        {
            List<Transform> siblings = parentTransform == null ? Engine.roots : parentTransform.children;
            siblings.Remove(this);
            parentTransform = p;
            siblings = p == null ? Engine.roots : p.children;
            siblings.Insert(index < 0 ? siblings.Count : Math.Min(index, siblings.Count), this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return (parentTransform == null ? Engine.roots : parentTransform.children).IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            Attach(parentTransform, index);
        }

        public void SetAsLastSibling()
        {
            Attach(parentTransform, -1);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        internal bool Contains(Vector2 point)
        {
            Vector3 centre = position;
            return Math.Abs(point.x - centre.x) <= sizeDelta.x / 2 && Math.Abs(point.y - centre.y) <= sizeDelta.y / 2;
        }
    }
}
