using ProtoBuf;

/// <summary>
/// Announcements or news items as parallel arrays.
/// </summary>
[ProtoContract]
public class AnnouncementsMessage {
	[ProtoMember(1)]
	public string[] mainTopics;
	[ProtoMember(2)]
	public string[] mainContents;
	[ProtoMember(3)]
	public string[] secondaryContents;
	[ProtoMember(4)]
	public int[] iconIds;
}
