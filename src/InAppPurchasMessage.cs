using System;
using ProtoBuf;

/// <summary>
/// An in-app purchase receipt for the server to check; the reply says whether it succeeded.
/// </summary>
[ProtoContract]
public class InAppPurchasMessage {
	[ProtoMember(1)]
	public byte itemIndex;
	[ProtoMember(2)]
	public string itemID;
	[ProtoMember(3)]
	public string receiptData;
	[ProtoMember(4)]
	public bool isSpecialOfferPurchase;
	[ProtoMember(5)]
	public DateTime timestamp;
	[ProtoMember(6)]
	public string transactionID;
	[ProtoMember(7)]
	public bool success;

	public InAppPurchasMessage() {
	}

	public InAppPurchasMessage(byte itemIndex, string itemID, string receiptData, bool isSpecialOfferPurchase, DateTime timestamp) {
		this.itemIndex = itemIndex;
		this.itemID = itemID;
		this.receiptData = receiptData;
		this.isSpecialOfferPurchase = isSpecialOfferPurchase;
		this.timestamp = timestamp;
	}
}
