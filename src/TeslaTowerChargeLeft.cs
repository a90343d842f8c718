using ProtoBuf;

/// <summary>
/// A tesla tower's charge left.
/// </summary>
[ProtoContract]
public class TeslaTowerChargeLeft {
	[ProtoMember(1)]
	public int buildingId;
	[ProtoMember(2)]
	public int chargeLeft;

	public TeslaTowerChargeLeft() {
	}

	public TeslaTowerChargeLeft(int buildingId, int chargeLeft) {
		this.buildingId = buildingId;
		this.chargeLeft = chargeLeft;
	}
}
