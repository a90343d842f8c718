using ProtoBuf;

/// <summary>
/// Asks for an alliance's chat; the reply holds each message as "timestamp,name,id,allianceName,allianceId,message".
/// </summary>
[ProtoContract]
public class GetAllianceChatMessages {
	[ProtoMember(1)]
	public long allianceId;
	[ProtoMember(2)]
	public string[] messages;
	[ProtoMember(3)]
	public int newMessagesAmount;

	public GetAllianceChatMessages() {
	}

	public GetAllianceChatMessages(long allianceId, string[] messages, int newMessagesAmount) {
		this.allianceId = allianceId;
		this.messages = messages;
		this.newMessagesAmount = newMessagesAmount;
	}
}
