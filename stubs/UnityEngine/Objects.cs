// Plain stand-in for the Unity engine, which does not run here: only what src/ and example/ call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal virtual bool Gone => destroyed;

        static Object Live(Object o) => o is null || o.Gone ? null : o;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Live(a), Live(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o) => Engine.dying.Add(o);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var clone = new GameObject(source.name) { tag = source.tag, active = source.active };
            clone.components = source.components.Select(c =>
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                return copy;
            }).ToList();
            clone.transform = (Transform)clone.components[0];
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Add(clone);
            if (original is GameObject)
                return (T)(Object)clone;
            return (T)(Object)clone.components[source.components.IndexOf((Component)(Object)original)];
        }
    }

    /// <summary>Stays out of the scene, as a prefab does, until Engine.Add or Instantiate puts it in.</summary>
    public class GameObject : Object
    {
        public string name, tag;
        public Transform transform;
        internal bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(transform = new Transform { gameObject = this });
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t)
                components[0] = transform = t;
            else
                components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Gone => destroyed || gameObject.Gone;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Calls the method, private or not, after that much frame time unless the object is gone.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.clock + time));
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = Vector3.one;
        public Quaternion rotation;
        public Transform parent;
        public void Rotate(float x, float y, float z) => rotation.eulerAngles += new Vector3(x, y, z);
    }

    public class RectTransform : Transform { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>A circle: two colliders touch when their centres are closer than their radii together.</summary>
    public class Collider2D : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    /// <summary>Keeps the last trigger; a trigger with a registered event sends that method to the object.</summary>
    public class Animator : Component
    {
        public string trigger;
        public Dictionary<string, string> events = new Dictionary<string, string>();

        public void SetTrigger(string name)
        {
            trigger = name;
            if (events.TryGetValue(name, out var method))
                Engine.Send(gameObject, method);
        }
    }

    /// <summary>Blank placeholder art.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    /// <summary>A screen point is the world point here.</summary>
    public class Camera : Component
    {
        public static Camera main;
        public Camera() => main = this;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text;
        public Color color = new Color(1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, through the start's scene loader.</summary>
        public static void LoadScene(string name) => Engine.pendingScene = name;
    }
}
