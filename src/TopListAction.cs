using ProtoBuf;

/// <summary>
/// The players' top list as parallel arrays.
/// </summary>
[ProtoContract]
public class TopListAction {
	[ProtoMember(1)]
	public long[] ids;
	[ProtoMember(2)]
	public string[] names;
	[ProtoMember(3)]
	public int[] battleRanks;
	[ProtoMember(4)]
	public long[] allianceIds;
	[ProtoMember(5)]
	public int[] levels;
	[ProtoMember(6)]
	public bool[] warMasters;
	[ProtoMember(7)]
	public string[] allianceNames;
	[ProtoMember(8)]
	public byte[] allianceStatuses;
	[ProtoMember(9)]
	public short[] allianceFrames;
	[ProtoMember(10)]
	public short[] allianceBanners;
}
