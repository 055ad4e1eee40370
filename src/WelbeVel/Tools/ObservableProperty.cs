using System;

namespace WelbeVel.Tools {
	/// <summary>
	/// A value that raises OnChanged each time it is set, and also when it is read if
	/// changedOnGet is set.
	/// </summary>
	public class ObservableProperty<T> {
		public event Action OnChanged;

		protected T _property;
		protected bool changedOnGet;

		public ObservableProperty(T initialValue) : this(initialValue, false) { }

		public ObservableProperty(T initialValue, bool _changedOnGet) {
			_property = initialValue;
			changedOnGet = _changedOnGet;
		}

		public T Property {
			get {
				if ( changedOnGet )
					Changed();
				return _property;
			}
			set {
				_property = value;
				Changed();
			}
		}

		protected void Changed() {
			if ( OnChanged != null )
				OnChanged();
		}
	}
}
