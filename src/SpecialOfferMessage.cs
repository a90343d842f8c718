using System;
using ProtoBuf;

/// <summary>
/// A special offer for the player.
/// </summary>
[ProtoContract]
public class SpecialOfferMessage {
	[ProtoMember(1)]
	public int offerId;
	[ProtoMember(2)]
	public int hoursValid;
	[ProtoMember(3)]
	public DateTime offerStartTime;
}
