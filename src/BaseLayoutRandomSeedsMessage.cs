using ProtoBuf;

/// <summary>
/// The random seeds of the player's base layouts.
/// </summary>
[ProtoContract]
public class BaseLayoutRandomSeedsMessage {
	[ProtoMember(1)]
	public int[] randomSeeds;
}
