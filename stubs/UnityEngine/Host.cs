// Stand-in for the Unity player's frame loop: the host's part, not Unity API. It calls the
// scripts' messages by name, as Unity does: Awake, OnEnable, OnDisable, Start, Update, Invoke,
// coroutines, then the animators and the navigation agents.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Coroutines still running (a registration waiting for its answer, say).</summary>
        public static int CoroutineCount { get { return coroutines.Count; } }

        /// <summary>Every live GameObject of this type's component, as FindObjectsOfType would give.</summary>
        public static List<T> FindAll<T>() where T : Component
        {
            return all.ToArray().SelectMany(go => go.components.OfType<T>()).Where(c => !c.destroyed).ToList();
        }

        /// <summary>Destroys every object and starts time again at 0.</summary>
        public static void Reset()
        {
            foreach (var go in all.ToArray()) Object.Destroy(go);
            all.Clear();
            invokes.Clear();
            coroutines.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var live = FindAll<Behaviour>().Where(b => b.isActiveAndEnabled).ToList();
            foreach (var b in live.OfType<MonoBehaviour>())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            foreach (var b in live.OfType<MonoBehaviour>())
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (var due in invokes.Where(i => i.Item3 <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.Item1) Call(due.Item1, due.Item2);
            }
            foreach (var c in coroutines.ToList())
            {
                if (!c.owner) { coroutines.Remove(c); continue; }
                if (c.routine.Current is WWW www && !www.isDone) continue;
                if (!Step(c)) coroutines.Remove(c);
            }
            foreach (var a in live.OfType<Animator>())
                if (a.isActiveAndEnabled) Guard(() => a.Step(deltaTime));
            foreach (var n in live.OfType<NavMeshAgent>())
                if (n.isActiveAndEnabled) n.Step(deltaTime);
        }

        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        internal static bool Step(Coroutine c)
        {
            try { return c.routine.MoveNext(); }
            catch (Exception e) { Report(e); return false; }
        }

        /// <summary>Brings a component's Awake, OnEnable and OnDisable up to date with its object.</summary>
        internal static void Refresh(Component c)
        {
            bool active = !c.destroyed && c.gameObject.activeInHierarchy;
            if (active && !c.awoken) { c.awoken = true; Call(c, "Awake"); }
            bool on = active && (!(c is Behaviour b) || b.enabled);
            if (on && !c.onEnabled && c is Behaviour && !c.destroyed) { c.onEnabled = true; Call(c, "OnEnable"); }
            else if (!on && c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
        }

        /// <summary>Calls a message by name; false when the component has no such method. A script's
        /// exception is printed and the frame goes on.</summary>
        internal static bool Call(Component c, string name, params object[] args)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return false;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        private static void Report(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }
}
