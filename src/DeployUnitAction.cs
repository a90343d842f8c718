using System;
using ProtoBuf;

/// <summary>
/// A unit slot deployed in battle.
/// </summary>
[ProtoContract]
public class DeployUnitAction {
	[ProtoMember(1)]
	public int slot;
	[ProtoMember(2)]
	public DateTime timestamp;

	public DeployUnitAction() {
	}

	public DeployUnitAction(int slot, DateTime timestamp) {
		this.slot = slot;
		this.timestamp = timestamp;
	}
}
