using ProtoBuf;

/// <summary>
/// A list of alliances as parallel arrays (joinable list, top lists, search result), with the
/// war league for the war top list. Sent empty as the request.
/// </summary>
[ProtoContract]
public class AllianceListMessage {
	[ProtoMember(1)]
	public long[] ids;
	[ProtoMember(2)]
	public string[] names;
	[ProtoMember(3)]
	public int[] battleRanks;
	[ProtoMember(4)]
	public int[] playerCounts;
	[ProtoMember(5)]
	public byte[] types;
	[ProtoMember(6)]
	public short[] flagBanners;
	[ProtoMember(7)]
	public short[] flagFrames;
	[ProtoMember(8)]
	public int warLeague;
}
