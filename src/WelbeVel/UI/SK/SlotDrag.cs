using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.UI.SK
{
	/// <summary>
	/// A slot that holds keys of item type T. Its trigger tells a dragged key when it enters or leaves
	/// the slot; the slot's rule says whether it takes the key, and it lays its keys out from its
	/// position: key i at PlacementOffset + i * MultiplePlacementOffset. A slot of a scroll list knows
	/// its list (SlotScroll) and the index of its item there.
	/// </summary>
	public class SlotDrag<T> : UIButton, KeyCollision
	{
		public KeyInteraction PooledInteraction
		{
			get; set;
		}

		[Tooltip("How many keys the slot takes.")]
		public int Capacity = 1;
		public Vector2 KeySize;
		public Vector3 PlacementOffset;
		public Vector3 MultiplePlacementOffset;
		[Tooltip("Keys of a slot in a scroll list are parented here, so they scroll with it.")]
		public Transform ScrollKeyParent;
		public SliderKeyScroll SlotScroll;
		public int ItemIndex;
		public KeyDrag<T> DisabledKey;
		public GameObject AvailableHighlight;

		protected List<KeyDrag<T>> _keys = new List<KeyDrag<T>>();

		protected virtual void Awake()
		{
			if (GetComponent<Collider2D>() == null)
			{
				BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
				box.size = ((RectTransform)transform).sizeDelta;
				box.isTrigger = true;
			}
		}

		void OnTriggerEnter2D(Collider2D p_col)
		{
			KeyDrag<T> key = p_col.GetComponent<KeyDrag<T>>();
			if (key != null)
				key.EnteringSlot(this);
		}

		void OnTriggerExit2D(Collider2D p_col)
		{
			KeyDrag<T> key = p_col.GetComponent<KeyDrag<T>>();
			if (key != null)
				key.LeavingSlot(this);
		}

		public List<KeyDrag<T>> GetKeys()
		{
			return _keys;
		}

		/// <summary>
		/// A key already in the slot stays; another is taken while the slot has room and refused
		/// when it is full.
		/// </summary>
		public virtual KeyInteraction CheckSlotProperties(KeyDrag<T> p_key, KeyDrag<T> p_otherKey)
		{
			return _keys.Contains(p_key) || _keys.Count < Capacity ? KeyInteraction.Attach : KeyInteraction.Reset;
		}

		public virtual void AddKey(KeyDrag<T> p_key)
		{
			if (!_keys.Contains(p_key))
				_keys.Add(p_key);
			p_key.CurSlot = this;
		}

		public virtual void RemoveKey(KeyDrag<T> p_key)
		{
			_keys.Remove(p_key);
			if (p_key.CurSlot == this)
				p_key.CurSlot = null;
		}

		public void SortLast(KeyDrag<T> p_key)
		{
			if (_keys.Remove(p_key))
				_keys.Add(p_key);
		}

		/// <summary>
		/// Moves every key but p_key to its place in the slot. With p_override keys that are not idle
		/// move too; with p_setLast the keys are drawn on top afterwards. The keys all start at once,
		/// so p_delay changes nothing.
		/// </summary>
		public virtual void RefreshKeys(float p_time, KeyDrag<T> p_key, bool p_override, bool p_setLast, float p_delay)
		{
			for (int i = 0; i < _keys.Count; i++)
			{
				if (_keys[i] != p_key)
					_keys[i].MoveToRefresh(this, p_time, i, p_override);
			}
			if (p_setLast)
				RefreshKeySiblingsAsLast();
		}

		public void RefreshKeySiblingsAsLast()
		{
			for (int i = 0; i < _keys.Count; i++)
				_keys[i].transform.SetAsLastSibling();
		}

		/// <summary>
		/// The key stays in the slot, put back in its place, but can no longer be dragged. A key
		/// attached to this slot later takes its place.
		/// </summary>
		public virtual void DisableKey(KeyDrag<T> p_key)
		{
			DisabledKey = p_key;
			p_key.SolveKeyParenting();
			p_key.SetKeyPositionOnSlot(this);
			p_key.enabled = false;
		}

		public virtual void AvailableEffect(bool p_available)
		{
			if (AvailableHighlight != null)
				AvailableHighlight.SetActive(p_available);
		}
	}
}
