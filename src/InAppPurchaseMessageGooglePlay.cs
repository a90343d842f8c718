using System;
using ProtoBuf;

/// <summary>
/// A Google Play purchase for the server to check; the reply says whether it succeeded.
/// </summary>
[ProtoContract]
public class InAppPurchaseMessageGooglePlay {
	[ProtoMember(1)]
	public string itemID;
	[ProtoMember(2)]
	public string purchaseData;
	[ProtoMember(3)]
	public string signature;
	[ProtoMember(4)]
	public DateTime timestamp;
	[ProtoMember(5)]
	public bool isSpecialOfferPurchase;
	[ProtoMember(6)]
	public bool success;
	[ProtoMember(7)]
	public bool verificationServerConnectionFailed;

	public InAppPurchaseMessageGooglePlay() {
	}

	public InAppPurchaseMessageGooglePlay(string itemID, string purchaseData, string signature, DateTime timestamp, bool isSpecialOfferPurchase) {
		this.itemID = itemID;
		this.purchaseData = purchaseData;
		this.signature = signature;
		this.timestamp = timestamp;
		this.isSpecialOfferPurchase = isSpecialOfferPurchase;
	}
}
