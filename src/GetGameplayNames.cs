/// <summary>
/// Names of gameplay things in the current language, from the term table.
/// </summary>
public static class GetGameplayNames
{
    public static string GetLocationName(LocationID locationID)
    {
        return I2.Loc.ScriptLocalization.Get("Locations/" + locationID.ToString());
    }
}
