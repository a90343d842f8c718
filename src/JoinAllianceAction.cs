using System;
using ProtoBuf;

/// <summary>
/// Asks to join an alliance.
/// </summary>
[ProtoContract]
public class JoinAllianceAction {
	[ProtoMember(1)]
	public long allianceId;
	[ProtoMember(2)]
	public DateTime timestamp;

	public JoinAllianceAction() {
	}

	public JoinAllianceAction(long allianceId, DateTime timestamp) {
		this.allianceId = allianceId;
		this.timestamp = timestamp;
	}
}
