using System;
using ProtoBuf;

/// <summary>
/// A chat message: the sender's name and id, alliance name and id, and the text.
/// </summary>
[ProtoContract]
public class ChatMessage {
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

	public ChatMessage() {
	}

	public ChatMessage(string name, long id, string allianceName, long allianceId, string message) {
		this.name = name;
		this.id = id;
		this.allianceName = allianceName;
		this.allianceId = allianceId;
		this.message = message;
	}

	/// <summary>
	/// Reads one line of an alliance chat: "timestamp,name,id,allianceName,allianceId,message".
	/// The text is last and may hold commas.
	/// </summary>
	public ChatMessage(string line) {
		string[] parts = line.Split(new char[] { ',' }, 6);
		this.name = parts[1];
		this.id = long.Parse(parts[2]);
		this.allianceName = parts[3];
		this.allianceId = long.Parse(parts[4]);
		this.message = parts[5];
	}
}
