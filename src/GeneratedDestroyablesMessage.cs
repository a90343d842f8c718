using ProtoBuf;

/// <summary>
/// Destroyables that the server generated in the player's base.
/// </summary>
[ProtoContract]
public class GeneratedDestroyablesMessage {
	[ProtoMember(1)]
	public int[] ids;
	[ProtoMember(2)]
	public int[] type;
	[ProtoMember(3)]
	public int[] x;
	[ProtoMember(4)]
	public int[] y;
}
