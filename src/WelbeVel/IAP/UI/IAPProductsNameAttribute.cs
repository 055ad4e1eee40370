using UnityEngine;

namespace WelbeVel.IAP.UI
{
	/// <summary>
	/// Marks a string field that holds an in-app product id.
	/// </summary>
	public class IAPProductsNameAttribute : PropertyAttribute
	{
	}
}
