// Stand-in for the game's in-app purchase front (WelbeVel.IAP.IAPManager, WelbeVel.IAP.Products.IAPProduct):
// no store runs here. Products are listed as the inspector would list them; none is purchased, no
// store metadata arrives and a purchase does not go through. Only a test's own call to
// CompletePurchase completes the purchase that BuyProduct started.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP
{
	public class IAPManager : MonoBehaviour
	{
		public static IAPManager Instance;

		public bool TestMode;
		public List<IAPProduct> Products = new List<IAPProduct>();
		public UnityEvent<IAPProduct> OnPurchase = new UnityEvent<IAPProduct>();

		IAPProduct pending;

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}

		/// <summary>Null when no product has that id.</summary>
		public IAPProduct GetProduct(string id)
		{
			return Products.Find(p => p.ID == id);
		}

		/// <summary>Starts the purchase; with no store it stays pending and nothing is bought.</summary>
		public void BuyProduct(string id)
		{
			pending = GetProduct(id);
			Debug.Log("IAPManager: no store, the purchase of " + id + " does not go through");
		}

		/// <summary>Test hook: the store completes the pending purchase.</summary>
		public void CompletePurchase()
		{
			IAPProduct product = pending;
			pending = null;
			if (product == null)
				return;

			product.IsPurchased = true;
			if (product.OnPurchase != null)
				product.OnPurchase();
			OnPurchase.Invoke(product);
		}
	}
}

namespace WelbeVel.IAP.Products
{
	[Serializable]
	public class IAPProduct
	{
		public string ID;
		public Action OnPurchase;

		public bool IsPurchased { get; internal set; }

		/// <summary>The callback runs when the store sends the metadata, which no store does here.</summary>
		public void GetProductMetadata(Action<ProductMetadata> callback)
		{
		}
	}
}
