using System;
using ProtoBuf;

/// <summary>
/// Units added to or removed from a training queue.
/// </summary>
[ProtoContract]
public class TrainUnit {
	[ProtoMember(1)]
	public byte unitType;
	[ProtoMember(2)]
	public byte amount;
	[ProtoMember(3)]
	public int buildingId;
	[ProtoMember(4)]
	public bool adding;
	[ProtoMember(5)]
	public bool finishNow;
	[ProtoMember(6)]
	public DateTime timestamp;

	public TrainUnit() {
	}

	public TrainUnit(byte unitType, byte amount, int buildingId, bool adding, bool finishNow, DateTime timestamp) {
		this.unitType = unitType;
		this.amount = amount;
		this.buildingId = buildingId;
		this.adding = adding;
		this.finishNow = finishNow;
		this.timestamp = timestamp;
	}
}
