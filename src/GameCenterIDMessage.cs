using ProtoBuf;

/// <summary>
/// The player's Game Center id; the reply names the other game found with it.
/// </summary>
[ProtoContract]
public class GameCenterIDMessage {
	[ProtoMember(1)]
	public string identifier;
	[ProtoMember(2)]
	public long newUserId;
	[ProtoMember(3)]
	public long newAdditionalId;

	public GameCenterIDMessage() {
	}

	public GameCenterIDMessage(string identifier) {
		this.identifier = identifier;
	}
}
