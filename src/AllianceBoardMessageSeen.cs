using ProtoBuf;

/// <summary>
/// The time stamp of the newest board message the player has seen.
/// </summary>
[ProtoContract]
public class AllianceBoardMessageSeen {
	[ProtoMember(1)]
	public long timeStamp;

	public AllianceBoardMessageSeen() {
	}

	public AllianceBoardMessageSeen(long timeStamp) {
		this.timeStamp = timeStamp;
	}
}
