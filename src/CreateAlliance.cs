using ProtoBuf;

/// <summary>
/// Creates an alliance.
/// </summary>
[ProtoContract]
public class CreateAlliance {
	[ProtoMember(1)]
	public string name;
	[ProtoMember(2)]
	public byte lockType;
	[ProtoMember(3)]
	public int minBattleRank;
	[ProtoMember(4)]
	public short flagFrame;
	[ProtoMember(5)]
	public short flagBanner;
	[ProtoMember(6)]
	public string description;

	public CreateAlliance() {
	}

	public CreateAlliance(string name, byte lockType, int minBattleRank, short flagFrame, short flagBanner, string description) {
		this.name = name;
		this.lockType = lockType;
		this.minBattleRank = minBattleRank;
		this.flagFrame = flagFrame;
		this.flagBanner = flagBanner;
		this.description = description;
	}
}
