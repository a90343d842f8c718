using System;
using ProtoBuf;

/// <summary>
/// A unit training finished at once.
/// </summary>
[ProtoContract]
public class FinishUnitTrainingAction {
	[ProtoMember(1)]
	public int buildingId;
	[ProtoMember(2)]
	public DateTime timestamp;

	public FinishUnitTrainingAction() {
	}

	public FinishUnitTrainingAction(int buildingId, DateTime timestamp) {
		this.buildingId = buildingId;
		this.timestamp = timestamp;
	}
}
