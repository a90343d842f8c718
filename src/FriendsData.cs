using ProtoBuf;

/// <summary>
/// Asks which players have the given Game Center or Facebook ids; the reply lists them.
/// </summary>
[ProtoContract]
public class FriendsData {
	[ProtoMember(1)]
	public string[] gameCenterIds;
	[ProtoMember(2)]
	public string[] facebookIds;
	[ProtoMember(3)]
	public long[] userIds;
	[ProtoMember(4)]
	public string[] names;

	public FriendsData() {
	}

	public FriendsData(string[] gameCenterIds, string[] facebookIds) {
		this.gameCenterIds = gameCenterIds;
		this.facebookIds = facebookIds;
	}
}
