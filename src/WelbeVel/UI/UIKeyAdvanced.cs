using WelbeVel.UI.SK;

namespace WelbeVel.UI
{
	/// <summary>
	/// A key of KeyItems with the full drag, hover and slot rules of KeyDrag; the base of the game's
	/// item keys.
	/// </summary>
	public class UIKeyAdvanced : KeyDrag<KeyItem>
	{
	}
}
