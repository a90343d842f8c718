using ProtoBuf;

/// <summary>
/// One board message; actionType says what to do with it (0 new, 1 edit, 2 delete, 3 set the board topic).
/// </summary>
[ProtoContract]
public class AllianceBoardMessageItem {
	[ProtoMember(1)]
	public long posterId;
	[ProtoMember(2)]
	public byte posterAllianceStatus;
	[ProtoMember(3)]
	public string posterName;
	[ProtoMember(4)]
	public string messageTopic;
	[ProtoMember(5)]
	public string messageContent;
	[ProtoMember(6)]
	public long timeStamp;
	[ProtoMember(7)]
	public int actionType;

	public AllianceBoardMessageItem() {
	}

	public AllianceBoardMessageItem(long posterId, byte posterAllianceStatus, string posterName, string messageTopic, string messageContent, long timeStamp, int actionType) {
		this.posterId = posterId;
		this.posterAllianceStatus = posterAllianceStatus;
		this.posterName = posterName;
		this.messageTopic = messageTopic;
		this.messageContent = messageContent;
		this.timeStamp = timeStamp;
		this.actionType = actionType;
	}
}
