// Not a Unity API: the stand-in's own runner, which plays the engine's part for the host and the
// tests. It runs frames (Start, Update, coroutines, then what Destroy marked), delivers contacts as
// physics would, keeps prefabs out of the scene and loads the scene registered for a build index.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1 / 60f;
        /// <summary>
        /// What each build index loads, set by the host: the scene's objects are made in code.
        /// </summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static int SceneIndex { get; private set; }
        internal static int? sceneToLoad;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();

        class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
        }

        public static IReadOnlyList<GameObject> Roots => roots;

        internal static IEnumerable<GameObject> SceneObjects() => roots.ToList().SelectMany(r => r.Tree());

        internal static bool InScene(GameObject g) => SceneObjects().Contains(g);

        /// <summary>
        /// Takes an object out of the scene, as a prefab asset is: it is not updated or found, only copied.
        /// </summary>
        public static GameObject Prefab(GameObject g)
        {
            roots.Remove(g);
            return g;
        }

        /// <summary>
        /// Unloads every object of the scene and builds the one registered for this index.
        /// </summary>
        public static void LoadScene(int index)
        {
            roots.ToList().ForEach(Kill);
            sceneToLoad = null;
            coroutines.Clear();
            toDestroy.Clear();
            SceneIndex = index;
            if (Scenes.TryGetValue(index, out Action build))
            {
                build();
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                LoadScene(index);
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live.Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in live.Where(b => b && b.enabled && b.gameObject.activeInHierarchy))
            {
                Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList().Where(c => c.resumeAt <= Time.time))
            {
                Step(c);
            }
            toDestroy.ToList().ForEach(Kill);
            toDestroy.Clear();
        }

        /// <summary>
        /// A contact between two objects begins or ends: both get OnTriggerEnter/Exit when either
        /// collider is a trigger, else OnCollisionEnter as it begins.
        /// </summary>
        public static void Contact(GameObject a, GameObject b, bool begins)
        {
            Collider colliderA = a.GetComponent<Collider>(), colliderB = b.GetComponent<Collider>();
            if (!colliderA || !colliderB)
            {
                return;
            }
            bool trigger = colliderA.isTrigger || colliderB.isTrigger;
            if (begins || trigger)
            {
                Send(a, colliderB, trigger, begins);
                Send(b, colliderA, trigger, begins);
            }
        }

        static void Send(GameObject to, Collider other, bool trigger, bool begins)
        {
            string message = !trigger ? "OnCollisionEnter" : begins ? "OnTriggerEnter" : "OnTriggerExit";
            object argument = trigger ? other : new Collision { gameObject = other.gameObject };
            foreach (MonoBehaviour b in to.components.OfType<MonoBehaviour>().ToList())
            {
                Call(b, message, argument);
            }
        }

        // Calls a script's method by name, as the engine calls Start or OnTriggerEnter, when it has one.
        internal static void Call(Component component, string method, object argument = null)
        {
            MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(component, info.GetParameters().Length == 0 ? null : new[] { argument });
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Coroutine c = new Coroutine { owner = owner, body = body };
            coroutines.Add(c);
            Step(c);
        }

        // Runs a coroutine to its next yield; WaitForSeconds counts scaled time. It ends with its
        // behaviour's object.
        static void Step(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy || !c.body.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeAt = Time.time + (c.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        internal static void Destroy(Object obj)
        {
            if (obj)
            {
                toDestroy.Add(obj);
            }
        }

        // Destroying an object takes its children along; destroying a component removes it alone.
        static void Kill(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (GameObject part in g.Tree().ToList())
                {
                    part.destroyed = true;
                    part.components.ForEach(c => c.destroyed = true);
                }
                Detach(g);
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        internal static void Detach(GameObject g)
        {
            if (g.transform.parent is null)
            {
                roots.Remove(g);
            }
            else
            {
                g.transform.parent.children.Remove(g.transform);
            }
        }

        /// <summary>
        /// Instantiate: copies the tree with its components and their field values, points references
        /// into the tree at the copies, names the copy after the original plus "(Clone)" and runs Awake.
        /// As in Unity, a script's private fields are not copied but start from their initial values.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                Component fresh = (Component)Activator.CreateInstance(c.GetType());
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(c);
                        if (t.Namespace != typeof(Object).Namespace && !field.IsPublic)
                        {
                            field.SetValue(c, field.GetValue(fresh));
                        }
                        else if (value is Object[] array)
                        {
                            Array copied = (Array)array.Clone();
                            for (int i = 0; i < array.Length; i++)
                            {
                                copied.SetValue(CopyOf(array[i], copies), i);
                            }
                            field.SetValue(c, copied);
                        }
                        else if (value is Object reference)
                        {
                            field.SetValue(c, CopyOf(reference, copies));
                        }
                    }
                }
            }
            foreach (MonoBehaviour b in copy.GetComponentsInChildren<MonoBehaviour>())
            {
                Call(b, "Awake");
            }
            return copy;
        }

        static Object CopyOf(Object reference, Dictionary<Object, Object> copies)
            => !(reference is null) && copies.TryGetValue(reference, out Object copy) ? copy : reference;

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component component = (Component)c.Copy();
                if (component is MonoBehaviour b)
                {
                    b.started = false;
                }
                copy.components.Add(component);
                copies[c] = component;
            }
            foreach (Transform child in original.transform)
            {
                CopyTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }
    }
}
