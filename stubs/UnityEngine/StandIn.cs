// Stand-in for the game engine (Unity): the frame loop, life-cycle messages, coroutines, scenes,
// and the host API (StandIn) that the start program and the tests use in place of the engine's
// player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own host API (not the engine's): run frames, set the input, load the first
    /// scene, build a scene's objects.
    /// </summary>
    public static class StandIn
    {
        /// <summary>Unscaled length of one frame in seconds.</summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>While set, new objects are assets (prefabs): in no scene and never updated.</summary>
        public static bool BuildingAssets { get; set; }

        /// <summary>Set when the game calls Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Errors and exceptions that the game logged, as the engine's console shows them.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Addresses that the game opened (Application.OpenURL, the web view).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Destroys every object and starts the clock, scenes, input and settings afresh.</summary>
        public static void Reset(int seed = 0)
        {
            foreach (var go in Engine.objects.ToList())
            {
                Engine.DestroyNow(go);
            }
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.destroys.Clear();
            Engine.sceneOps.Clear();
            Engine.loadedScenes.Clear();
            Engine.activeScene = null;
            Engine.frame = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Input.Reset();
            Random.generator = new System.Random(seed);
            PlayerPrefs.Reload();
            QuitRequested = false;
            Errors.Clear();
            OpenedUrls.Clear();
            UnityEngine.Purchasing.StandInStore.nextPaid = false;
        }

        /// <summary>Loads the first scene at once, as the player does at launch.</summary>
        public static void LoadFirstScene(string name)
        {
            SceneManager.LoadScene(name);
            Engine.ApplySceneOps();
        }

        /// <summary>Runs one frame: Start, Update, coroutines, invokes, then the end of the frame.</summary>
        public static void Frame()
        {
            // No FixedUpdate, LateUpdate or OnGUI is sent, while Unity's frame sends them around
            // Update.
            Engine.frame++;
            Time.time += FrameTime * Time.timeScale;
            Input.NextFrame();
            foreach (var mb in Engine.Behaviours().Where(b => b.awoken && !b.started && b.isActiveAndEnabled))
            {
                if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Engine.Call(mb, "Start");
                }
            }
            foreach (var mb in Engine.Behaviours().Where(b => b.started))
            {
                if (!mb.destroyed && mb.isActiveAndEnabled)
                {
                    Engine.Call(mb, "Update");
                }
            }
            Engine.ResumeCoroutines(false);
            foreach (var invoke in Engine.invokes.Where(i => i.time <= Time.time).ToList())
            {
                Engine.invokes.Remove(invoke);
                if (!invoke.owner.destroyed)
                {
                    Engine.Call(invoke.owner, invoke.method);
                }
            }
            Engine.ResumeCoroutines(true);
            // Pending destroys run only after the end-of-frame coroutines, so a coroutine waiting
            // for WaitForEndOfFrame still sees the object, while Unity destroys before rendering
            // and so before WaitForEndOfFrame resumes.
            foreach (var pending in Engine.destroys.Where(d => d.Value <= Time.time).ToList())
            {
                Engine.destroys.Remove(pending);
                Engine.DestroyNow(pending.Key);
            }
            Engine.ApplySceneOps();
        }

        /// <summary>Runs frames for the given game seconds (unscaled).</summary>
        public static void Run(float seconds)
        {
            for (var t = 0f; t < seconds && !QuitRequested; t += FrameTime)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxSeconds.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 120)
        {
            for (var t = 0f; t < maxSeconds; t += FrameTime)
            {
                if (condition())
                {
                    return true;
                }
                if (QuitRequested)
                {
                    return false;
                }
                Frame();
            }
            return condition();
        }

        /// <summary>Sets the mouse (the finger) for the next frame: its position and whether it is pressed.</summary>
        public static void SetMouse(Vector2 position, bool pressed)
        {
            Input.pending = position;
            Input.pendingPressed = pressed;
        }

        /// <summary>Builds an object holding the script, with fresh objects for its unset references, then wakes it.</summary>
        public static T Build<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            var component = go.AddComponent<T>();
            Fill(component);
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// Gives each unset reference field of a script (public or [SerializeField]) a fresh object:
        /// a child object holding the component, or a blank asset; array elements too. A script of
        /// the game that a scene holds on a root object is used instead of a fresh one.
        /// </summary>
        public static void Fill(Component component)
        {
            Fill(component, 0);
        }

        static void Fill(Component component, int depth)
        {
            foreach (var field in Engine.SerializedFields(component.GetType()))
            {
                var type = field.FieldType;
                if (type.IsArray)
                {
                    var array = (Array)field.GetValue(component) ?? Array.CreateInstance(type.GetElementType(), 0);
                    for (var i = 0; i < array.Length; i++)
                    {
                        if (array.GetValue(i) as Object == null)
                        {
                            array.SetValue(Fresh(type.GetElementType(), field.Name + i, component, depth), i);
                        }
                    }
                    field.SetValue(component, array);
                }
                else if (typeof(Object).IsAssignableFrom(type) && field.GetValue(component) as Object == null)
                {
                    field.SetValue(component, Fresh(type, field.Name, component, depth));
                }
            }
        }

        static Object Fresh(Type type, string name, Component holder, int depth)
        {
            if (type == typeof(GameObject))
            {
                var go = new GameObject(name);
                go.transform.SetParent(holder.transform, false);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var isGameScript = type.Assembly != typeof(Object).Assembly;
                if (isGameScript && holder.gameObject.scene != null)
                {
                    var existing = Engine.SceneObjects().Where(o => o.transform.parent == null).Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null);
                    if (existing != null)
                    {
                        return existing;
                    }
                }
                if (type.IsAbstract)
                {
                    return null;
                }
                var child = (GameObject)Fresh(typeof(GameObject), name, holder, depth);
                var component = child.AddComponent(type);
                if (isGameScript && depth < 2)
                {
                    Fill(component, depth + 1);
                }
                return component;
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
    }

    internal static class Engine
    {
        internal const string PersistentScene = "DontDestroyOnLoad";

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<KeyValuePair<string, LoadSceneMode?>> sceneOps = new List<KeyValuePair<string, LoadSceneMode?>>();
        internal static readonly List<string> loadedScenes = new List<string>();
        internal static string activeScene;
        internal static string buildingScene;
        internal static int frame;
        static int suspended;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static string SceneForNewObject()
        {
            return StandIn.BuildingAssets ? null : buildingScene ?? activeScene ?? string.Empty;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => o.scene != null && !o.destroyed).ToList();
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                foreach (var descendant in Tree(child.gameObject))
                {
                    yield return descendant;
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = method;
            }
            return method;
        }

        // Sends a message found by name; an exception is logged and the game goes on, as in the engine.
        internal static void Call(Component target, string message)
        {
            var method = FindMethod(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                // The return value is dropped, so a Start written as an IEnumerator never runs its
                // body, while Unity starts such a Start as a coroutine.
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Wake(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour == null || suspended > 0 || component.gameObject.scene == null || !component.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enabledCalled && !behaviour.destroyed && component.gameObject.activeInHierarchy)
            {
                behaviour.enabledCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        static void Disable(Behaviour behaviour)
        {
            if (behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var o in Tree(go).ToList())
            {
                foreach (var component in o.components.ToList())
                {
                    if (active)
                    {
                        Wake(component);
                    }
                    else if (component is Behaviour)
                    {
                        Disable((Behaviour)component);
                        // Coroutines stop when their object is deactivated, as in the engine.
                        coroutines.RemoveAll(c => c.owner == component);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour.enabled)
            {
                Wake(behaviour);
            }
            else
            {
                Disable(behaviour);
            }
        }

        internal static void MoveToScene(GameObject go, string scene)
        {
            foreach (var o in Tree(go))
            {
                o.scene = scene;
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component ? ((Component)target).gameObject : (GameObject)target;
            while (go.transform.parent != null)
            {
                go = go.transform.parent.gameObject;
            }
            MoveToScene(go, PersistentScene);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj != null)
            {
                destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                foreach (var o in Tree(go).Reverse().ToList())
                {
                    foreach (var c in o.components.ToList())
                    {
                        DestroyComponent(c);
                    }
                    o.destroyed = true;
                    objects.Remove(o);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
            }
            else if (component != null && !(component is Transform))
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                // A Transform comes here and is only marked destroyed, while its object stays as
                // it was; Unity refuses to destroy a Transform and logs an error that says to
                // destroy the GameObject.
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour != null)
            {
                Disable(behaviour);
                if (behaviour.awoken)
                {
                    Call(behaviour, "OnDestroy");
                }
                coroutines.RemoveAll(c => c.owner == component);
                invokes.RemoveAll(i => i.owner == component);
            }
            component.destroyed = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        // Runs a coroutine up to its next wait. A nested IEnumerator runs in place; a finished
        // coroutine or a request (which is done when yielded) is not waited for.
        static void Step(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                var top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        Finish(coroutine);
                    }
                    continue;
                }
                var wait = top.Current;
                if (wait is IEnumerator)
                {
                    coroutine.stack.Push((IEnumerator)wait);
                    continue;
                }
                if ((wait is Coroutine && ((Coroutine)wait).done) || wait is WWW)
                {
                    continue;
                }
                coroutine.waitFor = wait;
                coroutine.resumeTime = frame;
                var seconds = wait as WaitForSeconds;
                if (seconds != null)
                {
                    coroutine.resumeTime = Time.time + seconds.seconds;
                }
                return;
            }
        }

        static void Finish(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        internal static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToList())
            {
                var wait = coroutine.waitFor;
                if (coroutine.done || (wait is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                bool ready;
                if (wait is Coroutine)
                {
                    ready = ((Coroutine)wait).done;
                }
                else if (wait is WaitForSeconds)
                {
                    ready = coroutine.resumeTime <= Time.time;
                }
                else
                {
                    // The end of frame comes in the frame it was asked in; a null waits for the next.
                    ready = endOfFrame ? coroutine.resumeTime <= frame : coroutine.resumeTime < frame;
                }
                if (ready)
                {
                    coroutine.waitFor = null;
                    Step(coroutine);
                }
            }
        }

        internal static void ApplySceneOps()
        {
            while (sceneOps.Count > 0)
            {
                var op = sceneOps[0];
                sceneOps.RemoveAt(0);
                if (op.Value == null)
                {
                    if (loadedScenes.Remove(op.Key))
                    {
                        foreach (var go in SceneObjects().Where(o => o.scene == op.Key && o.transform.parent == null))
                        {
                            DestroyNow(go);
                        }
                    }
                    continue;
                }
                if (op.Value == LoadSceneMode.Single)
                {
                    foreach (var go in SceneObjects().Where(o => o.scene != PersistentScene && o.transform.parent == null))
                    {
                        DestroyNow(go);
                    }
                    destroys.RemoveAll(d => d.Key == null);
                    loadedScenes.Clear();
                    activeScene = op.Key;
                }
                loadedScenes.Add(op.Key);
                buildingScene = op.Key;
                try
                {
                    SceneManager.RaiseSceneLoaded(new Scene(op.Key), op.Value.Value);
                }
                finally
                {
                    buildingScene = null;
                }
            }
        }

        // Fields that the engine keeps with a script: public or [SerializeField], not static.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly)
                    {
                        yield return field;
                    }
                }
            }
        }

        // Clones an object tree: fields that refer inside the tree refer to the clones.
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            var sourceObject = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (sourceObject == null)
            {
                // An asset that is not a GameObject comes back as itself, and null comes back as
                // null, while Unity's Instantiate copies the asset and throws on null.
                return original;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            suspended++;
            try
            {
                clone = CloneTree(sourceObject, null, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component)
                    {
                        foreach (var field in SerializedFields(pair.Key.GetType()))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            finally
            {
                suspended--;
            }
            clone.name = sourceObject.name + "(Clone)";
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            foreach (var o in Tree(clone).ToList())
            {
                foreach (var component in o.components.ToList())
                {
                    Wake(component);
                }
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (!source.activeSelf)
            {
                clone.SetActive(false);
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            foreach (var component in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.owner = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object && map.TryGetValue((Object)value, out mapped))
            {
                return mapped;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (var i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is UnityEventBase)
            {
                // A UnityEvent in the clone starts empty, while Unity's Instantiate copies its
                // persistent listeners.
                return Activator.CreateInstance(value.GetType());
            }
            return value;
        }
    }
}
