namespace WelbeVel.States.Api
{
    /// <summary>
    /// A state of a StateMachineBase: entered when the machine switches to it, left when it switches away.
    /// </summary>
    public interface IState
    {
        void Enter();
        void Exit();
    }
}
