/*
 * A panel that can be shown, hidden or toggled, and reports whether it is showing.
 */
namespace WelbeVel.InfoScreens.Api
{
    public interface IShowable
    {
        bool IsShowing { get; }
        void Show();
        void Hide();
        void Toggle();
    }
}
