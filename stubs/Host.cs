// Stand-in for the Unity engine's player loop: the life cycle, messages called by name, coroutines on
// simulated time, scene loads and cloning. Its public members are the host's part, which Unity's API
// does not have: the example and the tests use them to play the engine and the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Host {
        class Routine {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public object wait;
            public int frame;
            public double until;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroys = new List<GameObject>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static int sceneIndex, pendingScene, width, height;
        internal static RuntimePlatform platform;
        static List<Routine> routines = new List<Routine>();
        static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int frame;
        static double time;

        static Host() {
            Reset();
        }

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Forgets every object, scene builder and request, as at the engine's start.</summary>
        public static void Reset() {
            objects.Clear();
            destroys.Clear();
            keysUp.Clear();
            routines.Clear();
            builders.Clear();
            frame = 0;
            time = 0;
            sceneIndex = pendingScene = -1;
            width = 1920;
            height = 1080;
            platform = RuntimePlatform.Android;
            QuitRequested = false;
        }

        /// <summary>What the scene file of a build index holds: the builder creates its objects.</summary>
        public static void AddScene(int buildIndex, Action build) {
            builders[buildIndex] = build;
        }

        /// <summary>A template outside the scene: it gets no messages and is not found; Instantiate clones it.</summary>
        public static GameObject Prefab(string name) {
            return new GameObject(name) { template = true };
        }

        /// <summary>The key is released in the next frame run.</summary>
        public static void KeyUp(KeyCode key) {
            keysUp.Add(key);
        }

        public static void SetScreen(int screenWidth, int screenHeight) {
            width = screenWidth;
            height = screenHeight;
        }

        public static void SetPlatform(RuntimePlatform runtimePlatform) {
            platform = runtimePlatform;
        }

        /// <summary>
        /// Calls the message on every active behaviour of the object, as a clicked button or the physics
        /// engine does; trigger messages need an enabled collider on the object.
        /// </summary>
        public static void Send(GameObject target, string message, params object[] args) {
            if (message.StartsWith("OnTrigger") && target.GetComponent<Collider>() is Collider collider && !collider.enabled) {
                return;
            }
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList()) {
                if (behaviour.live) {
                    Call(behaviour, message, args);
                }
            }
        }

        /// <summary>
        /// One frame of 1/60 s: the scene load asked for, Start, Update, coroutines due, end-of-frame
        /// coroutines, then the destroys asked for.
        /// </summary>
        public static void Step(int frames = 1) {
            for (int i = 0; i < frames; i++) {
                frame++;
                time = frame / 60.0;
                if (pendingScene >= 0) {
                    LoadScene(pendingScene);
                }
                foreach (MonoBehaviour behaviour in Live().Where(b => !b.started)) {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                foreach (MonoBehaviour behaviour in Live().Where(b => b.started)) {
                    Call(behaviour, "Update");
                }
                Resume(r => !(r.wait is WaitForEndOfFrame) && r.frame < frame && time >= r.until);
                Resume(r => r.wait is WaitForEndOfFrame);
                while (destroys.Count > 0) {
                    GameObject doomed = destroys[0];
                    destroys.RemoveAt(0);
                    DestroyNow(doomed);
                }
                keysUp.Clear();
            }
        }

        static void LoadScene(int buildIndex) {
            pendingScene = -1;
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && !o.keep && !o.template).ToList()) {
                DestroyNow(root);
            }
            sceneIndex = buildIndex;
            builders[buildIndex]();
            foreach (MonoBehaviour behaviour in Live()) {
                Call(behaviour, "OnLevelWasLoaded", buildIndex);
            }
        }

        /// <summary>The live behaviours of the objects there now, each checked again as it is reached.</summary>
        static IEnumerable<MonoBehaviour> Live() {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).Where(b => b.live);
        }

        static IEnumerable<GameObject> Tree(GameObject root) {
            return new[] { root }.Concat(root.transform.children.ToList().SelectMany(child => Tree(child.gameObject)));
        }

        /// <summary>Sends Awake, OnEnable and OnDisable to the behaviours under the object whose activity changed.</summary>
        internal static void Reconcile(GameObject root) {
            foreach (GameObject o in Tree(root).ToList()) {
                foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>().ToList()) {
                    Refresh(behaviour);
                }
            }
        }

        internal static void Refresh(MonoBehaviour behaviour) {
            bool live = behaviour.gameObject.live;
            if (live == behaviour.live) {
                return;
            }
            behaviour.live = live;
            if (live) {
                if (!behaviour.awoken) {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
                Call(behaviour, "OnEnable");
            }
            else {
                routines.RemoveAll(r => r.owner == behaviour);
                Call(behaviour, "OnDisable");
            }
        }

        static void DestroyNow(GameObject root) {
            if (root.destroyed) {
                return;
            }
            foreach (GameObject o in Tree(root)) {
                o.destroyed = true;
                objects.Remove(o);
            }
            Reconcile(root);
            root.transform.parent?.children.Remove(root.transform);
        }

        /// <summary>A method of that name and parameter count, private ones included, as the engine calls them.</summary>
        static void Call(MonoBehaviour behaviour, string message, params object[] args) {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && method.GetParameters().Length == args.Length) {
                method.Invoke(behaviour, args);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps) {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Run(routine);
        }

        static void Resume(Func<Routine, bool> due) {
            foreach (Routine routine in routines.Where(due).ToList()) {
                if (routines.Contains(routine)) {
                    Run(routine);
                }
            }
        }

        static void Run(Routine routine) {
            if (!routine.steps.MoveNext()) {
                routines.Remove(routine);
                return;
            }
            routine.wait = routine.steps.Current;
            routine.frame = frame;
            routine.until = routine.wait is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        /// <summary>
        /// Public fields of serialisable types start as the engine's serialiser leaves them: an empty
        /// string, an empty array, an event with no listeners.
        /// </summary>
        internal static void SerializedDefaults(Component component) {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                if (field.GetValue(component) != null) {
                    continue;
                }
                if (field.FieldType == typeof(string)) {
                    field.SetValue(component, string.Empty);
                }
                else if (field.FieldType.IsArray) {
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
                else if (field.FieldType == typeof(Events.UnityEvent)) {
                    field.SetValue(component, new Events.UnityEvent());
                }
            }
        }

        /// <summary>
        /// Copies the hierarchy with its components: public fields are copied, references into the copied
        /// hierarchy point to their copies, private fields start from their initialisers.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 local) {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, null, copies);
            foreach (KeyValuePair<object, object> pair in copies.Where(p => p.Key is Component).ToList()) {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    object value = field.GetValue(pair.Key);
                    if (value is Object[] array) {
                        Array mapped = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++) {
                            mapped.SetValue(Map(copies, array[i]), i);
                        }
                        value = mapped;
                    }
                    field.SetValue(pair.Value, Map(copies, value));
                }
            }
            foreach (GameObject o in copies.Values.OfType<GameObject>()) {
                o.template = false;
            }
            copy.transform.SetParent(parent);
            copy.transform.local = local;
            Reconcile(copy);
            return copy;
        }

        static object Map(Dictionary<object, object> copies, object value) {
            return value != null && copies.TryGetValue(value, out object copy) ? copy : value;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> copies) {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, template = true };
            copy.SetActive(original.activeSelf);
            foreach (Component component in original.components) {
                copies[component] = component == original.transform && component.GetType() == typeof(Transform) ? copy.transform : copy.AddComponent(component.GetType());
            }
            copies[original] = copy;
            copy.transform.SetParent(parent);
            copy.transform.local = original.transform.local;
            foreach (Transform child in original.transform.children) {
                CopyTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }
    }
}
