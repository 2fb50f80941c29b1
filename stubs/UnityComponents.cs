// Stand-in for the Unity engine's built-in components (UnityEngine): camera, renderers, sprites,
// 2D colliders and overlap queries, animator triggers with their animation events, silent audio.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The active object tagged MainCamera.</summary>
        public static Camera main =>
            Engine.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy && !g.doomed)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>Screen units are world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Sprite : Object
    {
        public Vector2 size = Vector2.one;
        /// <summary>A blank placeholder sprite of the given size in world units.</summary>
        public static Sprite Blank(string name, float width = 1, float height = 1) =>
            new Sprite { name = name, size = new Vector2(width, height) };
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public Bounds bounds
        {
            get
            {
                var size = sprite ? sprite.size : Vector2.zero;
                var scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(size.x * scale.x, size.y * scale.y, 0));
            }
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool Contains(Vector2 p) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool Contains(Vector2 p)
        {
            var c = transform.position;
            var s = transform.lossyScale;
            float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
            return p.x >= c.x - hx && p.x <= c.x + hx && p.y >= c.y - hy && p.y <= c.y + hy;
        }
    }

    public static class Physics2D
    {
        /// <summary>Enabled colliders of active objects under the point, the newest first.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point) =>
            Engine.Objects.Where(g => g.activeInHierarchy && !g.doomed).Reverse()
                .SelectMany(g => g.components.OfType<Collider2D>())
                .Where(c => c.enabled && c.Contains(point)).ToArray();

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPointAll(point).FirstOrDefault();
    }

    public class Animator : Behaviour
    {
        /// <summary>Triggers set so far, oldest first.</summary>
        [NonSerialized] public List<string> triggers = new List<string>();
        /// <summary>Animation events: trigger name ("" for the object becoming active) to a method called after a delay.</summary>
        public Dictionary<string, (string method, float delay)> events = new Dictionary<string, (string, float)>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Fire(name);
        }

        internal void Fire(string trigger)
        {
            if (events.TryGetValue(trigger, out var ev)) Engine.CallLater(this, ev.method, ev.delay);
        }
    }

    public class AudioClip : Object { }

    /// <summary>Silent.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void PlayOneShot(AudioClip clip) { }
        public void Play() { }
        public void Stop() { }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }
}
