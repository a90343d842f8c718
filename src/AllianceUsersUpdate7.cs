using ProtoBuf;

/// <summary>
/// The members of an alliance as parallel arrays.
/// </summary>
[ProtoContract]
public class AllianceUsersUpdate7 {
	[ProtoMember(1)]
	public long allianceId;
	[ProtoMember(2)]
	public long[] ids;
	[ProtoMember(3)]
	public string[] names;
	[ProtoMember(4)]
	public int[] battleRanks;
	[ProtoMember(5)]
	public int[] levels;
	[ProtoMember(6)]
	public byte[] allianceStatuses;
	[ProtoMember(7)]
	public bool[] warMasters;
}
