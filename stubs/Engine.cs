// Stand-in for the Unity engine's core: objects, components, the scene, the frame loop and
// coroutines. It does what the game's scripts and the example call, and no more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps one scene list of game objects and plays it in fixed frames of 1/30 s. Each frame
    /// starts new scripts, calls FixedUpdate then Update by name through reflection, steps
    /// coroutines, ticks animators and removes objects whose destroy time has come. Prefab takes
    /// objects out of the list so that Instantiate can copy them back, pointing fields inside the
    /// copy at the copy.
    /// </summary>
    public class Object
    {
        public string name;

        // First component of type T on an active object of the scene
        public static T FindObjectOfType<T>() where T : Component
        {
            return Engine.scene.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(found => found != null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Engine.Copy(original, parent);
        }

        // Takes the object out of the scene at the end of the frame, or after t seconds
        public static void Destroy(GameObject obj, float t = 0f)
        {
            Engine.destroyQueue.Add((obj, Engine.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag. Unlike Unity, no OnEnable or OnDisable is called.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        // This object first, then its children depth first; inactive objects only when asked
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default;
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        // Calls the named method on every script of this object
        public void SendMessage(string methodName, object value)
        {
            // An object with no script that has the method gets no call and no error. Unity, by
            // default, logs an error when nothing receives the message.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(script, methodName, value);
            }
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            return Engine.scene.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    // Position without rotation or scale: a child's position is its parent's plus its local one
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            // The local position is kept, so the world position changes. Unity keeps the world
            // position when the parent is set this way.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // Iterating a Transform gives its children
        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Gives the same 1/30 s inside FixedUpdate too, where Unity gives the fixed timestep
            // instead.
            get { return Engine.frameTime; }
        }
    }

    public static class Input
    {
        // True in the frame after the key was released
        public static bool GetKeyUp(string name)
        {
            return Engine.keysUp.Contains(name);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    // The engine's part that the example drives: the scene, its frames, keys and coroutines
    public static class Engine
    {
        internal const float frameTime = 1f / 30f;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(GameObject obj, double due)> destroyQueue = new List<(GameObject, double)>();
        internal static HashSet<string> keysUp = new HashSet<string>();
        private static HashSet<string> keysReleased = new HashSet<string>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double time;
        private static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int resumeFrame;
            public double resumeAt;
        }

        // Objects of the scene, the inactive ones too
        public static IEnumerable<GameObject> Objects
        {
            get { return scene; }
        }

        public static void LoadScene(string sceneName)
        {
            scene.Clear();
            destroyQueue.Clear();
            routines.Clear();
            keysReleased.Clear();
            time = 0;
            frame = 0;
            SceneManagement.SceneManager.activeScene = sceneName;
        }

        // Takes an object and its children out of the scene, to be copied by Instantiate
        public static void Prefab(GameObject prefab)
        {
            scene.Remove(prefab);
            foreach (Transform child in prefab.transform)
            {
                Prefab(child.gameObject);
            }
        }

        public static void ReleaseKey(string key)
        {
            keysReleased.Add(key);
        }

        public static void Frame()
        {
            // Runs exactly one FixedUpdate per frame, where Unity may run none or several.
            frame++;
            time = frame * (double)frameTime;
            keysUp = keysReleased;
            keysReleased = new HashSet<string>();

            // Scripts not yet started get Start before each phase, so a copy made in FixedUpdate starts before Update
            foreach (string method in new[] { "FixedUpdate", "Update" })
            {
                StartScripts();
                foreach (MonoBehaviour script in ActiveScripts())
                {
                    if (script.started && script.gameObject.activeInHierarchy)
                    {
                        Call(script, method, null);
                    }
                }
            }

            // A routine ends with its object or its body
            foreach (Routine routine in routines.ToList())
            {
                bool due = frame >= routine.resumeFrame && time + 1e-6 >= routine.resumeAt;
                // A routine ends only when its object is destroyed or its body ends. Unity also
                // stops it when the object is deactivated.
                if (routine.owner.gameObject.destroyed || (due && !Step(routine)))
                {
                    routines.Remove(routine);
                }
            }

            foreach (GameObject go in scene.Where(go => go.activeInHierarchy).ToList())
            {
                go.GetComponent<Animator>()?.Tick();
            }

            foreach (var entry in destroyQueue.Where(entry => entry.due <= time + 1e-6).ToList())
            {
                destroyQueue.Remove(entry);
                Remove(entry.obj);
            }
            keysUp.Clear();
        }

        // Active scripts not yet started get Start
        public static void StartScripts()
        {
            foreach (MonoBehaviour script in ActiveScripts().Where(script => !script.started))
            {
                script.started = true;
                // Only Start is called. Unity calls Awake and OnEnable first, which scripts here
                // never get.
                Call(script, "Start", null);
            }
        }

        static List<MonoBehaviour> ActiveScripts()
        {
            return scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            scene.Remove(go);
            foreach (Transform child in go.transform)
            {
                Remove(child.gameObject);
            }
        }

        // Calls a script's method by name, as the engine does; an exception is logged and play goes on
        internal static void Call(MonoBehaviour script, string methodName, object value)
        {
            if (!methods.TryGetValue((script.GetType(), methodName), out MethodInfo method))
            {
                method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(script.GetType(), methodName)] = method;
            }
            try
            {
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        // Runs to the first yield at once
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        // Runs to the next yield; null resumes next frame, WaitForSeconds after that much game time
        static bool Step(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            routine.resumeFrame = frame + 1;
            routine.resumeAt = routine.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            return true;
        }

        // Copies a prefab with its children and components into the scene
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.parent = parent;

            // Fields that point inside the original point into the copy
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        if (value is Object && copies.TryGetValue(value, out object inside))
                        {
                            field.SetValue(component, inside);
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.rotation = original.transform.rotation;
            copies[original] = copy;
            copies[original.transform] = copy.transform;

            foreach (Component component in original.components.Where(component => !(component is Transform)))
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour script)
                {
                    script.started = false;
                }
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in original.transform)
            {
                CopyTree(child.gameObject, copies).transform.parent = copy.transform;
            }
            return copy;
        }
    }
}
