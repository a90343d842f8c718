using System;
using ProtoBuf;

/// <summary>
/// A new building placed in the base.
/// </summary>
[ProtoContract]
public class NewBuildingAction {
	[ProtoMember(1)]
	public int buildingType;
	[ProtoMember(2)]
	public byte x;
	[ProtoMember(3)]
	public byte y;
	[ProtoMember(4)]
	public DateTime timestamp;

	public NewBuildingAction() {
	}

	public NewBuildingAction(int buildingType, byte x, byte y, DateTime timestamp) {
		this.buildingType = buildingType;
		this.x = x;
		this.y = y;
		this.timestamp = timestamp;
	}
}
