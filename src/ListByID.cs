using ProtoBuf;

/// <summary>
/// One id: a user (0 = the player), an alliance to list, or the alliance that was joined or created.
/// </summary>
[ProtoContract]
public class ListByID {
	[ProtoMember(1)]
	public long id;

	public ListByID() {
	}

	public ListByID(long id) {
		this.id = id;
	}
}
