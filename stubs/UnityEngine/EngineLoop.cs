// Stand-in for UnityEngine (Unity engine): the player loop (EngineLoop, a stand-in extra) and the live-object lists.
// Unity runs the player loop itself; here the host and tests drive it. It also keeps the live objects,
// pending destroys and Invoke timers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();

        sealed class PendingDestroy
        {
            public Object Target;
            public double DueTime;
        }

        sealed class InvokeTimer
        {
            public MonoBehaviour Target;
            public string MethodName;
            public double DueTime;
            public float RepeatRate; // <= 0: once
            public bool Cancelled;
            public long Order;
        }

        static readonly List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();
        static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
        static long s_InvokeOrder;

        /// <summary>True while Step runs.</summary>
        internal static bool s_InFrame;

        /// <summary>
        /// One frame: Time advances by deltaTime (scaled by Time.timeScale), pending async scene
        /// loads advance, destroys asked for outside a frame are done, then Start (for behaviours that
        /// have not started), FixedUpdate, the physics step, 2D triggers, Update,
        /// due Invoke calls, coroutines, LateUpdate, and finally the pending destroys and scene loads.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            if (s_InFrame)
                throw new InvalidOperationException("EngineLoop.Step cannot be called from inside a frame.");
            s_InFrame = true;
            try
            {
                // Frame time comes from the deltaTime argument rather than a clock, so a Step
                // covers exactly the time the caller passes, whatever real time went by. Unity
                // measures the elapsed real time between frames.
                Time.Advance(deltaTime);
                SceneManager.AdvanceAsyncOperations();
                // Objects destroyed outside a frame go before Start, as Unity ends them with the
                // frame in which Destroy was called.
                ProcessDestroys();
                RunStarts();
                // FixedUpdate runs exactly once per Step, whatever deltaTime is. Unity runs it
                // once for each whole fixed time step that fits into the elapsed time, which can
                // be zero or several times in one frame.
                RunMessage(t => t.FixedUpdate);
                // Physics advances once here, by the frame's delta. Unity steps physics by
                // Time.fixedDeltaTime after each FixedUpdate.
                Physics.Simulate(Time.deltaTime);
                Physics2DTriggers.Step();
                RunMessage(t => t.Update);
                RunInvokes();
                CoroutineRunner.ResumeAll();
                RunMessage(t => t.LateUpdate);
                ProcessDestroys();
                SceneManager.ProcessQueuedLoads();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++)
                Step(deltaTime);
        }

        /// <summary>Steps until done() is true (checked before each frame) or maxFrames have run; returns done().</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                    return true;
                Step(deltaTime);
            }
            return done();
        }

        /// <summary>
        /// Ends every object as Unity does when the player quits (OnDisable, OnDestroy), so static events
        /// lose their listeners; then forgets everything: scenes and their registrations, Resources
        /// registrations, PlayerPrefs, coroutines, Invoke timers and Time are cleared.
        /// </summary>
        public static void Reset()
        {
            // No OnApplicationQuit is sent before these destroys. When the player quits, Unity
            // sends it to scripts ahead of OnDisable and OnDestroy.
            foreach (GameObject go in s_GameObjects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go, true);
            foreach (GameObject go in s_GameObjects)
            {
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            foreach (ScriptableObject so in s_ScriptableObjects)
                so.m_Destroyed = true;
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_ScriptableObjects.Clear();
            s_PendingDestroys.Clear();
            s_Invokes.Clear();
            CoroutineRunner.Clear();
            SceneManager.ResetAll();
            Resources.ResetAll();
            PlayerPrefs.DeleteAll();
            Time.ResetAll();
            Physics.ResetAll();
            Physics2DTriggers.Reset();
            GUIUtility.systemCopyBuffer = string.Empty;
            s_InFrame = false;
        }

        // ----- Frame phases ------------------------------------------------------------------

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledState)
                    continue;
                mb.m_Started = true;
                Messages.Call(mb, Messages.For(mb.GetType()).Start);
            }
        }

        static void RunMessage(Func<Messages.Table, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnabledState)
                    continue;
                MethodInfo m = pick(Messages.For(mb.GetType()));
                if (m != null)
                    Messages.Call(mb, m);
            }
        }

        // ----- Invoke timers -----------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay, float repeatRate)
        {
            s_Invokes.Add(new InvokeTimer
            {
                Target = target,
                MethodName = methodName,
                DueTime = Time.s_Time + delay,
                RepeatRate = repeatRate,
                Order = s_InvokeOrder++
            });
        }

        internal static void CancelInvokes(MonoBehaviour target, string methodName)
        {
            foreach (InvokeTimer t in s_Invokes)
                if (ReferenceEquals(t.Target, target) && (methodName == null || t.MethodName == methodName))
                    t.Cancelled = true;
            s_Invokes.RemoveAll(t => t.Cancelled);
        }

        static void RunInvokes()
        {
            var due = new List<InvokeTimer>();
            foreach (InvokeTimer t in s_Invokes)
                if (!t.Cancelled && t.DueTime <= Time.s_Time)
                    due.Add(t);
            due.Sort((a, b) => a.DueTime != b.DueTime ? a.DueTime.CompareTo(b.DueTime) : a.Order.CompareTo(b.Order));

            foreach (InvokeTimer t in due)
            {
                if (t.Cancelled)
                    continue;
                if (t.Target.m_Destroyed)
                {
                    t.Cancelled = true;
                    continue;
                }
                if (t.RepeatRate > 0f)
                    t.DueTime += t.RepeatRate;
                else
                    t.Cancelled = true;
                MethodInfo m = Messages.FindMethod(t.Target.GetType(), t.MethodName, typeof(MonoBehaviour));
                if (m != null)
                    Messages.Call(t.Target, m);
            }
            s_Invokes.RemoveAll(t => t.Cancelled);
        }

        // ----- Destruction -------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, double dueTime)
        {
            s_PendingDestroys.Add(new PendingDestroy { Target = obj, DueTime = dueTime });
        }

        static void ProcessDestroys()
        {
            // Destroying may schedule more destroys (from OnDestroy); those due now are done in the same pass.
            for (int pass = 0; pass < 100; pass++)
            {
                var due = s_PendingDestroys.FindAll(p => p.DueTime <= Time.s_Time);
                if (due.Count == 0)
                    return;
                s_PendingDestroys.RemoveAll(p => p.DueTime <= Time.s_Time);
                foreach (PendingDestroy p in due)
                    DestroyNow(p.Target, true);
            }
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy run (when messages is true), then the object equals null.</summary>
        internal static void DestroyNow(Object obj, bool messages)
        {
            if (Object.IsNullOrDestroyed(obj))
                return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go, messages);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    DestroyComponent(c, messages);
                    break;
                case ScriptableObject so:
                    if (messages)
                    {
                        Messages.Table table = Messages.For(so.GetType());
                        Messages.Call(so, table.OnDisable);
                        Messages.Call(so, table.OnDestroy);
                    }
                    so.m_Destroyed = true;
                    s_ScriptableObjects.Remove(so);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c, bool messages)
        {
            if (c is MonoBehaviour mb)
            {
                if (messages)
                {
                    Messages.Table table = Messages.For(mb.GetType());
                    if (mb.m_EnabledState)
                    {
                        mb.m_EnabledState = false;
                        Messages.Call(mb, table.OnDisable);
                    }
                    if (mb.m_Awoken)
                        Messages.Call(mb, table.OnDestroy);
                }
                ForgetBehaviour(mb);
            }
            c.m_GameObject?.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        static void ForgetBehaviour(MonoBehaviour mb)
        {
            mb.m_EnabledState = false;
            mb.StopAllCoroutines();
            CancelInvokes(mb, null);
            s_Behaviours.Remove(mb);
        }

        static void DestroyGameObject(GameObject root, bool messages)
        {
            List<GameObject> all = root.GetSubtree();
            if (messages)
            {
                foreach (GameObject go in all)
                    foreach (Component c in go.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_EnabledState)
                        {
                            mb.m_EnabledState = false;
                            Messages.Call(mb, Messages.For(mb.GetType()).OnDisable);
                        }
                foreach (GameObject go in all)
                    foreach (Component c in go.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken)
                            Messages.Call(mb, Messages.For(mb.GetType()).OnDestroy);
            }

            Transform rt = root.m_Transform;
            if (rt.m_Parent != null)
                rt.m_Parent.m_Children.Remove(rt);
            else
                root.m_Scene?.roots.Remove(root);

            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb)
                        ForgetBehaviour(mb);
                    c.m_Destroyed = true;
                }
                go.m_Destroyed = true;
                s_GameObjects.Remove(go);
            }
        }

        // ----- Queries -----------------------------------------------------------------------

        /// <summary>Alive GameObjects that are in a scene (not prefab assets), oldest first.</summary>
        internal static List<GameObject> LiveSceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in s_GameObjects)
                if (!go.m_Destroyed && go.m_Scene != null && go.m_Scene.isLoaded)
                    list.Add(go);
            return list;
        }

        /// <summary>Objects of a type on active GameObjects in loaded scenes (and live ScriptableObjects), oldest first.</summary>
        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            var result = new List<Object>();
            if (type == typeof(GameObject) || type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                foreach (GameObject go in LiveSceneObjects())
                {
                    if (!go.activeInHierarchy)
                        continue;
                    if (type.IsInstanceOfType(go))
                    {
                        result.Add(go);
                        if (firstOnly) return result;
                    }
                    foreach (Component c in go.m_Components)
                    {
                        if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        {
                            result.Add(c);
                            if (firstOnly) return result;
                        }
                    }
                }
            }
            if (type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface)
            {
                foreach (ScriptableObject so in s_ScriptableObjects)
                {
                    if (!so.m_Destroyed && type.IsInstanceOfType(so))
                    {
                        result.Add(so);
                        if (firstOnly) return result;
                    }
                }
            }
            return result;
        }
    }
}
