namespace WelbeVel.InfoScreens.Api
{
    /// <summary>
    /// A panel that the show and hide states show and hide.
    /// </summary>
    public interface IScreen
    {
        void Show();
        void Hide();
    }
}
