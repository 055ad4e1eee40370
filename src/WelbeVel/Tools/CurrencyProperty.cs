/*
 * Holds an int currency balance as an ObservableProperty and clamps it at zero after each add or
 * subtract. A purchase first calls CanPurchaseItem, which raises OutOfCurrency when the balance
 * would go negative, and only then subtracts. The effect callbacks receive the amount, whether a
 * UI position was supplied, and that position, which is Vector3.zero when none is given.
 */
using System;
using UnityEngine;

namespace WelbeVel.Tools {
	public class CurrencyProperty : ObservableProperty<int> {
		public Action<int, bool, Vector3> OnAddCurrencyFx;
		public Action<int, bool, Vector3> OnRemoveCurrencyFx;
		public Action OutOfCurrency;

		public CurrencyProperty(int initialValue, bool _changedOnGet = false) : base(initialValue, _changedOnGet) { }

		public virtual void AddCurrency(int value) {
			Property += value;
			// Clamping after adding means a negative value can lower the balance but never below
			// zero. For example, a balance of 5 plus -8 becomes 0.
			Property = Mathf.Max(Property, 0);
			if ( OnAddCurrencyFx != null )
				OnAddCurrencyFx(value, false, Vector3.zero);
		}

		public virtual void AddCurrency(int value, Vector3 UIWorldPos) {
			Property += value;
			Property = Mathf.Max(Property, 0);
			if ( OnAddCurrencyFx != null )
				OnAddCurrencyFx(value, true, UIWorldPos);
		}

		// returns false if unable to purchase item
		public virtual bool PurchaseItem(int value) {
			if ( CanPurchaseItem(value) ) {
				SubtractCurrency(value);
				return true;
			}
			return false;
		}

		public virtual bool PurchaseItem(int value, Vector3 UIWorldPos) {
			if ( CanPurchaseItem(value) ) {
				SubtractCurrency(value, UIWorldPos);
				return true;
			}
			return false;
		}

		public virtual bool CanPurchaseItem(int value) {
			// Spending exactly the whole balance is allowed, since 10 - 10 = 0 passes the check.
			// This method checks only and never changes the balance.
			if ( (_property - value) < 0 ) {
				if ( OutOfCurrency != null )
					OutOfCurrency();

				return false;
			}
			return true;
		}

		/// <summary>
		/// Raises the add effect without changing the balance.
		/// </summary>
		public virtual void PlayCurrencyFx(int value, Vector3 UIWorldPos) {
			if ( OnAddCurrencyFx != null )
				OnAddCurrencyFx(value, true, UIWorldPos);
		}

		public virtual void SubtractCurrency(int value) {
			Property -= value;
			Property = Mathf.Max(Property, 0);
			// Removal effects fire only for positive amounts, while the add effects fire for any
			// amount.
			if ( OnRemoveCurrencyFx != null && value > 0)
				OnRemoveCurrencyFx(value, false, Vector3.zero);
		}

		public virtual void SubtractCurrency(int value, Vector3 UIWorldPos) {
			Property -= value;
			Property = Mathf.Max(Property, 0);
			if ( OnRemoveCurrencyFx != null && value > 0)
				OnRemoveCurrencyFx(value, true, UIWorldPos);
		}
	}
}
