using ProtoBuf;

/// <summary>
/// The device's push-notification id.
/// </summary>
[ProtoContract]
public class PushNotificationIDMessage {
	[ProtoMember(1)]
	public string identifier;

	public PushNotificationIDMessage() {
	}

	public PushNotificationIDMessage(string identifier) {
		this.identifier = identifier;
	}
}
