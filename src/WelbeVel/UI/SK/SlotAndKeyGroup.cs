using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.UI.SK
{
	/// <summary>
	/// The keys and slots of one drag menu; its name is the menu's id. Keys out of a slot are parented
	/// here, tinted with Color while they move, and with UseEffect the slots in Group are lit up.
	/// </summary>
	public class SlotAndKeyGroup : MonoBehaviour
	{
		public Color Color = Color.white;
		public bool UseEffect;
		public List<UIButton> Group = new List<UIButton>();
	}
}
