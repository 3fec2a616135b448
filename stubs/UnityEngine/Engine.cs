// Stand-in for the Unity player loop: the host (example/) and the tests call Frame to run one
// frame: calls due from the last frame, SyncVar hooks, Start, Update, tweens, coroutines, then a
// scene load asked for during the frame, whose scripts start at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static List<Action> later = new List<Action>();
        internal static bool loading;

        /// <summary>Runs the action at the start of the next frame, as a reply from outside comes.</summary>
        internal static void Later(Action action)
        {
            later.Add(action);
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action action in due)
                Guard(action);
            NetworkBehaviour.DeliverHooks(Scripts().OfType<NetworkBehaviour>());
            StartScripts();
            foreach (MonoBehaviour script in Scripts().Where(s => s.started).ToList())
                if (Running(script))
                    Call(script, "Update", null);
            iTween.Step(Time.deltaTime);
            foreach (Coroutine c in coroutines.ToList())
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || !Guard(() => c.Step(Time.deltaTime)))
                    coroutines.Remove(c);
            // A new scene's scripts start before anything can touch it.
            if (SceneManager.LoadPending())
                StartScripts();
        }

        static void StartScripts()
        {
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started).ToList())
            {
                if (!script.started && Running(script))
                {
                    script.started = true;
                    Call(script, "Start", null);
                }
            }
        }

        /// <summary>Clears the scene and all kept state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                Object.Destroy(go);
            coroutines.Clear();
            later.Clear();
            iTween.Step(0);
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Facebook.Unity.FB.IsInitialized = false;
            SceneManagement.SceneManager.Reset();
        }

        /// <summary>As in Unity, a script's exception is logged and the frame goes on.</summary>
        static void Guard(Action action)
        {
            Guard(() => { action(); return true; });
        }

        static bool Guard(Func<bool> step)
        {
            try
            {
                return step();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        static IEnumerable<MonoBehaviour> Scripts()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>());
        }

        static bool Running(MonoBehaviour script)
        {
            return !script.destroyed && script.enabled && script.gameObject.activeInHierarchy;
        }

        /// <summary>Builds a scene: Awake waits until every object has its fields set.</summary>
        internal static void Build(Action builder)
        {
            loading = true;
            try { builder(); }
            finally { loading = false; }
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
                AwakeTree(go);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (loading || go.destroyed || !go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToList())
                Awake(c);
            foreach (Transform child in go.transform)
                AwakeTree(child.gameObject);
        }

        internal static void Awake(Component c)
        {
            MonoBehaviour script = c as MonoBehaviour;
            if (script == null || script.awoken)
                return;
            script.awoken = true;
            if (script is NetworkBehaviour)
                ((NetworkBehaviour)script).Snapshot();
            Call(script, "Awake", null);
        }

        internal static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform)
                DestroyTree(child.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            objects.Remove(go);
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>
        /// Calls a method of the script by name, of any access, with no argument or one; false when
        /// it has none of that name.
        /// </summary>
        internal static bool Call(MonoBehaviour script, string name, object value)
        {
            MethodInfo[] found = Methods(script.GetType(), name);
            if (found.Length == 0)
                return false;
            MethodInfo m = found.FirstOrDefault(f => f.GetParameters().Length == (value == null ? 0 : 1)) ?? found[0];
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[ps.Length];
            if (ps.Length == 1)
                args[0] = value is IConvertible && ps[0].ParameterType.IsPrimitive ? Convert.ChangeType(value, ps[0].ParameterType) : value;
            try
            {
                m.Invoke(m.IsStatic ? null : script, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                found = methods[(type, name)] = list.ToArray();
            }
            return found;
        }
    }
}
