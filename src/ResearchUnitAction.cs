using System;
using ProtoBuf;

/// <summary>
/// A unit research started.
/// </summary>
[ProtoContract]
public class ResearchUnitAction {
	[ProtoMember(1)]
	public int unitType;
	[ProtoMember(2)]
	public byte researchType;
	[ProtoMember(3)]
	public DateTime timestamp;

	public ResearchUnitAction() {
	}

	public ResearchUnitAction(int unitType, byte researchType, DateTime timestamp) {
		this.unitType = unitType;
		this.researchType = researchType;
		this.timestamp = timestamp;
	}
}
