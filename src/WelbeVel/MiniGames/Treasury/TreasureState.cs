namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// What the current chest of the carousel allows: nothing (an empty slot), opening, starting
    /// its unlock, waiting for another chest's unlock, or its own unlock timer running.
    /// </summary>
    public enum TreasureState
    {
        None,
        CanOpen,
        CanUnlock,
        UnlockInProgress,
        Unlocking
    }
}
