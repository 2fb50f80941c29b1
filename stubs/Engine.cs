// Stand-in for the Unity engine's player loop: scene loading, Awake/Start/Update, coroutines,
// Instantiate, Destroy and the domain reload that gives each run fresh statics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        /// <summary>Scene builders by name, registered by the program that plays the game.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        /// <summary>What the game's scripts threw; Unity logs these and plays on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string ActiveScene = string.Empty;
        internal static int Frame;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static bool Loading, BuildingPrefab;
        static readonly List<(float time, Object owner, Action act)> timed = new List<(float, Object, Action)>();
        static readonly List<Object> doomed = new List<Object>();
        static string pendingScene, asyncScene;
        static AsyncOperation pendingAsync;
        static Dictionary<FieldInfo, object> statics;

        /// <summary>Builds a prefab: objects made inside are outside every scene until instantiated.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            BuildingPrefab = true;
            try { return build(); }
            finally { BuildingPrefab = false; }
        }

        /// <summary>A new play session: no objects, the game's statics as at start.</summary>
        public static void Reset(Assembly game)
        {
            foreach (var go in Objects.ToArray()) Kill(go);
            Objects.Clear(); Behaviours.Clear(); Coroutines.Clear(); timed.Clear(); doomed.Clear(); Errors.Clear();
            pendingScene = null; pendingAsync = null; ActiveScene = string.Empty; Frame = 0;
            Time.time = 0; Input.Clear(); Social.Reset();
            if (statics == null)
            {
                statics = new Dictionary<FieldInfo, object>();
                foreach (var t in game.GetTypes().Where(t => !t.ContainsGenericParameters))
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
                }
            }
            foreach (var kv in statics) kv.Key.SetValue(null, kv.Value);
        }

        public static void LoadScene(string name) => pendingScene = name;

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            pendingAsync = new AsyncOperation();
            pendingScene = null;
            asyncScene = name;
            return pendingAsync;
        }

        static void LoadNow(string name)
        {
            // A name that is not registered throws here, out of Engine.Step, whereas Unity only
            // logs an error and does not switch scenes.
            var key = Scenes.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            if (key == null) throw new ArgumentException("Scene '" + name + "' is not in the build");
            foreach (var go in Objects.ToArray())
                if (!go.transform.root.gameObject.keep) Kill(go);
            ActiveScene = key;
            Loading = true;
            try { Scenes[key](); }
            finally { Loading = false; }
            foreach (var mb in Ordered(Behaviours.ToArray()))
                if (!mb.awoken && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        /// <summary>One frame: Start, Update, coroutines, timed calls, then destroys and scene loads.</summary>
        public static void Step()
        {
            Frame++;
            // Time moves by the fixed Time.deltaTime each frame, unlike Unity's measured frame
            // time, so Run's frame count and every timer come out exact.
            Time.time += Time.deltaTime;
            Input.NewFrame();
            var list = Ordered(Behaviours.ToArray());
            foreach (var mb in list)
                if (Live(mb) && mb.awoken && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in list)
                if (Live(mb) && mb.started) Call(mb, "Update");
            foreach (var c in Coroutines.ToArray())
            {
                if (c.done || !Alive(c.owner)) { Coroutines.Remove(c); continue; }
                if (!c.Ready()) continue;
                try { c.Resume(); }
                catch (Exception e) { c.done = true; Report(e); }
                if (c.done) Coroutines.Remove(c);
            }
            foreach (var t in timed.ToArray())
            {
                // A timed call fires once Time.time is within 0.0001 of its time, so rounding in
                // the summed deltaTime cannot hold it back a frame.
                if (Time.time < t.time - 0.0001f) continue;
                timed.Remove(t);
                if (t.owner)
                    try { t.act(); } catch (Exception e) { Report(e); }
            }
            foreach (var o in doomed.ToArray()) Kill(o);
            doomed.Clear();
            Input.EndFrame();
            if (pendingAsync != null && pendingAsync.allowSceneActivation)
            {
                var op = pendingAsync;
                pendingAsync = null;
                LoadNow(asyncScene);
                op.isDone = true;
            }
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadNow(s);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Calls the method on the object's scripts later, as an animation event does.</summary>
        internal static void CallLater(Component owner, string method, float delay) =>
            timed.Add((Time.time + delay, owner, () => { if (owner.gameObject.activeInHierarchy) SendMessage(owner.gameObject, method); }));

        static void SendMessage(GameObject go, string method)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, method);
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.gameObject.activeInHierarchy;

        /// <summary>
        /// Only DefaultExecutionOrder orders the scripts, and scripts with equal order keep their
        /// list order, where Unity gives no fixed order.
        /// </summary>
        static IEnumerable<MonoBehaviour> Ordered(MonoBehaviour[] list) =>
            list.OrderBy(mb => mb.GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0).ToArray();

        internal static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void Activated(GameObject go)
        {
            if (!go.registered || Loading) return;
            var all = new List<Component>();
            Collect(go, all);
            foreach (var mb in Ordered(all.OfType<MonoBehaviour>().ToArray()))
                if (!mb.awoken && mb.gameObject.activeInHierarchy) Awake(mb);
            foreach (var an in all.OfType<Animator>())
                if (an.gameObject.activeInHierarchy) an.Fire(string.Empty);
        }

        internal static void Deactivated(GameObject go)
        {
            var all = new List<Component>();
            Collect(go, all);
            Coroutines.RemoveAll(c => all.Contains(c.owner));
        }

        static void Collect(GameObject go, List<Component> into)
        {
            into.AddRange(go.components);
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, into);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) return m;
            }
            return null;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, null);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            Coroutines.Add(c);
            c.Resume();
            return c;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!obj || obj.doomed) return;
            if (t > 0) { timed.Add((Time.time + t, obj, () => Destroy(obj, 0))); return; }
            obj.doomed = true;
            if (obj is GameObject go) Doom(go);
            doomed.Add(obj);
        }

        static void Doom(GameObject go)
        {
            go.doomed = true;
            foreach (var c in go.components) c.doomed = true;
            foreach (var child in go.transform.children) Doom(child.gameObject);
        }

        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component comp)
            {
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                if (comp is MonoBehaviour mb) Behaviours.Remove(mb);
                return;
            }
            var go = (GameObject)obj;
            foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) Behaviours.Remove(mb);
            }
            Objects.Remove(go);
        }

        /// <summary>Instantiate: copies the hierarchy, its serialized fields, and points references inside it at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            bool loading = Loading;
            Loading = true;
            var root = CloneTree(original, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            Loading = loading;
            root.name = original.name + "(Clone)";
            if (root.activeInHierarchy) Activated(root);
            return root;
        }

        static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var n = new GameObject(g.name) { tag = g.tag };
            if (!g.activeSelf) n.SetActive(false);
            map[g] = n;
            map[g.transform] = n.transform;
            pairs.Add((g.transform, n.transform));
            if (parent != null) n.transform.SetParent(parent, false);
            foreach (var c in g.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in g.transform.children.ToArray()) CloneTree(child.gameObject, n.transform, map, pairs);
            return n;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) l.Add(Remap(item, map));
                    return l;
                case UnityEngine.Events.UnityEvent ev: return ev.Remapped(o => (Object)Remap(o, map));
                // Other values, such as plain class instances and dictionaries, are shared by
                // reference with the original, whereas Unity deep-copies serializable classes and
                // leaves fields it does not serialize at their initial value.
                default: return value;
            }
        }
    }
}
