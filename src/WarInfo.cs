using ProtoBuf;

/// <summary>
/// The id of the player's alliance war.
/// </summary>
[ProtoContract]
public class WarInfo {
	[ProtoMember(1)]
	public int warId;
}
