// Stands in for UnityEngine.Object: names, Instantiate (hierarchy copy), Destroy, null-when-destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string mName = "";

        public virtual string name { get { return mName; } set { mName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed;
            bool bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f) { Engine.ScheduleDestroy(obj, t); }

        public static void DestroyObject(Object obj, float t = 0f) { Engine.ScheduleDestroy(obj, t); }

        public static Object Instantiate(Object original)
        {
            return Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> made = new List<Component>();
            GameObject copy = CloneTree(src, map, made);
            Func<Object, Object> remap = o => (object)o != null && map.TryGetValue(o, out Object c) ? c : o;
            for (int i = 0; i < made.Count; i += 2)
            {
                Component orig = made[i], c = made[i + 1];
                if (c is Behaviour)
                    ((Behaviour)c).enabledSelf = ((Behaviour)orig).enabledSelf;
                if (c.GetType().Assembly == typeof(Object).Assembly)
                    c.CopyStateFrom(orig, remap);
                else
                    CopyFields(orig, c, c.GetType(), remap, false);
            }
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = placed ? position : src.transform.position;
            copy.transform.localRotation = placed ? rotation : src.transform.rotation;
            copy.activeSelf = src.activeSelf;
            Engine.RefreshTree(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> made)
        {
            GameObject g = new GameObject(src.name);
            g.activeSelf = false;
            g.tag = src.tag;
            map[src] = g;
            foreach (Component c in src.components)
            {
                Component n = c is Transform ? g.transform : g.AddComponentRaw(c.GetType());
                map[c] = n;
                made.Add(c);
                made.Add(n);
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CloneTree(child.gameObject, map, made);
                cg.activeSelf = child.gameObject.activeSelf;
                cg.transform.SetParentRaw(g.transform);
            }
            return g;
        }

        internal static void CopyFields(object from, object to, Type type, Func<Object, Object> remap, bool all)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (all || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serialized(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), remap, all));
                }
            }
        }

        /// <summary>
        /// Any value type passes this test, and so do nested lists and jagged arrays, because each
        /// level is checked only for its element type. Unity does not serialize a struct without
        /// [Serializable], a list of lists or an array of arrays, so such fields are copied here
        /// but left at their defaults by Unity's Instantiate.
        /// </summary>
        static bool Serialized(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serialized(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsClass && !t.IsAbstract && Marked(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool Marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        internal static object CopyValue(object v, Func<Object, Object> remap, bool all)
        {
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            if (v is Object)
                return remap((Object)v);
            Type t = v.GetType();
            if (v is Array)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    n.SetValue(CopyValue(a.GetValue(i), remap, all), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                    n.Add(CopyValue(e, remap, all));
                return n;
            }
            if (all || !Marked(t))
                return v;
            object o = Activator.CreateInstance(t, true);
            CopyFields(v, o, t, remap, false);
            return o;
        }
    }
}
