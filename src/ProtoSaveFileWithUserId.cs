using System;
using ProtoBuf;

/// <summary>
/// Loads a base by user id (own, visit or revenge); the reply carries the ids, the name and the save-file bytes.
/// </summary>
[ProtoContract]
public class ProtoSaveFileWithUserId {
	[ProtoMember(1)]
	public long userId;
	[ProtoMember(2)]
	public string userName;
	[ProtoMember(3)]
	public byte[] data;
	[ProtoMember(4)]
	public string version;
	[ProtoMember(5)]
	public DateTime timestamp;
	[ProtoMember(6)]
	public long additionalId;

	public ProtoSaveFileWithUserId() {
	}

	public ProtoSaveFileWithUserId(long userId, string userName, byte[] data, string version, DateTime timestamp, long additionalId) {
		this.userId = userId;
		this.userName = userName;
		this.data = data;
		this.version = version;
		this.timestamp = timestamp;
		this.additionalId = additionalId;
	}
}
