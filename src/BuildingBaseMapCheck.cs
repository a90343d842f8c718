using ProtoBuf;

/// <summary>
/// A building's id and grid position.
/// </summary>
[ProtoContract]
public class BuildingBaseMapCheck {
	[ProtoMember(1)]
	public int id;
	[ProtoMember(2)]
	public int xPos;
	[ProtoMember(3)]
	public int yPos;

	public BuildingBaseMapCheck() {
	}

	public BuildingBaseMapCheck(int id, int xPos, int yPos) {
		this.id = id;
		this.xPos = xPos;
		this.yPos = yPos;
	}
}
