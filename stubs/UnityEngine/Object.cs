// Stand-in for UnityEngine (Unity engine): Object: destroyed-equals-null, Instantiate, Destroy, FindObjectOfType.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceId;

        int m_InstanceID;
        string m_Name = string.Empty;

        /// <summary>Set once the object has been destroyed; from then on it compares equal to null.</summary>
        internal bool m_Destroyed;

        public Object()
        {
            AssignInstanceId();
        }

        internal void AssignInstanceId()
        {
            m_InstanceID = ++s_NextInstanceId;
        }

        public string name
        {
            get => GetObjectName();
            set => SetObjectName(value);
        }

        internal virtual string GetObjectName() => m_Name;
        internal virtual void SetObjectName(string value) => m_Name = value;

        public override int GetHashCode() => m_InstanceID;

        public override bool Equals(object other)
        {
            if (other == null)
                return m_Destroyed;
            if (other is Object o)
                return this == o;
            return false;
        }

        /// <summary>"name (Full.Type.Name)", as Unity prints objects; "null" once destroyed.</summary>
        public override string ToString()
        {
            if (m_Destroyed)
                return "null";
            return name + " (" + GetType().FullName + ")";
        }

        internal static bool IsNullOrDestroyed(Object o) => o is null || o.m_Destroyed;

        public static implicit operator bool(Object exists) => !IsNullOrDestroyed(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNullOrDestroyed(x);
            bool yNull = IsNullOrDestroyed(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        // ----- Instantiate -------------------------------------------------------------------

        static void CheckOriginal(Object original)
        {
            if (IsNullOrDestroyed(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
        }

        /// <summary>Clones original (a GameObject with its whole tree, a component's GameObject, or an asset).</summary>
        public static Object Instantiate(Object original)
        {
            CheckOriginal(original);
            return ObjectCloner.Clone(original, null, true, null, null);
        }

        /// <summary>Clone under parent, keeping the original's local position, rotation and scale.</summary>
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            CheckOriginal(original);
            return ObjectCloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            CheckOriginal(original);
            return ObjectCloner.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            CheckOriginal(original);
            return ObjectCloner.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        // ----- Destroy -----------------------------------------------------------------------

        /// <summary>Destroys obj at the end of the current frame (or of the next frame, outside a frame).</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Destroys obj once t seconds of game time have passed, at the end of that frame.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNullOrDestroyed(obj))
                return;
            EngineLoop.ScheduleDestroy(obj, Time.s_Time + Math.Max(0f, t));
        }

        /// <summary>Moves the object's root GameObject to the DontDestroyOnLoad scene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component c)
                go = c.gameObject;
            if (IsNullOrDestroyed(go))
                return;
            SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
        }

        // ----- Find --------------------------------------------------------------------------

        /// <summary>The first (oldest) object of that type on an active GameObject in a loaded scene, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            var found = EngineLoop.FindObjects(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>All objects of that type on active GameObjects in loaded scenes, oldest first.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = EngineLoop.FindObjects(typeof(T), false);
            var result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
                result[i] = (T)found[i];
            return result;
        }
    }
}
