using ProtoBuf;

/// <summary>
/// The ids the receiver gave to donated troops.
/// </summary>
[ProtoContract]
public class DonateTroopsIdsMessage {
	[ProtoMember(1)]
	public int[] ids;

	public DonateTroopsIdsMessage() {
	}

	public DonateTroopsIdsMessage(int[] ids) {
		this.ids = ids;
	}
}
