using ProtoBuf;

/// <summary>
/// A player's alliance, war-master and shield state.
/// </summary>
[ProtoContract]
public class UserInfo {
	[ProtoMember(1)]
	public long id;
	[ProtoMember(2)]
	public long allianceID;
	[ProtoMember(3)]
	public string allianceName;
	[ProtoMember(4)]
	public byte allianceStatus;
	[ProtoMember(5)]
	public bool isWarMaster;
	[ProtoMember(6)]
	public int previousScheduledWarId;
	[ProtoMember(7)]
	public long shieldEndTimeTicks;
}
