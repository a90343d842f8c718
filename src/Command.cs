using System;
using ProtoBuf;

/// <summary>
/// A named command with one number, sent both ways ("LeaveAlliance", "OwnRankInToplist", "AdditionalReward"...).
/// </summary>
[ProtoContract]
public class Command {
	[ProtoMember(1)]
	public string name;
	[ProtoMember(2)]
	public int parameter;
	[ProtoMember(3)]
	public DateTime timestamp;

	public Command() {
	}

	public Command(string name, int parameter, DateTime timestamp) {
		this.name = name;
		this.parameter = parameter;
		this.timestamp = timestamp;
	}
}
