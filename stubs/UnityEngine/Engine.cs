// Stands in for the engine's player loop: scene registry, lifecycle messages, coroutines, deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static GameObject nextOwner;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> pending = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            // FixedUpdate goes out exactly once per RunFrame, whatever deltaTime is; Unity sends
            // it zero or more times per frame, as many as the fixed timestep needs.
            Phase("FixedUpdate");
            Phase("Update");
            for (int i = 0, n = routines.Count; i < n; i++)
            {
                Coroutine r = routines[i];
                if (!r.done && r.frame <= Time.frameCount && Time.now + 1e-5 >= r.until && (r.waitFor == null || r.waitFor.done))
                    Step(r);
            }
            routines.RemoveAll(r => r.done);
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject g = objects[i];
                if (!g.activeInHierarchy)
                    continue;
                for (int j = 0; j < g.components.Count; j++)
                {
                    Component c = g.components[j];
                    if (c.destroyed || c is Behaviour && !((Behaviour)c).enabledSelf)
                        continue;
                    try
                    {
                        c.EngineTick(deltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
            Phase("LateUpdate");
            // Physics steps after LateUpdate here, while Unity steps physics right after each
            // FixedUpdate pass, before Update.
            Physics.Step();
            for (int i = 0; i < pending.Count;)
            {
                if (pending[i].Value > Time.now + 1e-5)
                {
                    i++;
                    continue;
                }
                Object o = pending[i].Key;
                pending.RemoveAt(i);
                DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(m => m.destroyed);
            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                    c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            pending.Clear();
            Physics.Clear();
            Time.Reset();
            Input.Reset();
            Application.quitRequested = false;
        }

        static void Phase(string message)
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour m = behaviours[i];
                if (m.live && !m.started)
                {
                    m.started = true;
                    Call(m, "Start", null, false);
                }
            }
            foreach (MonoBehaviour m in behaviours.FindAll(b => b.live && b.started))
            {
                if (m.live)
                    Call(m, message, null, false);
            }
        }

        internal static void Refresh(Component c)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (m == null || m.destroyed)
                return;
            if (!m.awoken && m.gameObject.activeInHierarchy)
            {
                m.awoken = true;
                Call(m, "Awake", null, false);
            }
            bool live = m.awoken && !m.destroyed && m.enabledSelf && m.gameObject.activeInHierarchy;
            if (live != m.live)
            {
                m.live = live;
                Call(m, live ? "OnEnable" : "OnDisable", null, false);
            }
            if (!m.gameObject.activeInHierarchy)
                StopRoutines(m, null);
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                Refresh(c);
            foreach (Transform t in g.transform.children.ToArray())
                RefreshTree(t.gameObject);
        }

        internal static void ScheduleDestroy(Object o, float delay)
        {
            if ((object)o != null)
                pending.Add(new KeyValuePair<Object, double>(o, Time.now + delay));
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject)
            {
                GameObject g = (GameObject)o;
                TearDown(g);
                g.transform.SetParentRaw(null);
            }
            else if (o is Transform)
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component)
            {
                Kill((Component)o);
                ((Component)o).gameObject.components.Remove((Component)o);
            }
            else
                o.destroyed = true;
        }

        static void TearDown(GameObject g)
        {
            foreach (Transform t in g.transform.children.ToArray())
                TearDown(t.gameObject);
            foreach (Component c in g.components.ToArray())
                Kill(c);
            g.destroyed = true;
        }

        static void Kill(Component c)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null)
            {
                StopRoutines(m, null);
                if (m.live)
                {
                    m.live = false;
                    Call(m, "OnDisable", null, false);
                }
                if (m.awoken)
                    Call(m, "OnDestroy", null, false);
                StopRoutines(m, null);
            }
            c.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e, string name)
        {
            if (e == null || !m.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
                return null;
            }
            Coroutine r = new Coroutine();
            r.owner = m;
            r.it = e;
            r.name = name;
            routines.Add(r);
            Step(r);
            return r;
        }

        internal static void StopRoutines(MonoBehaviour m, string name)
        {
            foreach (Coroutine r in routines)
            {
                if (r.owner == (object)m && (name == null || r.name == name))
                    r.done = true;
            }
        }

        static void Step(Coroutine r)
        {
            bool more;
            try
            {
                more = r.it.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                r.done = true;
                return;
            }
            object y = r.it.Current;
            r.frame = Time.frameCount + 1;
            // Only WaitForSeconds and a Coroutine get their own waits; any other yielded value,
            // such as WaitForEndOfFrame or WaitForFixedUpdate, waits just as null does, until
            // Time.frameCount passes the current frame, whereas Unity resumes WaitForEndOfFrame at
            // the end of the same frame and WaitForFixedUpdate after the next fixed step.
            r.until = y is WaitForSeconds ? Time.now + ((WaitForSeconds)y).seconds : 0.0;
            r.waitFor = y as Coroutine;
        }

        internal static bool Call(MonoBehaviour m, string name, object arg, bool hasArg)
        {
            object result;
            if (!Invoke(m, name, arg, hasArg, out result))
                return false;
            if (result is IEnumerator && !m.destroyed)
                StartRoutine(m, (IEnumerator)result, name);
            return true;
        }

        internal static bool Invoke(MonoBehaviour m, string name, object arg, bool hasArg, out object result)
        {
            result = null;
            MethodInfo f = Find(m.GetType(), name, hasArg);
            if (f == null)
                return false;
            try
            {
                result = f.Invoke(m, f.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call " + m.GetType().Name + "." + name + ": " + e.Message);
            }
            return true;
        }

        static MethodInfo Find(Type type, string name, bool hasArg)
        {
            MethodInfo f;
            if (methods.TryGetValue((type, name, hasArg), out f))
                return f;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (x.Name != name || x.IsGenericMethodDefinition)
                        continue;
                    int n = x.GetParameters().Length;
                    if (n == 0 && none == null)
                        none = x;
                    else if (n == 1 && one == null)
                        one = x;
                }
            }
            f = hasArg ? one ?? none : none ?? one;
            methods[(type, name, hasArg)] = f;
            return f;
        }
    }
}
