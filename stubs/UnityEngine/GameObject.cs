// Stand-in for UnityEngine (Unity engine): GameObject: activation, components, tags, SendMessage and Find.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        /// <summary>
        /// Only RequireReceiver is defined here; Unity also has DontRequireReceiver.
        /// </summary>
        RequireReceiver = 0,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        string m_Tag = "Untagged";
        string m_GoName;

        /// <summary>The scene the object belongs to; null for a prefab asset (registered in Resources).</summary>
        internal SceneData m_Scene;

        /// <summary>The scene whose build action created this object, while that build runs (messages wait for it).</summary>
        internal SceneData m_BuildScene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            Init(name, typeof(Transform));
            SceneManager.AddNewRoot(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            if (components == null) return;
            foreach (Type t in components)
                AddComponent(t);
        }

        /// <summary>Used by Instantiate: builds the object without placing it in a scene yet.</summary>
        internal GameObject(string name, Type transformType, bool unused)
        {
            Init(name, transformType);
        }

        void Init(string name, Type transformType)
        {
            m_GoName = name;
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            EngineLoop.s_GameObjects.Add(this);
        }

        internal override string GetObjectName() => m_GoName;
        internal override void SetObjectName(string value) => m_GoName = value;

        public Transform transform => m_Transform;
        public GameObject gameObject => this;

        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get => m_Tag;
            // Any tag is accepted here and null becomes "Untagged"; Unity throws for a tag not
            // defined in the Tag Manager.
            set => m_Tag = value ?? "Untagged";
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;

        /// <summary>True when this object and all its parents are active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            RefreshActivation();
        }

        /// <summary>Messages may run: alive, in a scene (not an asset), and not waiting for a scene build to finish.</summary>
        internal bool MessagesAllowed => !m_Destroyed && m_Scene != null && !m_Scene.building && !(m_BuildScene != null && m_BuildScene.building);

        /// <summary>Brings the lifecycle of every behaviour in this subtree up to date (Awake/OnEnable/OnDisable).</summary>
        internal void RefreshActivation()
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb)
                    mb.UpdateLifecycle();
            foreach (Transform child in m_Transform.m_Children.ToArray())
                if (!child.m_GameObject.m_Destroyed)
                    child.m_GameObject.RefreshActivation();
        }

        internal void SetSceneRecursive(SceneData scene)
        {
            m_Scene = scene;
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.SetSceneRecursive(scene);
        }

        /// <summary>This object and all its descendants, parents before children.</summary>
        internal List<GameObject> GetSubtree()
        {
            var list = new List<GameObject>();
            CollectSubtree(list);
            return list;
        }

        void CollectSubtree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.CollectSubtree(list);
        }

        // ----- Components --------------------------------------------------------------------

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component (and any it requires); Awake/OnEnable run at once if the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null)
                throw new ArgumentNullException(nameof(componentType));
            if (!typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent asking for invalid type '" + componentType.Name + "'");
                return null;
            }
            if (componentType.IsAbstract || componentType.IsInterface)
            {
                Debug.LogError("Cannot add component of type '" + componentType.Name + "' because it is abstract.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                    ReplaceTransform(new RectTransform());
                return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }

            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
            }

            Component comp;
            try
            {
                comp = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            AttachComponent(comp);
            if (comp is MonoBehaviour mb)
                mb.UpdateLifecycle();
            return comp;
        }

        internal void AttachComponent(Component comp)
        {
            comp.m_GameObject = this;
            m_Components.Add(comp);
            if (comp is MonoBehaviour mb)
                EngineLoop.s_Behaviours.Add(mb);
        }

        /// <summary>Swaps the plain Transform for a RectTransform, keeping pose, parent and children.</summary>
        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = m_Transform;
            replacement.m_GameObject = this;
            replacement.m_LocalPosition = old.m_LocalPosition;
            replacement.m_LocalRotation = old.m_LocalRotation;
            replacement.m_LocalScale = old.m_LocalScale;
            replacement.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = replacement;
            }
            replacement.m_Children.AddRange(old.m_Children);
            foreach (Transform child in replacement.m_Children)
                child.m_Parent = replacement;
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            m_Components[0] = replacement;
            m_Transform = replacement;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t)
                    return t;
            return default(T);
        }

        /// <summary>The first component of that type (class, base class or interface), or null.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (c is T t)
                    results.Add(t);
        }

        /// <summary>Depth-first search of this object and its children (only active ones unless includeInactive).</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in GetSubtree())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                T found = go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (GameObject go in GetSubtree())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_Components)
                    if (c is T t)
                        results.Add(t);
            }
        }

        /// <summary>Searches this object, then its parents (only active ones unless includeInactive).</summary>
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                T found = go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        // ----- Messages ----------------------------------------------------------------------

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        /// <summary>Calls the named method (any visibility) on every MonoBehaviour of this object, if the object is active.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Messages.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ----- Static finds ------------------------------------------------------------------

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.LiveSceneObjects())
                if (go.activeInHierarchy && go.m_Tag == tag)
                    return go;
            return null;
        }
    }
}
