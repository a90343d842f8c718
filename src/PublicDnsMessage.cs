using ProtoBuf;

/// <summary>
/// The server name to use when reconnecting.
/// </summary>
[ProtoContract]
public class PublicDnsMessage {
	[ProtoMember(1)]
	public string publicDns;
}
