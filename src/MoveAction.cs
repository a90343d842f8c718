using System;
using ProtoBuf;

/// <summary>
/// A building, destroyable or unit moved to a grid position.
/// </summary>
[ProtoContract]
public class MoveAction {
	[ProtoMember(1)]
	public string moveType;
	[ProtoMember(2)]
	public int id;
	[ProtoMember(3)]
	public byte x;
	[ProtoMember(4)]
	public byte y;
	[ProtoMember(5)]
	public DateTime timestamp;

	public MoveAction() {
	}

	public MoveAction(string moveType, int id, byte x, byte y, DateTime timestamp) {
		this.moveType = moveType;
		this.id = id;
		this.x = x;
		this.y = y;
		this.timestamp = timestamp;
	}
}
