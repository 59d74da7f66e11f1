// Stand-in for the Unity engine: the frame loop that the host's part drives, and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's part registers scene builders, presses keys and steps frames; everything else
    /// here is what the engine does for the scripts within one frame.
    /// </summary>
    public static class Engine
    {
        public const float step = 0.02f;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<Object> destroyed = new HashSet<Object>();
        internal static string sceneToLoad;
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, float resume)> _routines = new List<(MonoBehaviour, IEnumerator, float)>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> _touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        internal static int frame { get; private set; }
        public static string sceneName { get; private set; }

        public static void Press(KeyCode key)
        {
            Input.keys.Add(key);
        }

        public static void Step()
        {
            frame++;
            Physics();
            var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours)
            {
                behaviour.Send("Update");
            }
            foreach (var coroutine in _routines.Where(r => r.resume <= Time.time).ToList())
            {
                _routines.Remove(coroutine);
                Resume(coroutine.owner, coroutine.routine);
            }
            Input.keys.Clear();
            EndFrame();
        }

        // Runs to the next yield; WaitForSeconds counts game time, anything else waits one frame.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                _routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
            }
        }

        // Triggers go to both objects of each overlapping pair that has at least one rigidbody.
        private static void Physics()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.Move(step);
            }
            var colliders = Object.FindObjectsOfType<BoxCollider2D>();
            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>(
                from a in colliders
                from b in colliders
                where a.gameObject != b.gameObject && (a.GetComponent<Rigidbody2D>() ?? b.GetComponent<Rigidbody2D>()) != null && a.Overlaps(b)
                select (a, b));
            foreach (var pair in touching)
            {
                Send(pair, _touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in _touching.Where(p => !touching.Contains(p) && objects.Contains(p.Item1.gameObject)))
            {
                Send(pair, "OnTriggerExit2D");
            }
            _touching = touching;
        }

        private static void Send((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            foreach (var behaviour in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Send(message, pair.b);
            }
        }

        // Destroyed objects and components go, with their coroutines; then a loaded scene replaces
        // the running one.
        private static void EndFrame()
        {
            foreach (var obj in destroyed)
            {
                var gameObject = (obj as GameObject) ?? (obj as Component)?.gameObject;
                objects.Remove(obj as GameObject);
                gameObject?.components.Remove(obj as Component);
                _routines.RemoveAll(r => r.owner == obj || r.owner.gameObject == obj);
            }
            destroyed.Clear();
            if (sceneToLoad != null)
            {
                objects.Clear();
                _routines.Clear();
                sceneName = sceneToLoad;
                sceneToLoad = null;
                scenes[sceneName]();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is replaced at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }
    }
}
