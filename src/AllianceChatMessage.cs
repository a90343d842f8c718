using System;
using ProtoBuf;

/// <summary>
/// A message to the player's alliance chat.
/// </summary>
[ProtoContract]
public class AllianceChatMessage {
	[ProtoMember(1)]
	public string name;
	[ProtoMember(2)]
	public long id;
	[ProtoMember(3)]
	public string allianceName;
	[ProtoMember(4)]
	public long allianceId;
	[ProtoMember(5)]
	public string message;
	[ProtoMember(6)]
	public int messageType;
	[ProtoMember(7)]
	public DateTime timestamp;

	public AllianceChatMessage() {
	}

	public AllianceChatMessage(string name, long id, string allianceName, long allianceId, string message, int messageType, DateTime timestamp) {
		this.name = name;
		this.id = id;
		this.allianceName = allianceName;
		this.allianceId = allianceId;
		this.message = message;
		this.messageType = messageType;
		this.timestamp = timestamp;
	}
}
