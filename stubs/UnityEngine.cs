// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, components,
// Transform and coroutines. The player loop that drives them is StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool doomed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object keeps its whole root tree here. Unity only works on root objects and
            // just logs a warning for others.
            go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Engine.Clone(go);
            var comp = (Component)(Object)original;
            var copy = Engine.Clone(comp.gameObject);
            return (T)(Object)copy.GetComponent(comp.GetType());
        }

        /// <summary>Components of active objects, in the order they were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Unity promises no order for this result. Here it follows creation order.
            var found = new List<T>();
            foreach (var go in Engine.Objects.ToArray())
                if (!go.doomed && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t && !c.doomed) found.Add(t);
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.Objects.ToArray())
            {
                if (go.doomed || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is T t && !c.doomed) return t;
            }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public int order;
        public DefaultExecutionOrder(int order) { this.order = order; }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool registered, keep;
        bool active = true;
        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public override string name { get; set; }
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every object gets a RectTransform here. Unity gives a plain Transform unless the
            // object is a UI element.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            if (!Engine.BuildingPrefab)
            {
                registered = true;
                Engine.Objects.Add(this);
            }
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Activated(this);
            if (was && !activeInHierarchy) Engine.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && registered && !Engine.Loading && activeInHierarchy) Engine.Awake(mb);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && registered) Engine.Behaviours.Add(mb);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }

        public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so switching it calls no OnEnable or OnDisable as Unity's
        /// property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            // An unknown method name throws here. Unity logs an error and starts nothing.
            var m = Engine.FindMethod(GetType(), methodName, 1) ?? Engine.FindMethod(GetType(), methodName, 0);
            var args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }

        public void StopAllCoroutines() => Engine.Coroutines.ForEach(c => { if (c.owner == this) c.done = true; });
    }

    public class Transform : Component
    {
        [NonSerialized] Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => parentT;
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        /// <summary>
        /// Rotation is ignored here: parent rotation never turns child offsets or scale, unlike
        /// Unity.
        /// </summary>
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set => localPosition = parentT == null ? value : Vector3.Divide(value - parentT.position, parentT.lossyScale);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Vector3.Divide(scale, p.lossyScale);
            }
            if (!was && gameObject.activeInHierarchy) Engine.Activated(gameObject);
            if (was && !gameObject.activeInHierarchy) Engine.Deactivated(gameObject);
        }

        public void Rotate(Vector3 eulers) => localRotation = Quaternion.Euler(localRotation.eulerAngles + eulers);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool done;

        internal bool Ready()
        {
            switch (waitingOn)
            {
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                case WaitForSeconds _: return Time.time >= resumeTime - 0.0001f;
                default: return Engine.Frame >= resumeFrame;
            }
        }

        internal void Resume()
        {
            while (true)
            {
                if (!routine.MoveNext()) { done = true; return; }
                object y = routine.Current;
                if (y is IEnumerator nested) y = Engine.StartCoroutine(owner, nested);
                waitingOn = y;
                if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                else if (y is Coroutine child && child.done) continue;
                resumeFrame = Engine.Frame + 1;
                return;
            }
        }
    }
}
