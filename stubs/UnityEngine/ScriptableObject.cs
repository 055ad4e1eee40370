// Stand-in for UnityEngine (Unity engine): ScriptableObject, a data asset that belongs to no scene.
// CreateInstance runs its Awake/OnEnable; Destroy runs OnDisable/OnDestroy.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
            EngineLoop.s_ScriptableObjects.Add(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type.Name + " couldn't be created because it is abstract or not a ScriptableObject.");
                return null;
            }
            ScriptableObject so;
            try
            {
                so = (ScriptableObject)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            so.RunCreationMessages();
            return so;
        }

        internal void RunCreationMessages()
        {
            Messages.Table table = Messages.For(GetType());
            Messages.Call(this, table.Awake);
            if (!m_Destroyed)
                Messages.Call(this, table.OnEnable);
        }
    }
}
