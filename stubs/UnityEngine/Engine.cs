// Plain stand-in for the Unity engine, which does not run here: the scene and the frame loop that the start calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> Scene = new List<GameObject>();
        /// <summary>Builds the scene of that name; set by the start.</summary>
        public static Action<string> SceneLoader;
        internal static readonly List<Object> dying = new List<Object>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static string pendingScene;
        internal static float clock;
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Puts the object into the running scene; an active one gets Awake.</summary>
        public static void Add(GameObject g)
        {
            Scene.Add(g);
            if (g.activeInHierarchy)
                Send(g, "Awake");
        }

        /// <summary>Destroys the scene's objects and builds the scene of that name.</summary>
        public static void Load(string name)
        {
            Scene.ForEach(g => g.destroyed = true);
            Scene.Clear();
            started.Clear();
            SceneLoader(name);
            StartNew();
        }

        /// <summary>Start on every new active behaviour, in the order that the objects joined the scene.</summary>
        static void StartNew()
        {
            foreach (var b in Active<MonoBehaviour>())
                if (started.Add(b))
                    Call(b, "Start");
        }

        /// <summary>Calls the method on each behaviour of the object that has it, private or not.</summary>
        public static void Send(GameObject g, string method, params object[] args)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                Call(b, method, args);
        }

        static void Call(MonoBehaviour b, string method, params object[] args) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

        static List<T> Active<T>() => Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            StartNew();
            foreach (var b in Active<MonoBehaviour>())
                if (started.Contains(b) && b.gameObject.activeInHierarchy)
                    Call(b, "Update");
            foreach (var i in invokes.Where(i => i.time <= clock).ToList())
            {
                invokes.Remove(i);
                if (!i.behaviour.Gone)
                    Call(i.behaviour, i.method);
            }
            foreach (var body in Active<Rigidbody2D>())
                body.transform.position += body.velocity * deltaTime;
            Contacts();
            dying.ForEach(o => o.destroyed = true);
            dying.Clear();
            Scene.RemoveAll(g => g.Gone);
            Input.released = false;
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        /// <summary>Colliders that begin to overlap get one trigger or collision message each.</summary>
        static void Contacts()
        {
            var colliders = Active<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter2D", b);
                        Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            touching = now;
        }
    }
}
