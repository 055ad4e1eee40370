namespace WelbeVel.UI
{
    /// <summary>
    /// How a RegistrationIDAttribute finds the object that lists the ids: by type, by tag or by name.
    /// </summary>
    public enum SearchType
    {
        ByType,
        ByTag,
        ByName
    }
}
