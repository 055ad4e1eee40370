using UnityEngine;

namespace WelbeVel.Pool.Api
{
    /// <summary>
    /// An item a pool keeps: the pool enables it on Pop and disables it on Push.
    /// </summary>
    public interface IPoolableItem
    {
        GameObject GameObject { get; }
        Transform Transform { get; }
        bool IsAlive { get; }

        void SetAutomaticState(bool state, IPool pool);
        void ResetState();
        void Enable();
        void Disable();
    }
}
