namespace WelbeVel.Notification
{
    /// <summary>
    /// The icon of a push notification; the lower-cased name is the Android icon resource.
    /// </summary>
    public enum IconType
    {
        DefaultIcon,
        TreasureIcon
    }
}
