using WelbeVel.UI.SK;

namespace WelbeVel.UI
{
	/// <summary>
	/// The key of a UISlotSlider; keyItem is its item.
	/// </summary>
	public class UIKeySlider : KeyDrag<KeyItem>
	{
		public KeyItem keyItem
		{
			get { return item; }
			set { SetItem(value); }
		}
	}
}
