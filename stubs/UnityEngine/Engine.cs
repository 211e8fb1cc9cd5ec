// A stand-in for the Unity engine's player loop, not Unity itself: Engine is the host's handle on it and is
// not Unity's; Time, Input, Application and SceneManager carry only the members that are called.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Destroys all but the DontDestroyOnLoad objects and runs the scene's builder.
        public static void Load(string scene)
        {
            foreach (var o in objects.Where(o => !Root(o.transform).gameObject.keep).ToList())
                Remove(o);
            touching.Clear();
            Application.loadedLevelName = scene;
            SceneManager.scenes[scene]();
        }

        // Takes the object tree out of the scene, to be a prefab for Instantiate.
        public static GameObject Prefab(GameObject prefab)
        {
            Remove(prefab);
            return prefab;
        }

        // One frame of 1/60 s.
        public static void Step()
        {
            Input.Next();
            Time.time += Time.deltaTime;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in Behaviours())
                behaviour.Call("Update");
            Physics();
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.behaviour.gameObject.inScene)
                    due.behaviour.Call(due.method);
            }
            destroyed.ForEach(Remove);
            destroyed.Clear();
            if (Application.next != null)
            {
                var scene = Application.next;
                Application.next = null;
                Load(scene);
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static Transform Root(Transform t) => t.parent == null ? t : Root(t.parent);

        static void Remove(GameObject o)
        {
            o.inScene = false;
            objects.Remove(o);
            foreach (var child in o.transform.children)
                Remove(child.gameObject);
        }

        // Bodies fall and move by their velocity; a solid body coming down on a solid collider without a Rigidbody stops on it.
        // Then colliders that start, go on and stop overlapping are told, as triggers if either is one, else as collisions.
        static void Physics()
        {
            var colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();
            // Here a body is stopped only when it comes down onto a solid collider without a
            // Rigidbody. Sideways and body-on-body contacts never block, unlike Unity's physics,
            // which pushes solid colliders apart.
            foreach (var body in colliders.Select(c => c.GetComponent<Rigidbody>()).Where(b => b != null).Distinct().ToList())
            {
                if (body.useGravity)
                    body.velocity.y -= 9.81f * Time.deltaTime;
                var from = body.transform.position;
                body.transform.position += body.velocity * Time.deltaTime;
                var solid = body.gameObject.components.OfType<Collider>().FirstOrDefault(c => !c.isTrigger);
                foreach (var floor in colliders)
                {
                    float top = floor.transform.position.y + floor.size.y / 2;
                    if (solid != null && body.velocity.y <= 0 && !floor.isTrigger && floor.GetComponent<Rigidbody>() == null
                        && from.y - solid.size.y / 2 >= top - 0.01f && Touch(solid, floor))
                    {
                        body.transform.position = new Vector3(body.transform.position.x, top + solid.size.y / 2, from.z);
                        body.velocity = Vector3.zero;
                    }
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (Root(pair.Item1.transform) != Root(pair.Item2.transform) && Touch(pair.Item1, pair.Item2))
                    {
                        now.Add(pair);
                        Tell(pair, touching.Contains(pair) ? "Stay" : "Enter");
                    }
                }
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy))
                Tell(pair, "Exit");
            touching = now;
        }

        /// <summary>
        /// Boxes here stay axis-aligned and ignore rotation and scale, unlike Unity's BoxCollider,
        /// which turns and scales with its transform.
        /// </summary>
        static bool Touch(Collider a, Collider b)
        {
            var gap = N.Vector3.Abs(a.transform.position - b.transform.position) - (N.Vector3)(a.size + b.size) / 2;
            return Math.Max(gap.X, Math.Max(gap.Y, gap.Z)) <= 0.001f;
        }

        static void Tell((Collider a, Collider b) pair, string phase)
        {
            if (pair.a.isTrigger || pair.b.isTrigger)
            {
                pair.a.gameObject.SendMessage("OnTrigger" + phase, pair.b);
                pair.b.gameObject.SendMessage("OnTrigger" + phase, pair.a);
            }
            else
            {
                pair.a.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = pair.b });
                pair.b.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = pair.a });
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time;
        /// <summary>
        /// A fixed 1/60 s scaled by timeScale, whereas Unity measures the real length of each
        /// frame.
        /// </summary>
        public static float deltaTime => timeScale / 60;
    }

    public enum KeyCode
    {
        Space, LeftShift, H, P, LeftArrow, RightArrow, UpArrow, DownArrow, Mouse0, Mouse1,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button7
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        // Not Unity's: holds these keys from the next frame on, as newly pressed.
        public static void Press(params KeyCode[] keys)
        {
            held = new HashSet<KeyCode>(keys);
            last.Clear();
        }

        internal static void Next()
        {
            down = new HashSet<KeyCode>(held.Except(last));
            last = new HashSet<KeyCode>(held);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        // The arrow keys, as Unity's default input settings have them.
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.RightArrow, KeyCode.LeftArrow)
            : Axis(KeyCode.UpArrow, KeyCode.DownArrow);

        /// <summary>
        /// Gives -1, 0 or 1 at once, unlike Unity's GetAxis, which eases toward the pressed value.
        /// </summary>
        static float Axis(KeyCode positive, KeyCode negative) => (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);
    }

    public static class Application
    {
        public static string loadedLevelName;
        public static bool quit;
        internal static string next;

        public static void LoadLevel(string name) => next = name;
        /// <summary>
        /// Only sets a flag that the host's loop and Scenes.Play check, unlike Unity, which closes
        /// the player.
        /// </summary>
        public static void Quit() => quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The builders that the host registers, by scene name.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    }
}
