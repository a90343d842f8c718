using ProtoBuf;

/// <summary>
/// The player's Facebook id.
/// </summary>
[ProtoContract]
public class FacebookIDMessage {
	[ProtoMember(1)]
	public string identifier;

	public FacebookIDMessage() {
	}

	public FacebookIDMessage(string identifier) {
		this.identifier = identifier;
	}
}
