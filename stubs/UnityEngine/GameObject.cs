// Stands in for UnityEngine.GameObject: components, tag, activation and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = (Transform)AddComponentRaw(typeof(Transform));
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Engine.RefreshTree(this);
        }

        public void SetActiveRecursively(bool state)
        {
            SetSelfRecursively(transform, state);
            Engine.RefreshTree(this);
        }

        static void SetSelfRecursively(Transform t, bool state)
        {
            t.gameObject.activeSelf = state;
            foreach (Transform c in t.children)
                SetSelfRecursively(c, state);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            Type t;
            if (!typesByName.TryGetValue(className, out t))
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type x in types)
                    {
                        if (t == null && x != null && (x.Name == className || x.FullName == className) && typeof(Component).IsAssignableFrom(x))
                            t = x;
                    }
                }
                if (t != null)
                    typesByName[className] = t;
            }
            if (t == null)
            {
                Debug.LogError("AddComponent: no script class named '" + className + "'");
                return null;
            }
            return AddComponent(t);
        }

        public Component AddComponent(Type type)
        {
            // Only m_Type0 of each RequireComponent is added here; Unity's attribute can name up
            // to three types and adds every one that is missing.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0);
            }
            Component c = AddComponentRaw(type);
            Engine.Refresh(c);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            Engine.nextOwner = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                Engine.nextOwner = null;
            }
            components.Add(c);
            if (c is MonoBehaviour)
                Engine.behaviours.Add((MonoBehaviour)c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type)
                        return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                    list.Add((T)c);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            List<T> list = new List<T>();
            if (includeInactive || activeInHierarchy)
                Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list) where T : Component
        {
            foreach (Component c in t.gameObject.components)
            {
                if (c is T)
                    list.Add((T)c);
            }
            foreach (Transform child in t.children)
            {
                if (includeInactive || child.gameObject.activeSelf)
                    Collect(child, includeInactive, list);
            }
        }

        public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }

        public void BroadcastMessage(string methodName) { Broadcast(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { Broadcast(methodName, parameter, true, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Broadcast(methodName, null, false, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Broadcast(methodName, parameter, true, options); }

        void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            if (!Deliver(methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        void Broadcast(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            if (!BroadcastIn(transform, methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
        }

        static bool BroadcastIn(Transform t, string methodName, object value, bool hasValue)
        {
            bool got = t.gameObject.Deliver(methodName, value, hasValue);
            foreach (Transform child in t.children.ToArray())
                got |= BroadcastIn(child, methodName, value, hasValue);
            return got;
        }

        internal bool Deliver(string methodName, object value, bool hasValue)
        {
            bool got = false;
            if (!activeInHierarchy)
                return false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                    got |= Engine.Call((MonoBehaviour)c, methodName, value, hasValue);
            }
            return got;
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }
}
