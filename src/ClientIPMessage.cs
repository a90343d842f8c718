using ProtoBuf;

/// <summary>
/// The client's address; the reply carries the country code in the same field.
/// </summary>
[ProtoContract]
public class ClientIPMessage {
	[ProtoMember(1)]
	public string clientIP;

	public ClientIPMessage() {
	}

	public ClientIPMessage(string clientIP) {
		this.clientIP = clientIP;
	}
}
