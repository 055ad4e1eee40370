/// <summary>
/// Holds the static methods that return the string lists of MultiSelectionPopup; the popup finds them
/// by name in the editor.
/// </summary>
public static class PropertyDrawersHelper
{
}
