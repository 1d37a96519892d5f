// Stand-in for the Unity engine: the host side that runs the game. Frames, messages found by name,
// coroutines, deferred destroy, plain 2D and 3D trigger physics, the mouse and scene loading (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        static readonly HashSet<(Component, Component)> pairs = new HashSet<(Component, Component)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static Collider2D hovered;
        static long frame;
        static double now;

        /// <summary>
        /// Loads a scene at once, as the engine does before the first frame.
        /// </summary>
        public static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            EndFrame();
        }

        /// <summary>
        /// Runs frames of Time.fixedDeltaTime for that span of game time.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--)
            {
                Step();
            }
        }

        /// <summary>
        /// One frame: Start, FixedUpdate, physics, mouse, Update, coroutines, then destroys and scene loads.
        /// </summary>
        public static void Step()
        {
            frame++;
            now += Time.fixedDeltaTime;
            Time.time = (float)now;
            Time.deltaTime = Time.fixedDeltaTime;
            Each("Start", true);
            Each("FixedUpdate", false);
            Physics();
            Mouse();
            Each("Update", false);
            foreach (var c in coroutines.ToArray())
            {
                if (!c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (coroutines.Contains(c) && frame >= c.frame && now >= c.until)
                {
                    Advance(c);
                }
            }
            EndFrame();
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

        /// <summary>
        /// Sends the message to every enabled script on an active object that has (start: has not) started.
        /// </summary>
        static void Each(string message, bool start)
        {
            foreach (var b in objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
            {
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.started != start)
                {
                    b.started = true;
                    Send(b, message);
                }
            }
        }

        /// <summary>
        /// Calls the script's own method of that name, if it has one; an exception is printed and the
        /// frame goes on.
        /// </summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                messages[key] = method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        static void SendAll(GameObject target, string message, params object[] args)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(b, message, args);
            }
        }

        /// <summary>
        /// Awake (once) and OnEnable for the object and its children that are active in the hierarchy.
        /// </summary>
        internal static void Wake(GameObject root)
        {
            foreach (var g in root.Tree().Where(g => g.activeInHierarchy))
            {
                foreach (var c in g.components.ToArray())
                {
                    Wake(c);
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b))
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled)
            {
                Send(b, "OnEnable");
            }
        }

        /// <summary>
        /// Copies the object with its children and components; fields that referred into the original
        /// point at the copy's own parts. The copy is not yet woken.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clone = Copy(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>())
            {
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(c) is Object o && map.TryGetValue(o, out var mine))
                        {
                            field.SetValue(c, mine);
                        }
                    }
                }
            }
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            foreach (var c in original.components.Skip(1))
            {
                var mine = (Component)c.Copy();
                mine.gameObject = copy;
                mine.awoken = mine.started = false;
                mine.Cloned();
                copy.components.Add(mine);
                map[c] = mine;
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>
        /// Runs the coroutine to its next yield: null resumes next frame, WaitForSeconds once that much
        /// game time has passed.
        /// </summary>
        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.frame = frame + 1;
            c.until = c.routine.Current is WaitForSeconds wait ? now + wait.seconds : 0;
        }

        /// <summary>
        /// Moves bodies, then finds the collider pairs of which one is a trigger and either holds the
        /// other's position, and sends Enter, Stay and Exit to both objects.
        /// </summary>
        static void Physics()
        {
            var live = Live().SelectMany(g => g.components).ToList();
            foreach (var body in live.OfType<Rigidbody2D>().Where(b => b.target.HasValue))
            {
                body.transform.position = body.target.Value;
                body.target = null;
            }
            var shapes = live.Where(c => c is IShape && !(c is Behaviour { enabled: false })).ToList();
            var touching = new List<(Component, Component)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    IShape a = (IShape)shapes[i], b = (IShape)shapes[j];
                    if (shapes[i].gameObject != shapes[j].gameObject && shapes[i] is Collider2D == shapes[j] is Collider2D
                        && (a.Trigger || b.Trigger) && (a.Holds(shapes[j].transform.position) || b.Holds(shapes[i].transform.position)))
                    {
                        touching.Add((shapes[i], shapes[j]));
                    }
                }
            }
            foreach (var pair in pairs.Except(touching).ToList())
            {
                Touch(pair, "Exit");
            }
            foreach (var pair in touching)
            {
                Touch(pair, pairs.Contains(pair) ? "Stay" : "Enter");
            }
        }

        static void Touch((Component a, Component b) pair, string phase)
        {
            if (phase == "Exit")
            {
                pairs.Remove(pair);
            }
            else
            {
                pairs.Add(pair);
            }
            var message = "OnTrigger" + phase + (pair.a is Collider2D ? "2D" : "");
            SendAll(pair.a.gameObject, message, pair.b);
            SendAll(pair.b.gameObject, message, pair.a);
        }

        /// <summary>
        /// The collider under the mouse gets OnMouseOver, and OnMouseDown when the button goes down;
        /// the one it left gets OnMouseExit.
        /// </summary>
        static void Mouse()
        {
            var over = Live().SelectMany(g => g.components.OfType<Collider2D>())
                .FirstOrDefault(c => c.enabled && ((IShape)c).Holds(Input.mousePosition));
            if (hovered != null && hovered != over)
            {
                SendAll(hovered.gameObject, "OnMouseExit");
            }
            hovered = over;
            if (over != null)
            {
                SendAll(over.gameObject, "OnMouseOver");
                if (Input.mouseDown)
                {
                    SendAll(over.gameObject, "OnMouseDown");
                }
            }
        }

        /// <summary>
        /// Destroys what was doomed this frame (its trigger pairs get Exit first), then loads a
        /// requested scene: every object goes, the builder runs, and its objects get Awake and
        /// OnEnable before any Start.
        /// </summary>
        static void EndFrame()
        {
            var dead = doomed.Where(g => !g.destroyed).SelectMany(g => g.Tree()).ToHashSet();
            doomed.Clear();
            foreach (var pair in pairs.Where(p => dead.Contains(p.Item1.gameObject) || dead.Contains(p.Item2.gameObject)).ToList())
            {
                Touch(pair, "Exit");
            }
            foreach (var g in dead)
            {
                g.transform.parent?.children.Remove(g.transform);
            }
            Kill(dead);
            Input.EndFrame();
            var scene = SceneManager.pending;
            if (scene == null)
            {
                return;
            }
            SceneManager.pending = null;
            Kill(objects.ToList());
            pairs.Clear();
            SceneManager.active = scene;
            loading = true;
            SceneManager.builders[scene]();
            loading = false;
            foreach (var g in objects.Where(g => g.activeInHierarchy).ToList())
            {
                g.components.ForEach(Wake);
            }
        }

        static void Kill(IEnumerable<GameObject> dead)
        {
            foreach (var g in dead)
            {
                g.components.ForEach(c => c.destroyed = true);
                g.destroyed = true;
                objects.Remove(g);
            }
            coroutines.RemoveAll(c => c.owner.destroyed);
        }
    }
}
