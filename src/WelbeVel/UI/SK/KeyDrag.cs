/*
 * A generic draggable UI key that records the slots and other keys it passes over during a pointer
 * drag, and sorts each one as accepted, rejected or needing a switch. On release it resolves the
 * most recent accepted entry, or failing that the most recent rejected one, into an attach, a
 * switch or a return to the start. Pointer down (DragKey) saves the start and enables the trigger
 * collider, DragUpdate promotes the state to Dragging, and pointer up (ReleaseDragKey) resolves or
 * resumes paused tweens. DOTween move tweens end in callbacks that call Refresh, which clears the
 * collision lists and sets the key back to Idle. Keys sitting in a scroll slot are cloned rather
 * than moved.
 */
namespace WelbeVel.UI.SK
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using DG.Tweening;

	/// <summary>
	/// Key component carrying one item of type T; the item drives its sprite and, through
	/// AttachToSlot, is added to a slot's scroll list.
	/// </summary>
	[AddComponentMenu("WelbeVel/UI/Button")]
	public class KeyDrag<T> : UIDraggable, KeyCollision, KeyDrag
	{
		/// <summary>
		/// Verdict stored on this key when another dragged key classifies it (Attach, Reset or
		/// Switch), and overwritten by MoveTo with the current tween's interaction; InitKey resets
		/// it to Undefined.
		/// </summary>
		public KeyInteraction PooledInteraction
		{
			get; set;
		}

		//KeyInteractions		
		
		[Tooltip("Set to -1 for default drop time.")]
		public float MoveTime = -1;
		[Space]
		public UnityEvent onDragAccepted;
		public UnityEvent onDragRejected;
		public UnityEvent onDragSwitchRequired;
		/// <summary>
		/// onPlacementAccepted fires in SolveAttachToSlot and SolveAttachToScrollSlot; the attach,
		/// reset, switch and refresh events fire from tween completion callbacks, after Refresh.
		/// </summary>
		public UnityEvent onPlacementAccepted;
		public UnityEvent onPlacementRejected;
		public UnityEvent onMove;
		public UnityEvent onAttach;
		public UnityEvent onReset;
		public UnityEvent onSwitch;
		public UnityEvent onRefresh;
		[RegistrationID]
		[SerializeField]
		public string DragMenuID;
		/// <summary>
		/// Offsets written onto the two colliders at the end of SetColliders.
		/// </summary>
		public Vector2 myCollOffset;
		public Vector2 incomeDetectionCollOffset;
		public SlotDrag<T> CurSlot;
		protected BoxCollider2D incomeDetectionColl;

		/// <summary>
		/// DragKey captures a new start position and slot only while this is true; Refresh sets it
		/// back to true.
		/// </summary>
		bool destinationReached = true; //dynamic hitsreaction
		public bool HasLeftStartArea;
		Vector3 startPosition;
		SlotDrag<T> startSlot;
		/// <summary>
		/// Targets are appended in hover order and may repeat; SolveDragInteraction uses only the
		/// last entry of each list. Refresh clears both.
		/// </summary>
		public List<KeyCollision> AcceptedCollisions = new List<KeyCollision>();
		public List<KeyCollision> RejectedCollisions = new List<KeyCollision>();
		/// <summary>
		/// GetSlotInteraction checks this list first and, on a hit, reuses the slot's stored
		/// PooledInteraction instead of asking the slot again; PoolRefresh empties it.
		/// </summary>
		public List<KeyCollision> PooledCollisions = new List<KeyCollision>();


		/// <summary>
		/// Cleared at the start of every drag; when set at release, an accepted slot leads to
		/// SolveSwitchingWithKey instead of an attach.
		/// </summary>
		public KeyDrag<T> KeyToSwitchWith;
		public bool AllowSwitch = true;
		protected Vector2 KeySize;
		public Sprite keySprite;
		public Tween _moveTween;
		public Tween _scaleTween;
		public Vector2 MoveSize;
		protected KeyState _keyState;
		public int CurIndex = -1;

		

		//KeySettings
		public bool inScroll;
		public bool Reserving;
		protected Image defaultImage;

		/// <summary>
		/// Start position and slot used by ResetPosition to send the key back when a drop is not
		/// accepted.
		/// </summary>
		Vector3 StartPosition;
		SlotDrag<T> StartSlot;
		protected bool _usedSimulatedReleaseDragKey;
		KeyDrag<T> bufferedKey;
		KeyCollision lastAcceptedCollision;
		bool exclude;
		/// <summary>
		/// Set to this key in DragKey and cleared by ExitedByKey; EnteringKey reads it to allow
		/// hover checks only while this key is being dragged.
		/// </summary>
		UIDraggable curDragable;

		protected override void Awake()
		{
			// The sprite is read before base.Awake, so Graphic must already hold an Image here; a
			// Graphic of any other type makes the cast throw.
			keySprite = ((Image)Graphic).sprite;
			Debug.Log("The key image stored is: " + (keySprite != null ? keySprite.name : "none"));
			base.Awake();
			InitKey();
		}

		/// <summary>
		/// Runs after base.Awake. It caches the Target's unscaled sizeDelta as KeySize, the
		/// fallback size later used by ScaleTo, SetKeySizeOnSlot and ResizeItemImage.
		/// </summary>
		protected virtual void InitKey()
		{
			defaultColor = new Color(255f, 2555f, 255f, 1f);
			if (MoveTime == -1)
			{
				MoveTime = SlotAndKeyManager.Instance.DefaultMoveTime;
			}
			PooledInteraction = KeyInteraction.Undefined;
			AcceptedCollisions.Clear();
			RejectedCollisions.Clear();
			KeySize = ((RectTransform)Target).sizeDelta;
			InitiateItemImage();
		}

		/// <summary>
		/// Subscriptions are paired with the removals in OnDisable, so a disabled key no longer
		/// receives drag or pool refresh broadcasts.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			EventManager.OnKeyDrag += onKeyDrag;
			EventManager.OnKeyPoolRefresh += PoolRefresh;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			EventManager.OnKeyDrag -= onKeyDrag;
			EventManager.OnKeyPoolRefresh -= PoolRefresh;
			// Disabling the key also drops any selection it holds.
			Deselect();
		}

        /// <summary>
        /// Ensures Target has two trigger BoxCollider2D components: the larger becomes myColl, used
        /// while dragging, and the smaller becomes incomeDetectionColl. It returns early once both
        /// are assigned, so later calls from ResizeItemImage do not resize them. Sizes come from
        /// this transform's sizeDelta, full size and a tenth of it.
        /// </summary>
        protected override void SetColliders()
        {
			if (myColl != null && incomeDetectionColl != null) {
				return;
			}
			//setup the colliders for all items in this key with a box collider for '--- easy calculations
			GameObject targetObject = Target.gameObject;
			BoxCollider2D[] boxCollider2Ds = targetObject.GetComponents<BoxCollider2D>();
			RectTransform rectTransform = transform as RectTransform;
			Vector2 standardSize = rectTransform.sizeDelta;
			Vector2 middleSize = rectTransform.sizeDelta * 0.1f;

			if (boxCollider2Ds.Length == 0)
			{
				BoxCollider2D bigBox = targetObject.AddComponent<BoxCollider2D>();
				BoxCollider2D smallBox = targetObject.AddComponent<BoxCollider2D>();
				bigBox.size = standardSize;
				smallBox.size = middleSize;
				myColl = bigBox;
				incomeDetectionColl = smallBox;
			}
			else if (boxCollider2Ds.Length == 1)
			{
				BoxCollider2D notYetDefined = targetObject.AddComponent<BoxCollider2D>();
				// The single existing collider is compared with the tenth-size area. Example: a
				// 100x50 rect gives a middle size of 10x5 (area 50); an existing 8x4 collider
				// (area 32) is smaller, so it becomes incomeDetectionColl and the new one gets
				// 100x50 and becomes myColl.
				bool existingIsSmaller = boxCollider2Ds[0].size.x * boxCollider2Ds[0].size.y < middleSize.x * middleSize.y;
				notYetDefined.size = existingIsSmaller ? standardSize : middleSize;
				myColl = existingIsSmaller ? notYetDefined : boxCollider2Ds[0];
				incomeDetectionColl = existingIsSmaller ? boxCollider2Ds[0] : notYetDefined;
			}
			else if (boxCollider2Ds.Length == 2)
			{
				if (boxCollider2Ds[0].size.x * boxCollider2Ds[0].size.y == boxCollider2Ds[1].size.x * boxCollider2Ds[1].size.y)			
				{
				}
				// With equal areas firstIsSmaller is false, so the first collider becomes myColl
				// and the second incomeDetectionColl.
				bool firstIsSmaller = boxCollider2Ds[0].size.x * boxCollider2Ds[0].size.y < boxCollider2Ds[1].size.x * boxCollider2Ds[1].size.y; 
				myColl = boxCollider2Ds[firstIsSmaller ? 1 : 0];				
				incomeDetectionColl = boxCollider2Ds[firstIsSmaller ? 0 : 1];
			}
			

			//setup colliders
			myColl.enabled = false;
			myColl.isTrigger = true;
			myColl.offset = myCollOffset;

			//setup rigidBody
			Rigidbody2D rb = GetComponent<Rigidbody2D>();
			if (rb == null)
			{
				rb = Target.gameObject.AddComponent<Rigidbody2D>();
			}
			// Kinematic, so only the tweens and drag code move the key, never physics forces.
			rb.isKinematic = true;
			rb.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
			rb.constraints = RigidbodyConstraints2D.None;

			//setup second collider
			incomeDetectionColl.enabled = false;
			incomeDetectionColl.isTrigger = true;
			incomeDetectionColl.offset = incomeDetectionCollOffset;
        }

        /// <summary>
        /// An explicit id is used as given. An empty id is replaced by the manager's first
        /// registered name only when a SlotAndKeyManager exists in the scene, and stays empty
        /// otherwise. Parenting is then solved against the new slot, and a p_moveTime of -1 keeps
        /// the current MoveTime.
        /// </summary>
        public virtual void SetupKey(string p_dragID = "", SlotDrag<T> p_SlotToSpawnOn = null, float p_moveTime = -1)
		{
			DragMenuID = p_dragID != string.Empty || FindObjectOfType<SlotAndKeyManager>() == null ? p_dragID : SlotAndKeyManager.Instance.Names[0];
			CurSlot = p_SlotToSpawnOn;
			SolveKeyParenting();
			if (p_moveTime != -1)
				MoveTime = p_moveTime;
		}

		public virtual void SetupDragControls(bool p_useDragControls)
		{
			UseDragControls = p_useDragControls;
		}

		public virtual void SetupSelectControls(int p_ClicksNeededToSelect = -1, float p_maxTimeBetweenclicks = -1, bool p_useClickControls = true)
		{
			
		}

		public KeyState GetKeyState()
		{
			return _keyState;
		}

		public virtual float Getweight()
		{
			return 1;
		}

		/// <summary>
		/// Prefers the current slot's scroll container and falls back to the group transform for
		/// DragMenuID; if neither exists, the parent is left unchanged.
		/// </summary>
		public virtual void SolveKeyParenting()
		{
			if (ParentToScroll())
				return;
			ParentToGroup();
		}

		public virtual bool ParentToGroup()
		{
			SlotAndKeyGroup group = SlotAndKeyManager.Instance.GetGroup(DragMenuID);
			if (group == null)
			{
				return false;
			}
			var groupTransform = group.transform;
			if (transform.parent != groupTransform)
			{
				// SetParent without a second argument keeps the world position, so reparenting
				// does not make the key jump on screen.
				transform.SetParent(groupTransform);
			}
			inScroll = false;
			return true;
		}

		public virtual bool ParentToScroll()
		{
			if (CurSlot == null)
			{
				return false;
			}
			Transform scrollTransform = CurSlot.ScrollKeyParent;
			if (scrollTransform == null)
			{
				return false;
			}
			if (transform.parent != scrollTransform)
			{
				transform.SetParent(scrollTransform, true);
			}
			inScroll = true;
			return true;
		}

		/// <summary>
		/// Only reports whether a group exists for DragMenuID; the parent is left as it is.
		/// </summary>
		public virtual bool ParentToVoid()
		{
			SlotAndKeyGroup group = SlotAndKeyManager.Instance.GetGroup(DragMenuID);
			if (group == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Item-side veto used first by GetSlotInteraction; the base returns Attach so the slot
		/// decides. Overrides can return Reset or Destroy to short-circuit.
		/// </summary>
		public virtual KeyInteraction CheckItemProperties(bool p_itemRestrictionCheck = true)
		{
			return KeyInteraction.Attach;
		}

		#region base Button
		/// <summary>
		/// Click checks run before DragKey pauses tweens and records the drag start, and both run
		/// before the base handler.
		/// </summary>
		public override void OnPointerDown(PointerEventData eventData)
		{
			CheckForClickInputs();
			DragKey();
			base.OnPointerDown(eventData);
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			ReleaseDragKey();
			base.OnPointerUp(eventData);
		}
		#endregion

		/// <summary>
		/// Pausing rather than killing the tweens lets a plain click resume them in ReleaseDragKey.
		/// A key grabbed while destinationReached is false keeps its earlier start position and
		/// slot.
		/// </summary>
		protected virtual void DragKey()
		{
			if (!UseDragControls)
			{
				return;
			}
			_moveTween.Pause();
			_scaleTween.Pause();

			if (destinationReached)
			{
				StartPosition = Target.transform.position;
				StartSlot = CurSlot;
			}
			KeyToSwitchWith = null;
			destination = null;
			HasLeftStartArea = false;
			myColl.enabled = true;
			exclude = true;
			curDragable = this;
			// Broadcasts the drag start for this DragMenuID to every key subscribed through
			// OnKeyDrag.
			EventManager.KeyDrag(DragMenuID, true);

			if (onBeginDrag != null)
				onBeginDrag.Invoke();
		}

		/// <summary>
		/// A fake release bypasses UseDragControls and forces resolution even when the drag
		/// threshold was never reached. A real release of a key still Idle, which is a click, just
		/// resumes the tweens paused in DragKey.
		/// </summary>
		protected virtual void ReleaseDragKey(bool p_fakeRelease = false)
		{
			if (!UseDragControls && !p_fakeRelease)
			{
				return;
			}
			myColl.enabled = false;
			exclude = false;
			EventManager.KeyDrag(DragMenuID, false);

			if (_keyState == KeyState.Dragging || p_fakeRelease)
			{
				SolveDragInteraction();
			}
			else
			{
				_moveTween.Play();
				_scaleTween.Play();
			}
		}

		protected virtual void CheckForClickInputs()
		{

		}

		public void EnteringSlot(SlotDrag<T> p_slot)
		{
			SolveHover(p_slot);
		}
		public void LeavingSlot(SlotDrag<T> p_slot)
		{
			CollisionPooled(p_slot);
		}
		public void EnteringKey(KeyDrag<T> p_key)
		{
			KeyDrag<T> key = curDragable as KeyDrag<T>;
			if (key != null && key.GetKeyState() == KeyState.Dragging)
				SolveHover(p_key);
		}
		public void LeavingKey(KeyDrag<T> p_key)
		{
			CollisionPooled(p_key);
		}

		/// <summary>
		/// Re-entering the start slot before the drag threshold is reached only re-sorts the slot's
		/// keys. Destroy records nothing; other interaction values send the key toward its last
		/// tween destination.
		/// </summary>
		protected virtual void SolveHover(SlotDrag<T> p_slot)
		{
			bool isTheSameSlot = p_slot == StartSlot;
			if (isTheSameSlot && _keyState == KeyState.Idle)
			{
				p_slot.RefreshKeySiblingsAsLast();
				return;
			}
			switch (GetSlotInteraction(p_slot))
			{
				case KeyInteraction.Attach:
					CollisionAccepted(p_slot);
					break;
				case KeyInteraction.Reset:
					CollisionRejected(p_slot);
					break;
				case KeyInteraction.Switch:
					CollisionAcceptedSwitchRequired(p_slot);
					break;
				case KeyInteraction.Destroy:
					break;
				default:
					MoveTo((Vector3)destination, KeyInteraction.Undefined, MoveTime);
					break;
			}
		}
		/// <summary>
		/// A hovered key is judged by the slot it sits in, with that key passed as p_otherKey, but
		/// the key itself is what gets recorded, so release resolves it back to its slot.
		/// </summary>
		protected virtual void SolveHover(KeyDrag<T> p_key)
		{
			SlotDrag<T> slot = p_key.CurSlot;
			if (slot != null)
			{
				switch (GetSlotInteraction(slot, p_key))
				{
					case KeyInteraction.Attach:
						CollisionAccepted(p_key);
						break;
					case KeyInteraction.Reset:
						CollisionRejected(p_key);
						break;
					case KeyInteraction.Switch:
						CollisionAcceptedSwitchRequired(p_key);
						break;
					case KeyInteraction.Destroy:
						break;
					default:
						break;
				}
			}
			else
			{
				// Keys without a slot go through GetNoSlotKeyInteraction, which in the base
				// returns Reset, so they are always recorded as rejections unless overridden.
				Debug.LogError("Floating keys are not supported.");
				switch (GetNoSlotKeyInteraction(p_key))
				{
					case KeyInteraction.Attach:
						CollisionAccepted(p_key);
						break;
					case KeyInteraction.Reset:
						CollisionRejected(p_key);
						break;
					case KeyInteraction.Switch:
						CollisionAcceptedSwitchRequired(p_key);
						break;
					default:
						break;
				}
			}
		}



		/// <summary>
		/// Order of decision: a pooled verdict already stored on the slot, then the item's own
		/// check, then the slot's check. Item Reset and Destroy return at once, and item Switch
		/// wins unless the slot says Reset. Example: item Attach with slot Switch returns Switch.
		/// </summary>
		public virtual KeyInteraction GetSlotInteraction(SlotDrag<T> p_slotToInteractWith, KeyDrag<T> p_otherKey = null, bool p_forceSwitch = false)
		{
			if (PooledCollisions.Count > 0 && PooledCollisions.Contains(p_slotToInteractWith))
			{
				return p_slotToInteractWith.PooledInteraction;
			}
			KeyInteraction itemInteraction = CheckItemProperties();
			switch (itemInteraction)
			{
				case KeyInteraction.Attach:
					break;
				case KeyInteraction.Reset:
					return KeyInteraction.Reset;
				case KeyInteraction.Switch:
					Debug.LogError("Careful!!!, the ItemProperties returns switch! ");
					if (p_slotToInteractWith.CheckSlotProperties(this, p_otherKey) != KeyInteraction.Reset)
					{
						return itemInteraction;
					}
					break;
				case KeyInteraction.Refresh:
					Debug.LogError("No support for Itemproperties returning Refresh. Proceeds as usual.");
					break;
				case KeyInteraction.Drop:
					Debug.LogError("No support for Itemproperties returning Drop. Proceeds as usual.");
					break;
				case KeyInteraction.Undefined:
					Debug.LogError("No support for Itemproperties returning Undefined. Proceeds as usual.");
					break;
				case KeyInteraction.Destroy:
					return itemInteraction;
				default:
					break;
			}
			return p_slotToInteractWith.CheckSlotProperties(this, p_otherKey);
		}
		public virtual KeyInteraction GetNoSlotKeyInteraction(KeyDrag<T> p_key, bool p_forceSwitch = false)
		{
			return KeyInteraction.Reset;
		}

		/// <summary>
		/// Duplicates are allowed; re-entering the same target appends it again so it stays the
		/// last, most recent entry. The target's PooledInteraction records the verdict.
		/// </summary>
		void CollisionAccepted(KeyCollision p_collision)
		{
			Debug.Log("Accepted: " + p_collision.ToString());
			AcceptedCollisions.Add(p_collision);
			p_collision.PooledInteraction = KeyInteraction.Attach;
			if (onDragAccepted != null)
				onDragAccepted.Invoke();
		}
		void CollisionRejected(KeyCollision p_collision)
		{
			RejectedCollisions.Add(p_collision);
			p_collision.PooledInteraction = KeyInteraction.Reset;
			if (onDragRejected != null)
				onDragRejected.Invoke();
		}
		void CollisionAcceptedSwitchRequired(KeyCollision p_collision)
		{
			AcceptedCollisions.Add(p_collision);
			p_collision.PooledInteraction = KeyInteraction.Switch;
			if (onDragSwitchRequired != null)
				onDragSwitchRequired.Invoke();
		}
		void CollisionPooled(KeyCollision p_collision)
		{
			if (!PooledCollisions.Contains(p_collision))
			{
				PooledCollisions.Add(p_collision);
			}
			if (PooledCollisions.Contains(p_collision))
			{
				PooledCollisions.Remove(p_collision);
			}
		}

		/// <summary>
		/// Priority is last accepted, then last rejected, then the pending tween destination when
		/// the manager is Stubborn, then ResetPosition. Example: accepted [slotA, keyB] resolves
		/// keyB's slot.
		/// </summary>
		protected virtual void SolveDragInteraction()
		{
			int acceptedCollCount = AcceptedCollisions.Count;
			if (acceptedCollCount > 0)
			{
				SolveAcceptedCollision(AcceptedCollisions[acceptedCollCount - 1]);
			}
			else
			{
				int rejectCollisionCount = RejectedCollisions.Count;
				if (rejectCollisionCount > 0)
				{
					SolveRejectedCollision(RejectedCollisions[rejectCollisionCount - 1]);
				}
				else
				{
					if (SlotAndKeyManager.Instance.Stubborn && destination != null)
						MoveTo((Vector3)destination, KeyInteraction.Undefined, MoveTime);					
					else
						ResetPosition();
				}
			}
		}
		/// <summary>
		/// A key target stands for the slot it sits in; a pending KeyToSwitchWith turns an accepted
		/// slot into a switch instead of an attach.
		/// </summary>
		void SolveAcceptedCollision(KeyCollision p_keyOrSlot)
		{
			KeyDrag<T> key = p_keyOrSlot as KeyDrag<T>;
			SlotDrag<T> slot;
			if (key != null)
			{
				slot = key.CurSlot;
			}
			else
			{
				slot = p_keyOrSlot as SlotDrag<T>;
			}
			if (slot != null)
			{
				if (KeyToSwitchWith == null)
				{
					SolveAttachToSlot(slot);
				}
				else
				{
					SolveSwitchingWithKey(KeyToSwitchWith);
				}
			}
			else
			{
				SolveAttachToNoSlot(key.transform.position);
			}
		}
		/// <summary>
		/// A rejected key or slot sends the key through SolveRejectFromSlot; a target with no slot
		/// uses SolveRejectFromNoSlot. Both end in ResetPosition in this class.
		/// </summary>
		void SolveRejectedCollision(KeyCollision p_keyOrSlot)
		{
			KeyDrag<T> key = p_keyOrSlot as KeyDrag<T>;
			SlotDrag<T> slot;
			if (key != null)
			{
				slot = key.CurSlot;
			}
			else
			{
				slot = p_keyOrSlot as SlotDrag<T>;
			}
			if (slot != null)
			{
				SolveRejectFromSlot(slot);
			}
			else
			{
				SolveRejectFromNoSlot();
			}
		}

		protected void onKeyDrag(string p_dragMenuId, bool p_drag)
		{
		}

		public virtual void OnTriggerEnter2D(Collider2D p_col)
		{

		}
		public virtual void OnTriggerExit2D(Collider2D _col)
		{

		}

		/// <summary>
		/// Looks on the collider's own object first, then on it and its children, so keys nested
		/// under a collider holder are still found.
		/// </summary>
		protected virtual KeyDrag<T> GetDragKeyFromCollider(Collider2D _col)
		{
			
			KeyDrag<T> dragKey = _col.transform.GetComponent<KeyDrag<T>>();
			if (dragKey == null)
			{
				dragKey = _col.transform.GetComponentInChildren<KeyDrag<T>>();
			}
			return dragKey;
		}

		/// <summary>
		/// Runs on the key being entered; with no argument it uses curDragable. Only keys sharing
		/// this DragMenuID are forwarded, and the classification itself is done by the dragged key
		/// in EnteringKey.
		/// </summary>
		protected virtual void EnteredByKey(KeyDrag<T> p_key = null)
		{
			if (p_key == null)
			{
				p_key = curDragable as KeyDrag<T>;
			}
			if (p_key != null)
			{
				if (CurSlot == null)
				{
					Debug.LogError("Cannot accept a key if this key has no slot.");
				}
				if (p_key != null && (DragMenuID == p_key.DragMenuID))
				{
					if (p_key.CurSlot == this)
					{
						
					}
					p_key.EnteringKey(this);
				}
			}
			else
			{
				Debug.LogError("This is not a key.");
			}
		}
		/// <summary>
		/// Returns at once when no drag is tracked; otherwise it forwards the exit to the dragged
		/// key and clears curDragable so a second exit is ignored.
		/// </summary>
		protected virtual void ExitedByKey(KeyDrag<T> p_key = null)
		{
			if (curDragable == null)
			{
				return;
			}
			if (p_key == null)
			{
				p_key = curDragable as KeyDrag<T>;
			}
			if (p_key != null)
			{
				if (p_key.CurSlot == this)
				{
					p_key.HasLeftStartArea = true;
				}
				p_key.LeavingKey(this);
				curDragable = null;
			}
		}

		/// <summary>
		/// Empty selection and interaction hooks for subclasses; the base class reacts to none of
		/// them.
		/// </summary>
		public virtual void SolveSelectInteraction() { }
		public virtual void SolveSelectInteraction(UIButton p_button = null) { }
		public virtual void SolveDeselectInteraction(List<KeyDrag<T>> p_keys, List<SlotDrag<T>> p_slots) { }
		public virtual void SolveSlotSelectInteraction(SlotDrag<T> p_slot) { }
		public virtual void SolveSlotSelectInteraction(List<SlotDrag<T>> p_slots) { }
		public virtual void SolveSlotDeselectInteraction(List<SlotDrag<T>> p_slots) { }

		public virtual void SolveKeySelectInteraction(KeyDrag<T> p_key) { }
		public virtual void SolveKeySelectInteraction(List<KeyDrag<T>> p_keys) { }
		public virtual void SolveKeyDeselectInteraction(List<KeyDrag<T>> p_keys) { }

		public virtual void SolveKeyInteraction(KeyDrag<T> p_key) { }
		public virtual void SolveSlotInteraction(SlotDrag<T> p_slot) { }

		public virtual void Select() { }
        public virtual void Deselect() { }

		/// <summary>
		/// The position is not used; a drop with no slot always returns the key to its start.
		/// </summary>
		public void SolveAttachToNoSlot(Vector3 p_pos)
		{
			ResetPosition();
		}
		public void SolveRejectFromNoSlot()
		{
			ResetPosition();
		}

		/// <summary>
		/// A switch in this class is handled as a rejection from the other key's slot, which ends
		/// in ResetPosition.
		/// </summary>
		public virtual void SwitchWithKey(KeyDrag<T> p_keytoSwitchWith)
		{
			SolveRejectedCollision(p_keytoSwitchWith.CurSlot);
		}

		public virtual void SingleSwitchWithKey(SlotDrag<T> p_slotToAttachTo, int p_index, bool p_sameSlot, T item)
		{

		}

		public virtual void SolveAttachToSlot(SlotDrag<T> p_slotToAttachTo)
		{
			// A tile that sits in a scroll slot is never moved out. A copy is attached to another
			// slot instead, and this tile is disabled in place.
			if (CurSlot != null && CurSlot.SlotScroll != null && p_slotToAttachTo != CurSlot) {

				SolveAttachToScrollSlot(p_slotToAttachTo);
				return;
			}
			if (onPlacementAccepted != null)
			{
				onPlacementAccepted.Invoke();
			}
			if (p_slotToAttachTo == CurSlot)
			{
				CurSlot.SortLast(this);
				CurSlot.RefreshKeys(MoveTime, null, true, true, 0f);
				
			}
			else
			{
				// Removal comes first so the old slot refreshes without this key before the new
				// slot adds it.
				RemoveFromSlot();
				AttachToSlot(p_slotToAttachTo);
			}
        }

		/// <summary>
		/// The clone is created under the same parent and takes over the attach and the selection,
		/// while the original stays disabled in its scroll slot through DisableKey. Unity runs the
		/// clone's Awake during Instantiate, so it arrives already initialised.
		/// </summary>
		public virtual void SolveAttachToScrollSlot(SlotDrag<T> p_slotToAttachTo)
		{
			if (onPlacementAccepted != null)
			{
				onPlacementAccepted.Invoke();
			}

			KeyDrag<T> newKey = Instantiate(this, transform.parent);
			newKey.AttachToSlot(p_slotToAttachTo);
			CurSlot.DisableKey(this);
			newKey.Select();
			Deselect();
		}

		/// <summary>
		/// A disabled placeholder left in the target slot is destroyed and its name passed to this
		/// key. AddKey, the scroll list insertion at the slot's ItemIndex and RefreshKeys all run
		/// before MoveToAttach, whose index of -1 resolves to the last position in the slot.
		/// </summary>
		public virtual void AttachToSlot(SlotDrag<T> p_slotToAttachTo)
		{
			var dk = p_slotToAttachTo.DisabledKey;
			if (dk != null)
			{
				var name = dk.name;
				Destroy(p_slotToAttachTo.DisabledKey.gameObject);
				this.name = name;
			}

			p_slotToAttachTo.AddKey(this);
			if (p_slotToAttachTo.SlotScroll != null)
			{
				p_slotToAttachTo.SlotScroll.AddItem(item, p_slotToAttachTo.ItemIndex);
			}
			p_slotToAttachTo.RefreshKeys(MoveTime, this, false, false, -1f);
			MoveToAttach(p_slotToAttachTo);
		}

		/// <summary>
		/// No-op for a key with no slot; otherwise the remaining keys are refreshed so they close
		/// the gap.
		/// </summary>
		protected virtual void RemoveFromSlot()
		{
			if (CurSlot == null)
			{
				return;
			}
			var slot = CurSlot;
			slot.RemoveKey(this);

			slot.RefreshKeys(MoveTime, null, false, false, -1f);
		}

		public virtual void SolveRejectFromSlot(SlotDrag<T> p_slotToRejectFrom)
		{
			ResetPosition();
		}

		public virtual void SolveSwitchingWithKey(KeyDrag<T> p_keyToSwitchWith)
		{
			
		}

		public virtual void SolveSwitchingSlot(SlotDrag<T> p_slotToAttachTo, KeyDrag<T> p_KeyToSwitchWith = null)
		{

		}

		public virtual void SwitchWithSlot(KeyDrag<T> p_slot, int p_index)
		{

		}


		public virtual void AttachToNothing(Vector3 p_position)
		{

		}

		/// <summary>
		/// Example: a tween started at realtime 10.0 s with duration 0.3 returns 0.2 at 10.1 s; the
		/// result goes negative once the tween has ended.
		/// </summary>
		public virtual float GetLeftoverTime()
		{
			return tweenStart + usedDuration - Time.realtimeSinceStartup;
		}
		/// <summary>
		/// Kill(false) does not complete the tweens, so OnAttach, OnReset and the other completion
		/// callbacks, and the Refresh inside them, do not run.
		/// </summary>
		public void KillTweens()
		{
			_moveTween.Kill(false);
			_scaleTween.Kill(false);
			_celebrate.Kill(false);
		}

		#region MouseTweening
		/// <summary>
		/// Starting a move clears the colour effect and kills the previous move tween without
		/// completing it, so that tween's callback is skipped. A Refresh move leaves _keyState
		/// unchanged, which keeps refreshed idle keys Idle. The duration field keeps the raw
		/// argument, -1 included, while usedDuration stores the resolved value that GetLeftoverTime
		/// reads.
		/// </summary>
		public virtual void MoveTo(Vector3 p_position, KeyInteraction p_interaction, float p_duration = -1, bool p_setLast = true)
		{
			ApplyEffect(false);
			if (p_setLast)
				Target.SetAsLastSibling();
			if (p_interaction != KeyInteraction.Refresh)
				_keyState = KeyState.TweenMoving;
			timeWhenMoving = Time.unscaledTime;
			duration = p_duration;
			destination = p_position;
			if (p_duration == -1)
			{
				p_duration = MoveTime;
			}
			_moveTween.Kill(false);
			PooledInteraction = p_interaction;

			switch (p_interaction)
			{
				case KeyInteraction.Attach:
					_moveTween = Target.DOMove((Vector3)destination, p_duration).OnComplete(OnAttach);
					break;
				case KeyInteraction.Reset:
					_moveTween = Target.DOMove((Vector3)destination, p_duration).OnComplete(OnReset);
					break;
				case KeyInteraction.Switch:
					_moveTween = Target.DOMove((Vector3)destination, p_duration).OnComplete(OnSwitch);
					break;
				case KeyInteraction.Refresh:
					_moveTween = Target.DOMove((Vector3)destination, p_duration).OnComplete(OnRefresh);
					break;
				case KeyInteraction.Drop:
					_moveTween = Target.DOMove((Vector3)destination, p_duration).OnComplete(OnDrop);
					break;
				// Undefined moves finish through OnRefresh, like Refresh moves.
				case KeyInteraction.Undefined:
					_moveTween = Target.DOMove((Vector3)destination, p_duration).OnComplete(OnRefresh);
					break;
				default:
					Debug.LogError("Requires an interaction type.");
					break;
			}
			tweenStart = Time.realtimeSinceStartup;
			usedDuration = p_duration;

            if (onMove != null)
            {
                onMove.Invoke();
            }
        }

		/// <summary>
		/// The key is moved under the group first so the tween runs outside any scroll container;
		/// Refresh later reparents it through SolveKeyParenting.
		/// </summary>
		public virtual void ScaleMoveToSlot(SlotDrag<T> p_slot, KeyInteraction p_interaction, float p_duration = -1, int p_index = -1, bool p_setLast = false)
		{
			ParentToGroup();
            MoveToSlot(p_slot, p_interaction, p_duration, p_index, p_setLast);
			ScaleTo(p_slot.KeySize, p_duration);
		}

		/// <summary>
		/// Index -1 means the last key position in the slot. Example: slot at (0,0,0) with
		/// PlacementOffset (0,10,0), MultiplePlacementOffset (5,0,0) and index 2 gives (10,10,0).
		/// The local destination hides the field, which MoveTo then sets.
		/// </summary>
		public virtual void MoveToSlot(SlotDrag<T> p_slot, KeyInteraction p_interaction, float p_duration = -1, int p_index = -1, bool p_setLast = false)
		{
			if (p_index == -1)
			{
				p_index = p_slot.GetKeys().Count - 1;
			}
			Vector3 destination = p_slot.transform.position + p_slot.PlacementOffset + p_index * p_slot.MultiplePlacementOffset;
			MoveTo(destination, p_interaction, p_duration, p_setLast);
			index = p_index;
		}

		/// <summary>
		/// Uniform scale takes the larger of the two axis ratios, so the key covers the slot's key
		/// size. Example: from 100x50 to 80x60 gives 0.8 and 1.2, so 1.2. A non-positive axis in
		/// the target falls back to the cached KeySize, and Vector2.zero skips scaling.
		/// </summary>
		public virtual void ScaleTo(Vector2 p_preferedSize, float p_duration)
		{
			if (p_preferedSize == Vector2.zero)
			{
				return;
			}
			_scaleTween.Kill(false);
			Vector2 to = p_preferedSize;
			Vector2 from = ((RectTransform)Target).sizeDelta;
			float defaultScale = transform.localScale.x;
			if (to == from)
			{
				return;
			}
			else if (to.x <= 0 || to.y <= 0)
			{
				float xScale2 = KeySize.x / from.x;
				float yScale2 = KeySize.y / from.y;
				defaultScale = xScale2 < yScale2 ? yScale2 : xScale2;
			}
			else
			{
				float xScale = to.x / from.x;
				float yScale = to.y / from.y;
				defaultScale = xScale < yScale ? yScale : xScale;
			}
			_scaleTween = Target.DOScale(defaultScale, p_duration);
		}

		/// <summary>
		/// Places the key at once, without a tween, using the stored index; converting to Vector2
		/// sets z to 0.
		/// </summary>
		public virtual void SetKeyPositionOnSlot(SlotDrag<T> p_slot = null)
		{
			if (p_slot == null)
			{
				p_slot = CurSlot;
			}
			Vector3 location = p_slot.transform.position + p_slot.PlacementOffset + index * p_slot.MultiplePlacementOffset;
			transform.position = new Vector2(location.x, location.y);
		}

		/// <summary>
		/// Same ratio rule as ScaleTo, applied at once. Because there is no zero check, a slot
		/// KeySize of zero takes the KeySize fallback branch.
		/// </summary>
		public virtual void SetKeySizeOnSlot(SlotDrag<T> p_slot = null)
		{
			if (p_slot == null)
			{
				p_slot = CurSlot;
			}
			Vector2 to = p_slot.KeySize;
			Vector2 from = ((RectTransform)Target).sizeDelta;
			float defaultScale = transform.localScale.x;
			if (to == from)
			{
				return;
			}
			else if (to.x <= 0 || to.y <= 0)
			{
				float xScale2 = KeySize.x / from.x;
				float yScale2 = KeySize.y / from.y;
				defaultScale = xScale2 < yScale2 ? yScale2 : xScale2;
			}
			else
			{
				float xScale = to.x / from.x;
				float yScale = to.y / from.y;
				defaultScale = xScale < yScale ? yScale : xScale;
			}
			transform.localScale = new Vector3(defaultScale, defaultScale, 1);
		}

		public virtual void MoveToAttach(SlotDrag<T> p_slot, int p_index = -1)
		{
			ScaleMoveToSlot(p_slot, KeyInteraction.Attach, MoveTime, p_index);
		}
        public virtual void MoveToReset(SlotDrag<T> p_slot, int p_index = -1)
        {
            ScaleMoveToSlot(p_slot, KeyInteraction.Reset, MoveTime, p_index);
        }
        public virtual void MoveToReset(Vector3 p_position)
		{
			MoveTo(p_position, KeyInteraction.Reset, MoveTime);
		}

		public virtual void MoveToSwitch(SlotDrag<T> p_slot, float p_duration, int p_index = -1)
		{
			ScaleMoveToSlot(p_slot, KeyInteraction.Switch, p_duration, p_index);
		}
		/// <summary>
		/// Only idle keys are refreshed unless overridden, so a refresh does not take over a drag
		/// or a move in flight; the duration is scaled by the manager's RefreshMultiplier.
		/// </summary>
		public virtual void MoveToRefresh(SlotDrag<T> p_slot, float p_duration, int p_index = -1, bool p_override = false)
		{
			if (_keyState == KeyState.Idle || p_override)
			{
				ScaleMoveToSlot(p_slot, KeyInteraction.Refresh, p_duration * SlotAndKeyManager.Instance.RefreshMultiplier, p_index);
			}
		}
		public virtual void MoveToDrop(Vector3 p_position)
		{
			MoveTo(p_position, KeyInteraction.Drop, MoveTime);
		}

		/// <summary>
		/// Each completion callback calls Refresh before its event, so listeners see an Idle key
		/// with empty collision lists.
		/// </summary>
		protected virtual void OnAttach()
		{
			Refresh();
			if (onAttach != null)
				onAttach.Invoke();
		}
		protected virtual void OnReset()
		{
			Refresh();
			if (onReset != null)
				onReset.Invoke();
		}
		protected virtual void OnSwitch()
		{
			Refresh();
			if (onSwitch != null)
				onSwitch.Invoke();
		}
		protected virtual void OnRefresh()
		{
			Refresh();
			if (onRefresh != null)
				onRefresh.Invoke();
		}
		protected virtual void OnDrop()
		{
		}

		/// <summary>
		/// A key with a slot is attached again to the StartSlot saved by DragKey; when that equals
		/// CurSlot, SolveAttachToSlot only re-sorts it. A key with no slot tweens back to
		/// StartPosition as a Reset.
		/// </summary>
		public virtual void ResetPosition()
		{
			if (CurSlot != null)
            {
				SolveAttachToSlot(StartSlot);
				CurSlot.RefreshKeys(MoveTime, this, false, false, -1f);
			}
			else
				MoveToReset(StartPosition);
		}

		/// <summary>
		/// Ends an interaction: it reparents the key, marks the destination as reached so the next
		/// DragKey records a fresh start, and empties all three collision lists.
		/// </summary>
		protected virtual void Refresh()
		{
			SolveKeyParenting();
			destinationReached = true;
			AcceptedCollisions.Clear();
			RejectedCollisions.Clear();
			PoolRefresh();
			StartSlot = null;
			_keyState = KeyState.Idle;
		}
		void PoolRefresh()
		{
			PooledCollisions.Clear();
		}
		#endregion

		#region visuals

		public void ChangeKeyEnabled(bool p_enabled)
		{
			itemImage.enabled = p_enabled;
		}

		#endregion

		#region mouse reactions

		private float tweenStart;
		private float usedDuration;
		private Vector3? destination;
		private float timeWhenMoving;
		private float duration;

		/// <summary>
		/// Clears the accumulators that DragUpdate compares against the thresholds.
		/// </summary>
		protected override void DragInitiate()
		{
			totalDistance = 0;
			totalFrames = 0;
			prevPos = null;
		}
		/// <summary>
		/// totalDistance sums squared step lengths, not distances. Example: two 10-pixel steps give
		/// 100 + 100 = 200, which does not yet exceed 200; a 15-pixel step alone gives 225 and
		/// starts the drag. More than 15 update events also start the drag, even without movement.
		/// </summary>
		protected override void DragUpdate(PointerEventData eventData)
		{
			if (prevPos != null)
			{
				totalDistance += (eventData.position - (Vector2)prevPos).sqrMagnitude;
				totalFrames++;
			}
			if (_keyState != KeyState.Dragging)
			{
				if (
					totalDistance > minDragDistance || totalFrames > minDragFrames
				)
				{
					_keyState = KeyState.Dragging;
					// Once dragging, the key leaves any scroll container and is drawn above its
					// siblings.
					ParentToGroup();
					Debug.Log("Dragging! " + _keyState);
					Target.SetAsLastSibling();
					if (onDrag != null)
						onDrag.Invoke();
				}
			}
			// A selected key loses its selection once the squared-distance sum passes
			// minDragDistance.
			if (Selected)
            {
				if (totalDistance > minDragDistance)
                {
					Deselect();
				}
            }
			prevPos = eventData.position;
		}

		protected override bool IsDragging
		{
			get { return _keyState == KeyState.Dragging; }
		}

		protected override void DragEnd()
		{
			base.DragEnd();
            if (onEndDrag != null)
                onEndDrag.Invoke();
        }

		public int itemIndex;

		/// <summary>
		/// Position index in the current slot, written by MoveToSlot and read by
		/// SetKeyPositionOnSlot.
		/// </summary>
		public int index;

		protected float totalDistance, totalFrames;
		protected Vector2? prevPos;


		#endregion


		/// <summary>
		/// Tints this key with its group's colour and, when the group uses effects, toggles
		/// AvailableEffect on every slot in the group. MoveTo calls it with false, so each move
		/// clears the highlights.
		/// </summary>
		public virtual void ApplyEffect(bool p_activate)
		{
			SlotAndKeyGroup group = SlotAndKeyManager.Instance.GetGroup(DragMenuID);
			if (group != null)
			{
				EffectColor(p_activate, group.Color);
				if (group.UseEffect)
				{
					List<UIButton> otherButtons = group.Group;
					int count = otherButtons.Count;
					for (int i = 0; i < count; i++)
					{
						SlotDrag<T> slot = otherButtons[i] as SlotDrag<T>;
						if (slot != null)
							slot.AvailableEffect(p_activate);
					}
				}
			}
		}

		public virtual void EffectColor(bool p_activate, Color p_color)
		{
			_graphic.color = p_activate ? p_color : defaultColor;
		}

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor; the only extra
		/// step is a log when no SlotAndKeyManager instance is present.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			if (SlotAndKeyManager.Instance == null)
			{
				Debug.Log("Slot and Key Manager has been spawned at the botom of the scene hierarchy.");
			}
		}

		protected Tween _celebrate;
		public void Celebrate()
		{
			// Two jumps of height 100 over one second, landing back at the current position;
			// KillTweens stops it.
			_celebrate = Target.DOJump(transform.position, 100, 2, 1);
		}

		protected Color defaultColor = new Color(255, 255, 255);

		public bool showAvailableOptions = true;

		/// <summary>
		/// Any value other than Attach, Reset or Switch becomes Reset, with an error logged.
		/// </summary>
		KeyInteraction ConvertInteraction(KeyInteraction p_interaction)
		{
			switch (p_interaction)
			{
				case KeyInteraction.Attach:
				case KeyInteraction.Reset:
				case KeyInteraction.Switch:
					return p_interaction;
				case KeyInteraction.Refresh:
				case KeyInteraction.Drop:
				case KeyInteraction.Destroy:
				case KeyInteraction.Undefined:
				default:
					Debug.LogError("Please use Attach, Reset or Switch only. Currently returning Reset as a savety measure.");
					return KeyInteraction.Reset;
			}
		}

		/// <summary>
		/// Compared with the squared-distance sum in DragUpdate, not with pixels; minDragFrames
		/// counts drag update events.
		/// </summary>
		private float minDragDistance = 200;
		protected float deselectDragDistance = 200;

		private int minDragFrames = 15, deselectDragFrames = 60;


		private bool useEffects = true;

		#region Pooled images
		public Image itemImage;

		private Transform imageHolder;

		public bool ReplaceKeyImage = true;

		/// <summary>
		/// With ReplaceKeyImage the key's own Image shows the item. Otherwise a new child holder
		/// with its own Image becomes Graphic, so the original image stays as a background. A
		/// preassigned itemImage skips both branches.
		/// </summary>
		private void InitiateItemImage()
		{
			if (itemImage != null)
				return;

			if (!ReplaceKeyImage)
			{
				var holder = new GameObject();
				holder.name = name + "ImageHolder";
				holder.transform.position = transform.position;
				itemImage = holder.AddComponent<Image>();
				imageHolder = holder.transform;
				holder.transform.SetParent(Target);
				Graphic = itemImage;
			}
			else
			{
				itemImage = (Image)Graphic;
				imageHolder = Target;
			}
		}

		public T item;
		/// <summary>
		/// Sets the sprite and then the size; ResizeItemImage also calls SetColliders, which does
		/// nothing once both colliders exist.
		/// </summary>
		public void SetItem(T p_item)
		{
			item = p_item;
			SetItemImageSprite(p_item);
			ResizeItemImage();
		}
		/// <summary>
		/// Only DragItemAbstract items with a sprite change the image; any other item keeps the
		/// previous sprite.
		/// </summary>
		public void SetItemImageSprite(T p_item)
		{
			DragItemAbstract visItem = p_item as DragItemAbstract;
			if (visItem != null)
			{
				if (visItem.sprite != null)
				{
					itemImage.sprite = visItem.sprite;
				}
			}
		}

		/// <summary>
		/// Size precedence: the explicit size, then a positive cached KeySize, then the sprite's
		/// native size.
		/// </summary>
		public void ResizeItemImage(Vector2? p_newSize = null)
		{
			Graphic = itemImage;
			if (p_newSize != null)
				Graphic.rectTransform.sizeDelta = (Vector2)p_newSize;
			else if (KeySize.x > 0 && KeySize.y > 0)
				Graphic.rectTransform.sizeDelta = KeySize;
			else
				Graphic.SetNativeSize();
			SetColliders();
		}

		/// <summary>
		/// Shows or hides the item image; with a separate holder, Graphic is toggled too.
		/// </summary>
		private void SlotContainsItem(bool p_containsItem)
		{

			if (ReplaceKeyImage)
				itemImage.enabled = p_containsItem;
			else
			{
				itemImage.enabled = p_containsItem;
				Graphic.enabled = p_containsItem;
			}
		}
		#endregion
	}
}
