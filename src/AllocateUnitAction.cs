using System;
using ProtoBuf;

/// <summary>
/// A unit type put into or taken out of a battle slot.
/// </summary>
[ProtoContract]
public class AllocateUnitAction {
	[ProtoMember(1)]
	public byte slot;
	[ProtoMember(2)]
	public byte unitType;
	[ProtoMember(3)]
	public bool adding;
	[ProtoMember(4)]
	public DateTime timestamp;

	public AllocateUnitAction() {
	}

	public AllocateUnitAction(byte slot, byte unitType, bool adding, DateTime timestamp) {
		this.slot = slot;
		this.unitType = unitType;
		this.adding = adding;
		this.timestamp = timestamp;
	}
}
