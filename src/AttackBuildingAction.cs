using System;
using ProtoBuf;

/// <summary>
/// A unit slot sent at a building in battle.
/// </summary>
[ProtoContract]
public class AttackBuildingAction {
	[ProtoMember(1)]
	public int slotId;
	[ProtoMember(2)]
	public int buildingId;
	[ProtoMember(3)]
	public DateTime timestamp;

	public AttackBuildingAction() {
	}

	public AttackBuildingAction(int slotId, int buildingId, DateTime timestamp) {
		this.slotId = slotId;
		this.buildingId = buildingId;
		this.timestamp = timestamp;
	}
}
