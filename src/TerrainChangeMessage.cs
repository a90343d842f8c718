using ProtoBuf;

/// <summary>
/// The base's new terrain type.
/// </summary>
[ProtoContract]
public class TerrainChangeMessage {
	[ProtoMember(1)]
	public int terrainType;

	public TerrainChangeMessage() {
	}

	public TerrainChangeMessage(int terrainType) {
		this.terrainType = terrainType;
	}
}
