using System;
using System.Collections.Generic;
using UnityEngine.UI;
using WelbeVel.UI.SK;

namespace WelbeVel.UI
{
	/// <summary>
	/// A slot widget of a SliderKeyScroll. It stands for the item at its index in the list and holds
	/// the key that shows it; when the list reuses the widget for another index, its key shows the
	/// item there. The widget keeps its prefab's size, so the element size is not applied here.
	/// </summary>
	public class UISlotSlider : SlotDrag<KeyItem>
	{
		public int GetIndex()
		{
			return ItemIndex;
		}

		public void InitialSetup(int p_index, List<KeyItem> p_items, UIKeySlider p_key, float p_elementSize, ScrollRect p_scrollRect)
		{
			SlotScroll = p_scrollRect.GetComponent<SliderKeyScroll>();
			ScrollKeyParent = p_key.transform.parent;
			ItemIndex = p_index;
			AddKey(p_key);
			p_key.SetKeyPositionOnSlot(this);
		}

		public void Setup(int p_index, List<KeyItem> p_items, float p_elementSize)
		{
			ItemIndex = p_index;
			for (int i = 0; i < _keys.Count; i++)
				_keys[i].SetItem(p_items[p_index]);
		}

		public void SetCallback(Action<UISlotSlider> p_callback)
		{
			onClick.AddListener(() => p_callback(this));
		}
	}
}
