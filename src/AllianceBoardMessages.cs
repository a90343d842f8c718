using ProtoBuf;

/// <summary>
/// The alliance board: the topic and the messages as parallel arrays.
/// </summary>
[ProtoContract]
public class AllianceBoardMessages {
	[ProtoMember(1)]
	public long[] posterIds;
	[ProtoMember(2)]
	public byte[] posterAllianceStatuss;
	[ProtoMember(3)]
	public string[] posterNames;
	[ProtoMember(4)]
	public string[] messageTopics;
	[ProtoMember(5)]
	public string[] messageContents;
	[ProtoMember(6)]
	public long[] timeStamps;
	[ProtoMember(7)]
	public string mainTopic;
}
