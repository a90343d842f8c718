using ProtoBuf;

/// <summary>
/// A troop donation: sent by the donor, answered with its result, and handed to the receiver with the donor's name.
/// </summary>
[ProtoContract]
public class DonateTroopsAction {
	[ProtoMember(1)]
	public byte unitSlot;
	[ProtoMember(2)]
	public byte unitType;
	[ProtoMember(3)]
	public byte sizeLevel;
	[ProtoMember(4)]
	public byte damageLevel;
	[ProtoMember(5)]
	public byte healthLevel;
	[ProtoMember(6)]
	public long senderUserId;
	[ProtoMember(7)]
	public long receiverUserId;
	[ProtoMember(8)]
	public string donatorName;

	public DonateTroopsAction() {
	}

	public DonateTroopsAction(byte unitSlot, byte unitType, byte sizeLevel, byte damageLevel, byte healthLevel, long senderUserId, long receiverUserId) {
		this.unitSlot = unitSlot;
		this.unitType = unitType;
		this.sizeLevel = sizeLevel;
		this.damageLevel = damageLevel;
		this.healthLevel = healthLevel;
		this.senderUserId = senderUserId;
		this.receiverUserId = receiverUserId;
	}
}
