// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// the transform hierarchy, behaviours, colliders, coroutine yields and the inspector attributes.
// Unity itself is not rebuilt; Host.cs runs the messages, coroutines and frames behind these types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;

        /// <summary>Takes effect at the end of the frame, with the object's children.</summary>
        public static void Destroy(GameObject obj) {
            Host.destroys.Add(obj);
        }

        /// <summary>Keeps a root object through scene loads.</summary>
        public static void DontDestroyOnLoad(GameObject target) {
            target.keep = true;
        }

        /// <summary>Keeps the original's local offset under the parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) {
            return Host.Clone(original, parent, original.transform.local);
        }

        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays) {
            return Host.Clone(original, parent, worldPositionStays ? original.transform.position - parent.position : original.transform.local);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            return Host.Clone(original, null, position);
        }

        /// <summary>The components of that type on active objects of the scene, in an array of that type.</summary>
        public static Object[] FindObjectsOfType(Type type) {
            Component[] found = Host.objects.Where(o => o.live).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            Array result = Array.CreateInstance(type, found.Length);
            found.CopyTo(result, 0);
            return (Object[])result;
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();
        internal bool keep, destroyed, template;

        public GameObject(string name, params Type[] components) {
            this.name = name;
            transform = new Transform { gameObject = this };
            this.components.Add(transform);
            Host.objects.Add(this);
            foreach (Type type in components) {
                AddComponent(type);
            }
        }

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Active, and neither destroyed nor part of a prefab: only such objects get messages and are found.</summary>
        internal bool live {
            get { return activeInHierarchy && inScene; }
        }

        bool inScene {
            get { return !destroyed && (transform.parent == null ? !template : transform.parent.gameObject.inScene); }
        }

        public void SetActive(bool value) {
            activeSelf = value;
            Host.Reconcile(this);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds what RequireComponent asks for first; a Transform type replaces the plain Transform, as
        /// RectTransform does. A behaviour wakes at once when the object is active in the scene.
        /// </summary>
        public Component AddComponent(Type type) {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (GetComponent(required.type) == null) {
                    AddComponent(required.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Host.SerializedDefaults(component);
            if (component is Transform replacement) {
                Transform old = transform;
                replacement.local = old.local;
                replacement.parent = old.parent;
                replacement.children = old.children;
                if (old.parent != null) {
                    old.parent.children[old.parent.children.IndexOf(old)] = replacement;
                }
                foreach (Transform child in old.children) {
                    child.parent = replacement;
                }
                components[0] = transform = replacement;
            }
            else {
                components.Add(component);
            }
            if (component is MonoBehaviour behaviour) {
                Host.Refresh(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public string tag {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>Position only: a child keeps its offset from its parent. Rotation is not modelled.</summary>
    public class Transform : Component {
        public Vector3 localScale = Vector3.one;
        internal Vector3 local;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; internal set; }

        public Vector3 position {
            get { return parent == null ? local : parent.position + local; }
            set { local = parent == null ? value : value - parent.position; }
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent) {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
            Host.Reconcile(gameObject);
        }
    }

    public class MonoBehaviour : Component {
        internal bool awoken, live, started;

        public void StartCoroutine(IEnumerator routine) {
            Host.StartRoutine(this, routine);
        }

        public static void print(object message) {
            Console.WriteLine(message);
        }
    }

    public class Collider : Component {
        /// <summary>A disabled collider sets off no trigger messages.</summary>
        public bool enabled = true;
    }

    public class BoxCollider : Collider {
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        internal Type type;

        public RequireComponent(Type type) {
            this.type = type;
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    public class SpaceAttribute : Attribute {
    }

    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) {
        }
    }
}
