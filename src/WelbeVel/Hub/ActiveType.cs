namespace WelbeVel.Hub
{
    /// <summary>
    /// What the button of a shop list item offers: select an owned item, the level needed to buy
    /// it, or buying it.
    /// </summary>
    public enum ActiveType
    {
        Select,
        LevelRequired,
        Buy
    }
}
