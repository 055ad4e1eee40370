// Stand-in for UnityEngine (Unity engine): how Instantiate copies objects (Unity's serialization rules).
// Each clone is built fresh (field initializers run), then its serialized fields are copied as Unity's
// serializer would: public and [SerializeField] fields, not [NonSerialized], static, readonly or
// properties. References to objects inside the cloned tree point at the clone's counterparts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const BindingFlags DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const int MaxDepth = 10;

        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNullOrDestroyed(parent))
                parent = null;
            switch (original)
            {
                case GameObject go:
                    return CloneTree(go, parent, worldPositionStays, position, rotation, out _);
                case Component c:
                    CloneTree(c.gameObject, parent, worldPositionStays, position, rotation, out var map);
                    return map[c];
                default:
                    return CloneAsset(original);
            }
        }

        // ----- GameObject trees --------------------------------------------------------------

        static GameObject CloneTree(GameObject original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<GameObject> originals = original.GetSubtree();

            // 1. Objects, transforms and hierarchy.
            foreach (GameObject src in originals)
            {
                string name = ReferenceEquals(src, original) ? src.name + " (Clone)" : src.name;
                var dst = new GameObject(name, src.m_Transform.GetType(), true);
                dst.m_BuildScene = SceneManager.BuildingScene;
                dst.m_ActiveSelf = src.m_ActiveSelf;
                dst.tag = src.tag;
                dst.layer = src.layer;
                map[src] = dst;
                map[src.m_Transform] = dst.m_Transform;
                dst.m_Transform.CopyStateFrom(src.m_Transform);
                if (!ReferenceEquals(src, original))
                {
                    var dstParent = (Transform)map[src.m_Transform.m_Parent];
                    dst.m_Transform.m_Parent = dstParent;
                    dstParent.m_Children.Add(dst.m_Transform);
                }
            }

            // 2. Fresh components.
            var pairs = new List<KeyValuePair<Component, Component>>();
            foreach (GameObject src in originals)
            {
                var dst = (GameObject)map[src];
                foreach (Component c in src.m_Components)
                {
                    if (c is Transform || c.m_Destroyed)
                        continue;
                    var copy = (Component)CreateFresh(c.GetType());
                    if (c is Behaviour b)
                        ((Behaviour)copy).m_Enabled = b.m_Enabled;
                    copy.m_GameObject = dst;
                    dst.m_Components.Add(copy);
                    map[c] = copy;
                    pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                }
            }

            // 3. Serialized fields.
            foreach (var pair in pairs)
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);

            // 4. Into the world.
            var root = (GameObject)map[original];
            Transform rootT = root.m_Transform;
            Transform origT = original.m_Transform;
            SceneData scene = parent != null ? parent.m_GameObject.m_Scene : SceneManager.SceneForNewObjects;
            root.SetSceneRecursive(scene);
            if (parent != null)
            {
                rootT.m_Parent = parent;
                parent.m_Children.Add(rootT);
            }
            else
            {
                scene?.roots.Add(root);
            }

            if (position.HasValue)
            {
                rootT.position = position.Value;
                rootT.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null || worldPositionStays)
            {
                rootT.position = origT.position;
                rootT.rotation = origT.rotation;
                if (parent != null)
                {
                    Vector3 ws = origT.lossyScale, ps = parent.lossyScale;
                    rootT.m_LocalScale = new Vector3(SafeDiv(ws.x, ps.x), SafeDiv(ws.y, ps.y), SafeDiv(ws.z, ps.z));
                }
            }

            foreach (Object o in map.Values)
                if (o is MonoBehaviour mb)
                    EngineLoop.s_Behaviours.Add(mb);

            // 5. Awake / OnEnable, now that the whole tree exists.
            root.RefreshActivation();
            return root;
        }

        static float SafeDiv(float a, float b) => b == 0f ? 0f : a / b;

        // ----- Assets (ScriptableObject, Material, ...) --------------------------------------

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is Material mat)
            {
                copy = new Material(mat);
            }
            else
            {
                copy = (Object)CreateFresh(original.GetType());
                var map = new Dictionary<Object, Object>(ReferenceComparer.Instance) { [original] = copy };
                CopyFields(original, copy, original.GetType(), map, 0);
            }
            copy.name = original.name + " (Clone)";
            if (copy is ScriptableObject so)
                so.RunCreationMessages();
            return copy;
        }

        // ----- Field copying -----------------------------------------------------------------

        static object CreateFresh(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                object o = RuntimeHelpers.GetUninitializedObject(type);
                if (o is Object uo)
                    uo.AssignInstanceId();
                return o;
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>A type of the engine stand-in itself (not game code, not other stand-ins).</summary>
        static bool IsEngineType(Type t)
        {
            return t.Assembly == s_EngineAssembly && t.Namespace != null
                && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        /// <summary>Whether Unity would serialize this field. Engine (stand-in) types keep all their state.</summary>
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            if (IsEngineType(f.DeclaringType))
                return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(DeclaredInstance))
                {
                    if (!IsSerialized(f))
                        continue;
                    if (TryCopyValue(f.GetValue(src), f.FieldType, map, depth, out object copy))
                        f.SetValue(dst, copy);
                }
            }
        }

        static bool IsSystemType(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || asm.StartsWith("System", StringComparison.Ordinal) || asm == "mscorlib" || asm == "netstandard";
        }

        /// <summary>A copy of value as Unity's serializer would make it; false when the type is not serialized (the clone keeps its own value).</summary>
        static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                var o = value as Object;
                result = o is null ? null : (map.TryGetValue(o, out Object mapped) ? mapped : o);
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                result = value;
                return true;
            }
            if (depth > MaxDepth)
                return false;
            // Nested containers are copied here too, such as an array or List whose elements are
            // arrays or Lists. Unity serializes no jagged arrays or lists of lists, so in Unity
            // such a field would keep the clone's fresh value.
            if (type.IsArray)
            {
                if (type.GetArrayRank() != 1)
                    return false;
                // A null array stays null in the clone here. Unity's serializer has no null for
                // arrays, so it gives the clone an empty one.
                if (value == null)
                    return true;
                Type elem = type.GetElementType();
                var src = (Array)value;
                var arr = Array.CreateInstance(elem, src.Length);
                for (int i = 0; i < src.Length; i++)
                    if (TryCopyValue(src.GetValue(i), elem, map, depth + 1, out object e))
                        arr.SetValue(e, i);
                result = arr;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A null List likewise stays null here, while Unity's clone gets an empty list.
                if (value == null)
                    return true;
                Type elem = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    TryCopyValue(item, elem, map, depth + 1, out object e);
                    list.Add(e);
                }
                result = list;
                return true;
            }
            if (type.IsValueType)
            {
                if (IsEngineType(type))
                {
                    result = value; // Vector3, Color, Keyframe, ...: plain values
                    return true;
                }
                if (!type.IsDefined(typeof(SerializableAttribute), false) || IsSystemType(type))
                    return false;
                object boxed = Activator.CreateInstance(type);
                CopyFields(value, boxed, type, map, depth + 1);
                result = boxed;
                return true;
            }
            if (type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type) || IsSystemType(type))
                return false;
            if (!type.IsDefined(typeof(SerializableAttribute), false))
                return false;
            // A null field of a [Serializable] class stays null in the clone here. Without
            // SerializeReference, Unity's serializer has no null for such classes and gives the
            // clone a new instance.
            if (value == null)
                return true;
            object copy = CreateFresh(type);
            CopyFields(value, copy, type, map, depth + 1);
            result = copy;
            return true;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object x, Object y) => ReferenceEquals(x, y);
            public int GetHashCode(Object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
