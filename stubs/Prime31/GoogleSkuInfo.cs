// Stands in for Prime31's GoogleSkuInfo: a product of the store with its price.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId;
		public string price;
		public long priceAmountMicros;
		public string priceCurrencyCode;
	}
}
