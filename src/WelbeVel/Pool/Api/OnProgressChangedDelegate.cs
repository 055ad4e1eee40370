/*
 * Declares the serializable UnityEvent types that PoolBase exposes for wiring in the Unity
 * inspector. There are plain events for instantiation and cleanup, events carrying the item for
 * pop and push, and one event carrying the new debug state.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace WelbeVel.Pool.Api
{
    [Serializable]
    public class OnInstantiatedEvent : UnityEvent
    {
        
    }
    
    [Serializable]
    public class OnCleanedEvent : UnityEvent
    {
        
    }
    
    [Serializable]
    public class OnPoppedEvent : UnityEvent<IPoolableItem>
    {
        
    }
    
    [Serializable]
    public class OnPushedEvent : UnityEvent<IPoolableItem>
    {
        
    }
    
    [Serializable]
    public class OnDebugStateChangedEvent : UnityEvent<bool>
    {
        
    }
}
