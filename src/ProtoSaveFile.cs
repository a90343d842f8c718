using System;
using ProtoBuf;

/// <summary>
/// Loads a base by name (own, enemy or single-player level); the reply carries the save-file bytes.
/// </summary>
[ProtoContract]
public class ProtoSaveFile {
	[ProtoMember(1)]
	public string user;
	[ProtoMember(2)]
	public string saveFileUser;
	[ProtoMember(3)]
	public byte[] data;
	[ProtoMember(4)]
	public string version;
	[ProtoMember(5)]
	public DateTime timestamp;

	public ProtoSaveFile() {
	}

	public ProtoSaveFile(string user, string saveFileUser, byte[] data, string version, DateTime timestamp) {
		this.user = user;
		this.saveFileUser = saveFileUser;
		this.data = data;
		this.version = version;
		this.timestamp = timestamp;
	}
}
