namespace WelbeVel.UI
{
    /// <summary>
    /// A menu that refreshes itself when it is opened.
    /// </summary>
    public interface IMenuOpen
    {
        void MenuOpen();
    }
}
