using ProtoBuf;

/// <summary>
/// Picks up the player's session after a reconnect.
/// </summary>
[ProtoContract]
public class ReconnectWithId {
	[ProtoMember(1)]
	public long userId;

	public ReconnectWithId() {
	}

	public ReconnectWithId(long userId) {
		this.userId = userId;
	}
}
