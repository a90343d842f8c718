// Stands in for Prime31's GooglePurchase: a purchase as the store reports it.
namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }

		public string productId;
		public string orderId;
		public string purchaseToken;
		public string developerPayload;
		public string originalJson;
		public string signature;
		public long purchaseTime;
		public GooglePurchaseState purchaseState;
	}
}
