using ProtoBuf;

/// <summary>
/// A reserve unit set into a slot.
/// </summary>
[ProtoContract]
public class SetReserveUnitAction {
	[ProtoMember(1)]
	public int id;
	[ProtoMember(2)]
	public int index;

	public SetReserveUnitAction() {
	}

	public SetReserveUnitAction(int id, int index) {
		this.id = id;
		this.index = index;
	}
}
