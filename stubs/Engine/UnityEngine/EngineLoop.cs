// Stands in for Unity's player loop: one Step is one frame on a simulated clock; it also sends the lifecycle
// messages (Awake, OnEnable, Start, Update, ...), found by name on each MonoBehaviour as Unity does.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Invocation { internal MonoBehaviour owner; internal string method; internal double time; }

        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Action> tickers = new List<Action>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<GameObject> rootList = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int frame;

        /// <summary>Live root objects: the active scene's and the kept ones.</summary>
        public static IEnumerable<GameObject> roots { get { return rootList.ToArray(); } }

        /// <summary>Thread-safe; the action runs on the frame thread during the next Step.</summary>
        public static void Post(Action action) { posted.Enqueue(action); }

        /// <summary>Called once per Step after Updates and coroutines.</summary>
        public static void AddTicker(Action ticker) { tickers.Add(ticker); }

        /// <summary>One frame: a pending scene load, the posted actions, Start, Update, FixedUpdate, coroutines,
        /// due Invokes, the tickers, then the Destroys. What the scripts throw is logged, as in Unity.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            frame++;
            Safe(SceneManager.LoadPending);
            while (posted.TryDequeue(out Action action))
                Safe(action);

            List<MonoBehaviour> all = Behaviours();
            foreach (MonoBehaviour mb in all)
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (MonoBehaviour mb in all)
                if (mb.started && mb.isActiveAndEnabled)
                    Send(mb, "Update");
            foreach (MonoBehaviour mb in all)
                if (mb.started && mb.isActiveAndEnabled)
                    Send(mb, "FixedUpdate");

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy))
                    co.done = true;
                if (!co.done && co.ready)
                    co.Advance();
            }
            coroutines.RemoveAll(co => co.done);

            foreach (Invocation inv in invokes.ToArray())
                if (inv.time <= Time.now && invokes.Remove(inv) && !inv.owner.destroyed)
                    Send(inv.owner, inv.method);

            foreach (Action ticker in tickers.ToArray())
                Safe(ticker);
            FlushDestroys();
        }

        #region Lifecycle
        /// <summary>The live MonoBehaviours of active objects, in hierarchy order.</summary>
        internal static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in rootList.ToArray())
                Collect(root, list);
            return list;
        }
        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.m_Active)
                return;
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb)
                    list.Add(mb);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, list);
        }

        /// <summary>The object's active state in the hierarchy turned on or off: Awake/OnEnable or OnDisable below it.</summary>
        internal static void Propagate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (active && !go.activeInHierarchy)
                    return;
                if (c is MonoBehaviour mb)
                {
                    if (active)
                        Activate(mb);
                    else
                    {
                        Disable(mb);
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.m_Active && (!active || go.activeInHierarchy))
                    Propagate(child.gameObject, active);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (!mb.isOn && mb.isActiveAndEnabled && !mb.destroyed)
            {
                mb.isOn = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.isOn)
            {
                mb.isOn = false;
                Send(mb, "OnDisable");
            }
        }

        /// <summary>Calls the named parameterless method, whatever its access, the most derived one; logs what it throws.</summary>
        internal static void Send(object target, string name)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null)
                return;
            try
            {
                if (m.Invoke(target, null) is IEnumerator routine && target is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
        #endregion

        #region Destroy
        internal static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in list)
                    DestroyNow(obj);
            }
        }

        /// <summary>OnDisable, then OnDestroy for what was awoken; the object then compares equal to null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is Transform || obj is GameObject)
            {
                GameObject go = obj as GameObject ?? ((Transform)obj).gameObject;
                if (go.live && go.activeInHierarchy)
                    Propagate(go, false);
                DestroyTree(go);
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.children.Remove(go.transform);
                rootList.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                    if (mb.awoken)
                        Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
                obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken)
                    Send(mb, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            invokes.RemoveAll(i => i.owner.destroyed);
        }
        #endregion
    }

    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        /// <summary>Seconds of the simulated clock since the start.</summary>
        public static float time { get { return (float)now; } }
    }
}
