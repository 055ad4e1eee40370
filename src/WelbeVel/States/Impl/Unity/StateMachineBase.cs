using UnityEngine;
using WelbeVel.States.Api;

namespace WelbeVel.States.Impl.Unity
{
    /// <summary>
    /// Holds one current state. Switching leaves the old state and enters the new one; null means no state.
    /// </summary>
    public class StateMachineBase : MonoBehaviour
    {
        protected IState _currentState;

        public virtual void SwitchState(IState state)
        {
            if (_currentState != null)
                _currentState.Exit();

            _currentState = state;

            if (_currentState != null)
                _currentState.Enter();
        }
    }
}
