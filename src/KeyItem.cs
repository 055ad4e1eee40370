using WelbeVel.UI.SK;

/// <summary>
/// An item shown by the keys of the slot-and-key lists; its sprite is the key's image.
/// </summary>
public class KeyItem : DragItemAbstract
{
}
