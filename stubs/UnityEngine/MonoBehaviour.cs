// Stand-in for UnityEngine (Unity engine): MonoBehaviour: messages by reflection, Invoke by name, coroutines.
// Messages (Awake, OnEnable, Start, Update, ...) are found by reflection, private ones included, and
// called as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        /// <summary>True between OnEnable and OnDisable.</summary>
        internal bool m_EnabledState;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public MonoBehaviour() { }

        /// <summary>Runs Awake/OnEnable/OnDisable as needed to match the current activation and enabled state.</summary>
        internal void UpdateLifecycle()
        {
            if (m_Destroyed || m_GameObject == null)
                return;
            GameObject go = m_GameObject;
            if (go.activeInHierarchy && go.MessagesAllowed)
            {
                if (!m_Awoken)
                {
                    m_Awoken = true;
                    Messages.Call(this, Messages.For(GetType()).Awake);
                    if (m_Destroyed || !go.activeInHierarchy || !go.MessagesAllowed)
                        return;
                }
                if (m_Enabled && !m_EnabledState)
                {
                    m_EnabledState = true;
                    Messages.Call(this, Messages.For(GetType()).OnEnable);
                }
                else if (!m_Enabled && m_EnabledState)
                {
                    m_EnabledState = false;
                    Messages.Call(this, Messages.For(GetType()).OnDisable);
                }
            }
            else
            {
                if (m_EnabledState)
                {
                    m_EnabledState = false;
                    Messages.Call(this, Messages.For(GetType()).OnDisable);
                }
                if (!go.activeInHierarchy)
                    StopAllCoroutines();
            }
        }

        /// <summary>Forgets the lifecycle without any message (used when the object becomes a prefab asset).</summary>
        internal void ResetLifecycleSilently()
        {
            m_Awoken = false;
            m_EnabledState = false;
            m_Started = false;
            StopAllCoroutines();
            EngineLoop.CancelInvokes(this, null);
        }

        // ----- Invoke ------------------------------------------------------------------------

        /// <summary>Calls the named method (any visibility, no parameters) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            if (Messages.FindMethod(GetType(), methodName, typeof(MonoBehaviour)) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        /// <summary>Calls the named method after time seconds, then every repeatRate seconds of game time.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f)
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F)");
            if (Messages.FindMethod(GetType(), methodName, typeof(MonoBehaviour)) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            EngineLoop.AddInvoke(this, methodName, time, repeatRate > 0f ? repeatRate : -1f);
        }

        public void CancelInvoke(string methodName) => EngineLoop.CancelInvokes(this, methodName);

        // ----- Coroutines --------------------------------------------------------------------

        /// <summary>Runs routine at once up to its first yield, then resumes it each frame as its yields allow.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            return CoroutineRunner.Start(this, routine, null);
        }

        /// <summary>Starts the named IEnumerator method (any visibility).</summary>
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.FindMethod(GetType(), methodName, typeof(MonoBehaviour), value != null ? 1 : 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)Messages.Invoke(this, m, value != null ? new[] { value } : null, out bool ok);
            if (!ok || routine == null)
                return null;
            return CoroutineRunner.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_MethodName == methodName)
                    CoroutineRunner.Stop(c);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                CoroutineRunner.Stop(c);
        }
    }

    /// <summary>Finds and calls Unity messages by reflection.</summary>
    internal static class Messages
    {
        internal sealed class Table
        {
            public MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy;
        }

        static readonly Dictionary<Type, Table> s_Tables = new Dictionary<Type, Table>();

        const BindingFlags DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static Table For(Type type)
        {
            if (!s_Tables.TryGetValue(type, out Table t))
            {
                Type stop = typeof(ScriptableObject).IsAssignableFrom(type) ? typeof(ScriptableObject) : typeof(MonoBehaviour);
                t = new Table
                {
                    Awake = FindMethod(type, "Awake", stop),
                    OnEnable = FindMethod(type, "OnEnable", stop),
                    OnDisable = FindMethod(type, "OnDisable", stop),
                    Start = FindMethod(type, "Start", stop),
                    Update = FindMethod(type, "Update", stop),
                    LateUpdate = FindMethod(type, "LateUpdate", stop),
                    FixedUpdate = FindMethod(type, "FixedUpdate", stop),
                    OnDestroy = FindMethod(type, "OnDestroy", stop),
                };
                s_Tables[type] = t;
            }
            return t;
        }

        /// <summary>The most derived instance method of that name with that many parameters, declared below stopAt.</summary>
        public static MethodInfo FindMethod(Type type, string name, Type stopAt, int parameterCount = 0)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                        return m;
                }
            }
            return null;
        }

        /// <summary>Calls a message; an exception is logged (as Unity does) instead of thrown. An IEnumerator result is started as a coroutine.</summary>
        public static void Call(Object target, MethodInfo method)
        {
            if (method == null)
                return;
            object result = Invoke(target, method, null, out bool ok);
            if (ok && result is IEnumerator routine && target is MonoBehaviour mb && !mb.m_Destroyed)
                mb.StartCoroutine(routine);
        }

        public static object Invoke(object target, MethodInfo method, object[] args, out bool ok)
        {
            try
            {
                ok = true;
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ok = false;
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>SendMessage on one GameObject: returns whether any behaviour had the method.</summary>
        public static bool SendToObject(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed)
                    continue;
                Type type = mb.GetType();
                MethodInfo m = null;
                object[] args = null;
                if (value != null)
                {
                    m = FindMethod(type, methodName, typeof(MonoBehaviour), 1);
                    if (m != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                        args = new[] { value };
                    else
                        m = null;
                }
                if (m == null)
                    m = FindMethod(type, methodName, typeof(MonoBehaviour), 0);
                if (m == null && value == null)
                {
                    m = FindMethod(type, methodName, typeof(MonoBehaviour), 1);
                    if (m != null)
                    {
                        ParameterInfo p = m.GetParameters()[0];
                        args = new[] { p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null) };
                    }
                }
                if (m == null)
                    continue;
                received = true;
                object result = Invoke(mb, m, args, out bool ok);
                if (ok && result is IEnumerator routine && !mb.m_Destroyed)
                    mb.StartCoroutine(routine);
            }
            return received;
        }
    }
}
