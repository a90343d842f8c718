using ProtoBuf;

/// <summary>
/// New daily missions: task types and counters, the HQ level and the reward for finishing all.
/// </summary>
[ProtoContract]
public class DailyMissionsMessage {
	[ProtoMember(1)]
	public int[] taskTypes;
	[ProtoMember(2)]
	public int[] taskCounters;
	[ProtoMember(3)]
	public int hqLevel;
	[ProtoMember(4)]
	public int allCompletedRewardBlueprintType;
}
