using ProtoBuf;

/// <summary>
/// A report of another player's chat message.
/// </summary>
[ProtoContract]
public class ReportPlayerMessage {
	[ProtoMember(1)]
	public string reporterName;
	[ProtoMember(2)]
	public long reporterId;
	[ProtoMember(3)]
	public string reportedName;
	[ProtoMember(4)]
	public long reportedId;
	[ProtoMember(5)]
	public string reportedMessage;

	public ReportPlayerMessage() {
	}

	public ReportPlayerMessage(string reporterName, long reporterId, string reportedName, long reportedId, string reportedMessage) {
		this.reporterName = reporterName;
		this.reporterId = reporterId;
		this.reportedName = reportedName;
		this.reportedId = reportedId;
		this.reportedMessage = reportedMessage;
	}
}
