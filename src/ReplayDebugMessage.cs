using ProtoBuf;

/// <summary>
/// One replay debug line.
/// </summary>
[ProtoContract]
public class ReplayDebugMessage {
	[ProtoMember(1)]
	public string item;

	public ReplayDebugMessage() {
	}

	public ReplayDebugMessage(string item) {
		this.item = item;
	}
}
