using ProtoBuf;

/// <summary>
/// An alliance's data, asked for by id.
/// </summary>
[ProtoContract]
public class GetAllianceData {
	[ProtoMember(1)]
	public long allianceId;
	[ProtoMember(2)]
	public string name;
	[ProtoMember(3)]
	public int memberCount;
	[ProtoMember(4)]
	public short flagBanner;
	[ProtoMember(5)]
	public short flagFrame;
	[ProtoMember(6)]
	public string description;
	[ProtoMember(7)]
	public byte lockType;
	[ProtoMember(8)]
	public int minBattleRank;
}
