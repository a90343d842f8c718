using ProtoBuf;

/// <summary>
/// The names of the players that can be attacked, separated by commas.
/// </summary>
[ProtoContract]
public class UserList {
	[ProtoMember(1)]
	public string users;
}
