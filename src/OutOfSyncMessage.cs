using System;
using ProtoBuf;

/// <summary>
/// A text from the server: an out-of-sync report, a kick-out, maintenance (with its time) or the enemy's building info.
/// </summary>
[ProtoContract]
public class OutOfSyncMessage {
	[ProtoMember(1)]
	public string message;
	[ProtoMember(2)]
	public DateTime timestamp;
}
