using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
	/// <summary>
	/// A button that can be dragged. While the pointer is held, DragUpdate runs once a frame with the
	/// pointer and, once IsDragging, Target follows it, keeping the point where it was grabbed;
	/// DragInitiate and DragEnd run on press and release. Subclasses decide when the press counts as
	/// a drag and raise the drag events.
	/// </summary>
	public class UIDraggable : UIButton
	{
		public Transform Target;
		public Collider2D myColl;
		public bool UseDragControls = true;
		public bool Selected;
		public UnityEvent onBeginDrag;
		public UnityEvent onDrag;
		public UnityEvent onEndDrag;
		[SerializeField]
		protected Graphic _graphic;

		PointerEventData _pointer;
		Vector3 _grabOffset;

		/// <summary>The graphic that shows the draggable; the one on this object unless set.</summary>
		public Graphic Graphic
		{
			get
			{
				if (_graphic == null)
					_graphic = GetComponent<Graphic>();
				return _graphic;
			}
			set { _graphic = value; }
		}

		protected virtual void Awake()
		{
			if (Target == null)
				Target = transform;
			SetColliders();
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
			_pointer = null;
		}

		protected virtual void SetColliders()
		{
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (!UseDragControls)
				return;
			_pointer = eventData;
			_grabOffset = Target.position - (Vector3)eventData.position;
			DragInitiate();
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (_pointer == null)
				return;
			_pointer = null;
			DragEnd();
		}

		void Update()
		{
			if (_pointer == null)
				return;
			DragUpdate(_pointer);
			if (IsDragging)
				Target.position = (Vector3)_pointer.position + _grabOffset;
		}

		/// <summary>Whether the press counts as a drag yet; a plain draggable always follows.</summary>
		protected virtual bool IsDragging
		{
			get { return true; }
		}

		protected virtual void DragInitiate()
		{
		}

		protected virtual void DragUpdate(PointerEventData eventData)
		{
		}

		protected virtual void DragEnd()
		{
		}

		public virtual void Reset()
		{
			Target = transform;
		}
	}
}
