using ProtoBuf;

/// <summary>
/// A destroyable's id and grid position.
/// </summary>
[ProtoContract]
public class DestroyableBaseMapCheck {
	[ProtoMember(1)]
	public int id;
	[ProtoMember(2)]
	public int xPos;
	[ProtoMember(3)]
	public int yPos;

	public DestroyableBaseMapCheck() {
	}

	public DestroyableBaseMapCheck(int id, int xPos, int yPos) {
		this.id = id;
		this.xPos = xPos;
		this.yPos = yPos;
	}
}
