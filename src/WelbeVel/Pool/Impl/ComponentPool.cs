/*
 * Pools copies of a prefab in a queue of idle items. Instantiation fills the queue up front. Pop
 * dequeues and enables an item, and Push resets it, deactivates it and queues it again. Items
 * popped with handleAutomatic return themselves when their Ready method runs. Count and AliveCount
 * only see the idle items in the queue, not the ones handed out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Pool.Api;
using Object = UnityEngine.Object;

namespace WelbeVel.Pool.Impl
{
    public class ComponentPool : PoolBase
    {
        public const int DefaultCapacity = 2;
        public const bool DefaultDebugState = true;
        public const bool DefaultUsePoolAsParent = true;

        private Queue<IPoolableItem> _queue;

        /// <summary>
        /// Counts the items created for the pool, including ones currently popped. Pop raises it by
        /// one each time a resizable pool grows.
        /// </summary>
        private int _capacity;
        private bool _resizable;
        private bool _usePoolAsParent;
        private IPoolableItem _prefab;

        public override int Count
        {
            get { return _queue == null ? 0 : _queue.Count; }
        }

        public override int AliveCount
        {
            get
            {
                int count = 0;

                if (_queue != null)
                {
                    
                    foreach (var ipoolableItem in _queue)
                    {
                        if (ipoolableItem.IsAlive)
                            count++;
                    }
                }

                return count;
            }
        }


        #region Public methods

        #region Instantiation

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable)
        {
            Instantiation(prefab, capacity, resizable, DefaultUsePoolAsParent, DefaultDebugState);
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool debugState)
        {
            Instantiation(prefab, capacity, resizable, DefaultUsePoolAsParent, debugState);
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool usePoolAsParent,
            bool debugState)
        {
            // Calling Instantiation again destroys the idle items of the earlier setup. Items
            // still popped are not destroyed here.
            if (_queue != null)
                Clean();

            _prefab = prefab;
            _queue = new Queue<IPoolableItem>();
            _resizable = resizable;
            _capacity = capacity;
            _usePoolAsParent = usePoolAsParent;

            SetDebug(debugState);

            if (prefab == null)
                DebugLog(
                    "Prefab can't be null, will be handled by instantiated a empty gameobject with a PoolableItem script on it");

            // A capacity of 0 or below falls back to DefaultCapacity, so at least 2 items are
            // created.
            if (_capacity <= 0)
            {
                _capacity = DefaultCapacity;
                DebugLog("Capacity is lower or equal then 0, so it's set to the default value of " + DefaultCapacity);
            }

            // Each new item goes through Push, so it starts disabled and with no pool reference.
            for (int i = 0; i < _capacity; i++)
                Push(ReturnNewItem());

            
        }

        #endregion

        public override IPoolableItem Pop()
        {
            return Pop(false);
        }

        public override IPoolableItem Pop(bool handleAutomatic)
        {

            IPoolableItem item = null;

            // An empty resizable pool creates one new item and raises its capacity. An empty fixed
            // pool falls through to the fallback below.
            if (_resizable && Count <= 0)
            {
                Push(ReturnNewItem());
                _capacity++;
            }

            if (Count > 0)
            {
                item = _queue.Dequeue();

                if (handleAutomatic)
                    item.SetAutomaticState(true, this);

                item.Enable();
            }


            // When a fixed pool is empty, the caller gets a new GameObject with a PoolableItem.
            // That item is not queued, not parented to the pool and not passed through Enable.
            return item ?? HandleNullPrefab();
        }

        public override IPoolableItem Pop(Vector3 position)
        {
            return Pop(position, false);
        }

        public override IPoolableItem Pop(Vector3 position, bool handleAutomatic)
        {
            IPoolableItem result = Pop(handleAutomatic);

            result.Transform.position = position;

            return result;
        }

        public override IPoolableItem Pop(Vector3 position, Quaternion rotation)
        {
            return Pop(position, rotation, false);
        }

        public override IPoolableItem Pop(Vector3 position, Quaternion rotation, bool handleAutomatic)
        {
            IPoolableItem result = Pop(handleAutomatic);

            result.Transform.position = position;
            result.Transform.rotation = rotation;

            return result;
        }

        public override void Push(IPoolableItem item)
        {

            // ResetState clears the item's pool reference, so a pushed item stops returning itself
            // until it is popped with handleAutomatic again. Push does not check whether the item
            // is already queued, so pushing one item twice queues it twice.
            item.ResetState();

            item.Disable();

            _queue.Enqueue(item);
        }


        #endregion

        #region Private methods

        protected override IPoolableItem ReturnNewItem()
        {
            // With no prefab, each item is an empty GameObject carrying PoolableItem. Otherwise
            // the clone must carry a component that implements IPoolableItem.
            IPoolableItem poolableItem = _prefab != null ? Instantiate(_prefab.GameObject).GetComponent<IPoolableItem>() : HandleNullPrefab();

            // Parenting keeps the created items under the pool's transform in the scene hierarchy.
            if (_usePoolAsParent)
                poolableItem.Transform.SetParent(transform);

            return poolableItem;
        }

        protected override void Clean()
        {
            if (_queue == null)
                return;

            // Only queued items are destroyed, so items still handed out outlive the pool.
            foreach (var item in _queue)
                Destroy(item.GameObject);

            _queue.Clear();
        }

        protected override void OnDestroy()
        {

            base.OnDestroy();
        }

        #endregion


    }
}
