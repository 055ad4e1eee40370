/*
 * Base for pools. It declares the Instantiation, Pop and Push members that subclasses implement.
 * It also supplies debug logging, a fallback item for a missing prefab, inspector events with
 * null-checked raise helpers, and cleanup when the component is destroyed.
 */
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    public abstract class PoolBase : MonoBehaviour, IPool
    {
        public OnInstantiatedEvent OnInstantiatedEvent;
        public OnCleanedEvent OnCleanedEvent;
        public OnPoppedEvent OnPoppedEvent;
        public OnPushedEvent OnPushedEvent;
        public OnDebugStateChangedEvent OnDebugStateChangedEvent;
        
        public abstract int Count { get; }
        public abstract int AliveCount { get; }
        
        /// <summary>
        /// Gates DebugLog and is set only through SetDebug.
        /// </summary>
        protected bool _isDebugging;
        
        #region Public methods

        #region Instantiation

        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable);
        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool debugState);
        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool usePoolAsParent, bool debugState);
        
        #endregion

        /// <summary>
        /// Stores the flag that gates DebugLog and raises OnDebugStateChangedEvent with it.
        /// </summary>
        public void SetDebug(bool debugState)
        {
            _isDebugging = debugState;
            DebugStateChanged(_isDebugging);
        }
        
        public abstract IPoolableItem Pop();
        public abstract IPoolableItem Pop(bool handleAutomatic);

        /// <summary>
        /// The position and rotation overloads return null unless a subclass overrides them, as
        /// ComponentPool does.
        /// </summary>
        public virtual IPoolableItem Pop(Vector3 position)
        {
            return null;
        }

        public virtual IPoolableItem Pop(Vector3 position, bool handleAutomatic)
        {
            return null;
        }

        public virtual IPoolableItem Pop(Vector3 position, Quaternion rotation)
        {
            return null;
        }

        public virtual IPoolableItem Pop(Vector3 position, Quaternion rotation, bool handleAutomatic)
        {
            return null;
        }
    
        public abstract void Push(IPoolableItem item);


        #endregion

        #region Private methods

        protected abstract IPoolableItem ReturnNewItem();

        protected void DebugLog(string message)
        {
            // Logs nothing unless debugging is on, and wraps the pool and the message in green and
            // bold rich-text tags.
            if (_isDebugging)
                Debug.Log(string.Format("<color=green>{0}</color> - <b>{1}</b>", this, message));
        }
        
        /// <summary>
        /// Used when there is no prefab or no idle item. It builds a new empty GameObject and adds
        /// a PoolableItem to it.
        /// </summary>
        protected IPoolableItem HandleNullPrefab()
        {
            return new GameObject().AddComponent<PoolableItem>();
        }

        protected abstract void Clean();
        
        /// <summary>
        /// Destroying the pool component calls Clean, so subclasses release their pooled objects
        /// here. Overrides must call base to keep this behavior.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Clean();
        }

        /// <summary>
        /// Each raise helper invokes its event only when the event field is not null.
        /// </summary>
        protected virtual void Instantiated()
        {
            if(OnInstantiatedEvent != null)
                OnInstantiatedEvent.Invoke();
        }

        protected virtual void Cleaned()
        {
            if(OnCleanedEvent != null)
                OnCleanedEvent.Invoke();
        }

        protected virtual void Popped(IPoolableItem poolableItem)
        {
            if(OnPoppedEvent != null)
                OnPoppedEvent.Invoke(poolableItem);
        }

        protected virtual void Pushed(IPoolableItem poolableItem)
        {
            if(OnPushedEvent != null)
                OnPushedEvent.Invoke(poolableItem);
        }

        protected virtual void DebugStateChanged(bool state)
        {
            if(OnDebugStateChangedEvent != null)
                OnDebugStateChangedEvent.Invoke(state);
        }

        #endregion
    }
}
