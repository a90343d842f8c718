using System;
using ProtoBuf;

/// <summary>
/// An action on a building (BuildingBase.BuildingActions).
/// </summary>
[ProtoContract]
public class BuildingAction {
	[ProtoMember(1)]
	public int buildingId;
	[ProtoMember(2)]
	public int action;
	[ProtoMember(3)]
	public DateTime timestamp;

	public BuildingAction() {
	}

	public BuildingAction(int buildingId, int action, DateTime timestamp) {
		this.buildingId = buildingId;
		this.action = action;
		this.timestamp = timestamp;
	}
}
