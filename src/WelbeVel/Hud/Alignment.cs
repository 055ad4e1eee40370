namespace WelbeVel.Hud
{
    /// <summary>
    /// The screen edge an objective icon sits toward; its distance label goes on the opposite side.
    /// </summary>
    public enum Alignment
    {
        None,
        Left,
        Right,
        Top,
        Bottem,
    }
}
