// Stand-in for Unity IAP (UnityEngine.Purchasing): store metadata of a product. No store runs
// here, so nothing ever fills it.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public string localizedPriceString;
	}
}
