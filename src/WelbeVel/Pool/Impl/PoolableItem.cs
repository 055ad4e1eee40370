/*
 * Pool item component that tracks whether it is handed out and, when popped in automatic mode,
 * returns itself to its pool. Ready marks the item free, pushes it back when it is automatic with
 * a pool set, and then raises OnReady.
 */
using System;
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    public class PoolableItem : MonoBehaviour, IPoolableItem
    {
        public event Action OnReady;
        
        public GameObject GameObject
        {
            get { return gameObject; }
        }
        
        public Transform Transform
        {
            get { return transform; }
        }

        public bool IsAlive
        {
            get { return _isAlive; }
        }

        public IPool Pool
        {
            get { return _pool; }
        }

        public bool IsAutomatic
        {
            get { return _isAutomatic; }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
        }
        
        protected IPool _pool;
        protected bool _isAutomatic;
        protected bool _isEnabled;
        protected bool _isAlive;

        #region Public methods

        public virtual void SetAutomaticState(bool state, IPool pool)
        {
            _isAutomatic = state;
            _pool = pool;
        }
        
        /// <summary>
        /// Only the pool is cleared. _isAutomatic keeps its value, but without a pool Ready no
        /// longer pushes.
        /// </summary>
        public virtual void ResetState()
        {
            _pool = null;
        }
        
        public virtual void Enable()
        {
            gameObject.SetActive(true);
            _isEnabled = true;
        }

        public virtual void Disable()
        {
            // _isEnabled is left as it is here. Ready is what sets it to false.
            gameObject.SetActive(false);
        }

        public virtual void Ready()
        {
            _isEnabled = false;
            
            // Push calls ResetState, so an automatic item returns once per pop. A second Ready
            // finds _pool null and only raises OnReady.
            if (_isAutomatic && _pool != null)
                _pool.Push(this);

            if (OnReady != null)
                OnReady();
        }

        #endregion



    }
}
