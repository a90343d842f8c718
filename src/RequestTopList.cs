using System;
using ProtoBuf;

/// <summary>
/// Asks for the players' top list.
/// </summary>
[ProtoContract]
public class RequestTopList {
	[ProtoMember(1)]
	public bool local;
	[ProtoMember(2)]
	public string localizationId;
	[ProtoMember(3)]
	public DateTime timestamp;

	public RequestTopList() {
	}

	public RequestTopList(bool local, string localizationId, DateTime timestamp) {
		this.local = local;
		this.localizationId = localizationId;
		this.timestamp = timestamp;
	}
}
