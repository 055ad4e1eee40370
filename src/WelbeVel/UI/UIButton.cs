using UnityEngine.UI;

namespace WelbeVel.UI
{
	/// <summary>
	/// The game's button: a Button with its label.
	/// </summary>
	public class UIButton : Button
	{
		public Text Text;
		public bool Interactable { get; set; } = true;
	}
}
