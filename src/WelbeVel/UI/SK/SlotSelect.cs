namespace WelbeVel.UI.SK
{
	/// <summary>
	/// A slot whose keys can also be selected; the base of the item slots.
	/// </summary>
	public class SlotSelect<T> : SlotDrag<T>
	{
	}
}
