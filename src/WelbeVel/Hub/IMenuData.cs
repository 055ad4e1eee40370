namespace WelbeVel.Hub
{
    /// <summary>
    /// A page that shows the data of a hub building.
    /// </summary>
    public interface IMenuData
    {
        MenuBaseData MenuData { get; set; }
    }
}
