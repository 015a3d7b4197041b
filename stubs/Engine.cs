// Stand-in for the engine (UnityEngine): the host side. The scene build list and scene loading, the frame loop with
// its fixed 0.02 s step, the engine's messages found by name, Instantiate and Destroy, and the small static services
// the scripts call (SceneManager, Time, Application, Debug, Screen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>The scenes of the build, by index: each builder makes its scene's objects.</summary>
        public static readonly List<Action> BuildList = new();

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly List<GameObject> objects = new();
        private static readonly List<Object> destroyQueue = new();
        private static readonly List<(int index, bool additive)> loadQueue = new();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        private static readonly Dictionary<Type, int> orders = new();
        private static int? _building;
        private static int _activeScene;

        /// <summary>The objects of the loaded scenes, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Resets the engine's state, runs the RuntimeInitializeOnLoadMethod methods and loads scene 0.</summary>
        public static void Start()
        {
            DestroyNow(objects.ToList<Object>());
            destroyQueue.Clear();
            loadQueue.Clear();
            Time.time = 0;
            Physics.Reset();
            InputSystem.InputSystem.Reset();
            var methods = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(EngineHost).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
            foreach (MethodInfo method in methods)
                method.Invoke(null, null);
            SceneManager.LoadScene(0);
            ProcessLoads();
        }

        /// <summary>One frame: Starts, FixedUpdate, physics, Update, nav agents, animators, then destroys and loads.</summary>
        public static void Frame()
        {
            long frameStart = Stopwatch.GetTimestamp();
            // Time advances by exactly 0.02 s each frame, whatever the real elapsed time, unlike
            // Unity, where it follows the measured frame time. With the target frame rate of 50
            // set at startup, the two roughly agree.
            Time.time += Time.fixedDeltaTime;
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.onEnabled && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it zero or
            // more times per frame to keep up with its fixed step.
            SendAll("FixedUpdate");
            Physics.Step();
            SendAll("Update");
            foreach (NavMeshAgent agent in Live<NavMeshAgent>())
                agent.Step();
            foreach (Animator animator in Live<Animator>())
                animator.Step();
            DestroyNow(destroyQueue.ToList());
            destroyQueue.Clear();
            ProcessLoads();
            if (Application.targetFrameRate > 0)
            {
                long due = frameStart + Stopwatch.Frequency / Application.targetFrameRate;
                while (Stopwatch.GetTimestamp() < due)
                    Thread.Sleep(1);
            }
        }

        internal static List<T> Live<T>() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.dying).OfType<T>().ToList();

        private static List<MonoBehaviour> Behaviours() => Live<MonoBehaviour>().OrderBy(Order).ToList();

        private static int Order(Component component)
        {
            Type type = component.GetType();
            if (!orders.TryGetValue(type, out int order))
                orders[type] = order = type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
            return order;
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.onEnabled && behaviour.started)
                    Send(behaviour, message);
        }

        /// <summary>
        /// Calls the message on a script: the most-derived declaration of that name, private or public. An exception
        /// is printed and the game goes on, as in the engine.
        /// </summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            if (component is not MonoBehaviour)
                return;
            var key = (component.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethods(Members).FirstOrDefault(m => m.Name == message);
                messages[key] = method;
            }
            try
            {
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"Exception in {key.Item1.Name}.{message}: {e.InnerException}");
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(child => Tree(child.gameObject)));

        /// <summary>Sends Awake, OnEnable and OnDisable as the component's object and switch now call for.</summary>
        internal static void Refresh(Component component)
        {
            GameObject g = component.gameObject;
            bool running = _building == null && g.scene >= 0 && !component.dying && g.activeInHierarchy;
            if (running && !component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }
            if (component is Behaviour b && b.onEnabled != (running && b.isEnabled && b.awoken))
            {
                b.onEnabled = !b.onEnabled;
                Send(b, b.onEnabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshAll(IEnumerable<GameObject> gameObjects)
        {
            foreach (Component component in gameObjects.SelectMany(g => g.components).OrderBy(Order).ToList())
                Refresh(component);
        }

        internal static void Created(GameObject gameObject)
        {
            if (_building is int scene)
            {
                gameObject.scene = scene;
                objects.Add(gameObject);
            }
        }

        internal static void QueueDestroy(Object obj) => destroyQueue.Add(obj);

        internal static void QueueLoad(int index, bool additive) => loadQueue.Add((index, additive));

        private static void DestroyNow(List<Object> targets)
        {
            var gameObjects = targets.OfType<GameObject>().SelectMany(Tree).Where(g => !g.destroyed).Distinct().ToList();
            var components = gameObjects.SelectMany(g => g.components).Concat(targets.OfType<Component>())
                .Where(c => !c.destroyed).Distinct().ToList();
            // Latest made first, so the scripts made after an object (the player after the camera) still find it.
            foreach (Component component in Enumerable.Reverse(components))
            {
                component.dying = true;
                Refresh(component);
            }
            foreach (Component component in components.Where(c => c.awoken))
                Send(component, "OnDestroy");
            foreach (Component component in components)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            foreach (GameObject gameObject in gameObjects)
            {
                gameObject.destroyed = true;
                objects.Remove(gameObject);
                gameObject.transform.parent?.children.Remove(gameObject.transform);
            }
        }

        private static void ProcessLoads()
        {
            while (loadQueue.Count > 0)
            {
                var (index, additive) = loadQueue[0];
                loadQueue.RemoveAt(0);
                if (!additive)
                {
                    DestroyNow(objects.ToList<Object>());
                    _activeScene = index;
                }
                int first = objects.Count;
                _building = index;
                BuildList[index]();
                _building = null;
                RefreshAll(objects.Skip(first).ToList());
            }
        }

        /// <summary>
        /// Copies the hierarchy into the active scene: serialized values copied deep, references inside the
        /// hierarchy pointed at the copies, outside ones kept. The copies are awoken at once.
        /// </summary>
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = CloneTree(root, null, map);
            foreach (var (source, target) in map.ToList())
                if (source is Component component && source is not Transform)
                    CopyFields(component, target, map);
            copy.name = root.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            RefreshAll(Tree(copy).ToList());
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, activeSelf = source.activeSelf, scene = _activeScene };
            objects.Add(copy);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component component in source.components.Where(c => c is not Transform))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Copies every instance field, private and non-serialized ones included, unlike Unity's
        /// Instantiate, which copies only serialized fields and leaves the rest at their defaults.
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != typeof(object) && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(Members))
                    field.SetValue(target, Copy(field.GetValue(source), map));
            if (source is Behaviour behaviour)
                ((Behaviour)target).isEnabled = behaviour.isEnabled;
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out object mapped) ? mapped : obj;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        listCopy.Add(Copy(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Namespace?.StartsWith("System") == true || !type.IsValueType && !type.IsDefined(typeof(SerializableAttribute)))
                return value;
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map);
            return copy;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Always 0.02 and it cannot be set, unlike Unity, where fixedDeltaTime can be assigned.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Always equals the fixed step here, unlike Unity, where deltaTime is the measured length
        /// of the last frame.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
    }

    public static class Application
    {
        /// <summary>Above 0 the host paces frames to real time.</summary>
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Only prints the address, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine($"OpenURL: {url}");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080, unlike Unity, which reports the current window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame; Single first destroys every object of the loaded scenes.</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            EngineHost.QueueLoad(sceneBuildIndex, mode == LoadSceneMode.Additive);
    }
}
