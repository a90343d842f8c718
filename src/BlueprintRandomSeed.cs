using ProtoBuf;

/// <summary>
/// The seed of the battle's blueprint random.
/// </summary>
[ProtoContract]
public class BlueprintRandomSeed {
	[ProtoMember(1)]
	public int seed;
}
