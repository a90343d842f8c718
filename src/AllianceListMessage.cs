using ProtoBuf;

/// <summary>
/// A list of alliances as parallel arrays (joinable list, top lists, search result), with the
/// war league for the war top list. Sent empty as the request; an empty list reads as empty.
/// </summary>
[ProtoContract]
public class AllianceListMessage {
	[ProtoMember(1)]
	public long[] ids = new long[0];
	[ProtoMember(2)]
	public string[] names = new string[0];
	[ProtoMember(3)]
	public int[] battleRanks = new int[0];
	[ProtoMember(4)]
	public int[] playerCounts = new int[0];
	[ProtoMember(5)]
	public byte[] types = new byte[0];
	[ProtoMember(6)]
	public short[] flagBanners = new short[0];
	[ProtoMember(7)]
	public short[] flagFrames = new short[0];
	[ProtoMember(8)]
	public int warLeague;
}
