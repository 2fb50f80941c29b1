// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events) and TextMeshPro (TMPro): plain
// state, with buttons that call their listeners when clicked.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    /// <summary>Persistent listeners: a target object and the name of the method to call on it.</summary>
    public class UnityEvent
    {
        readonly List<(Object target, string method, object[] args)> calls = new List<(Object, string, object[])>();

        /// <summary>Calls target.method(args) on Invoke, as a listener set in the inspector does.</summary>
        public void AddListener(Object target, string method, params object[] args) => calls.Add((target, method, args));

        public void Invoke()
        {
            foreach (var (target, method, args) in calls.ToArray())
                if (target) target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        internal UnityEvent Remapped(Func<Object, Object> remap)
        {
            var copy = new UnityEvent();
            copy.calls.AddRange(calls.Select(c => (remap(c.target), c.method, c.args)));
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();

        /// <summary>A click: nothing happens on an inactive, disabled or non-interactable button.</summary>
        public bool Click()
        {
            if (destroyed || !enabled || !interactable || !gameObject.activeInHierarchy) return false;
            try { onClick.Invoke(); }
            catch (System.Reflection.TargetInvocationException e) { Engine.Report(e.InnerException); }
            return true;
        }
    }

    public class Dropdown : Selectable
    {
        public int value;
        public List<string> options = new List<string>();
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Behaviour
    {
        public string text = string.Empty;
        public float fontSize = 36f;
    }
}
