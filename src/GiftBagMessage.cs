using ProtoBuf;

/// <summary>
/// A new gift bag for the player.
/// </summary>
[ProtoContract]
public class GiftBagMessage {
	[ProtoMember(1)]
	public byte[] giftBag;
}
