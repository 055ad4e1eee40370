using UnityEngine;
using WelbeVel.InfoScreens.Api;
using WelbeVel.States.Api;
using WelbeVel.States.Impl.Unity;

namespace WelbeVel.InfoScreens.Impl
{
    /// <summary>
    /// Responsible to show/hide the panels for the level end and ingame
    /// </summary>
    public class InfoScreenManager : StateMachineBase, IShowable
    {
        private static InfoScreenManager _instance;

        protected bool _isShowing;

        /// <summary>
        /// The panel that the show and hide states show and hide.
        /// </summary>
        public InfoScreen Screen;

        protected IState _showState;
        protected IState _hideState;

        /// <summary>
        /// Return InfoScreenManager instance 
        /// </summary>
        public static InfoScreenManager Instance { get { return _instance; } }

        public bool IsShowing { get { return _isShowing; } }

        /// <summary>
        /// The first instance wins. A later duplicate destroys its own GameObject and leaves
        /// _instance pointing at the first one.
        /// </summary>
        protected virtual void Awake()
        {
            if (_instance != null)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this;
            _showState = new ShowState(Screen);
            _hideState = new HideState(Screen);
        }

        public void Toggle()
        {
            if (!_isShowing)
            {
                Show();
            }

            else
            {
                Hide();
            }
        }

        public virtual void Show()
        {
            _isShowing = true;

            // This enters whatever state SetCurrentState last stored, the show state of Screen by default.
            SwitchState(_showState);
        }

        public virtual void Hide()
        {
            _isShowing = false;
            
            SwitchState(_hideState);
        }

        /// <summary>
        /// This only stores the state. It takes effect on the next Show, not immediately.
        /// </summary>
        public virtual void SetCurrentState(IState state)
        {
            _showState = state;
        }
    }
}
