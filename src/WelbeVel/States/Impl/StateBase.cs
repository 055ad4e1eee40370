using WelbeVel.States.Api;

namespace WelbeVel.States.Impl
{
    /// <summary>
    /// A state that does nothing on entering or leaving until a subclass overrides it.
    /// </summary>
    public abstract class StateBase : IState
    {
        public virtual void Enter()
        {
        }

        public virtual void Exit()
        {
        }
    }
}
