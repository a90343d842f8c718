using System;
using ProtoBuf;

/// <summary>
/// An action on a destroyable (DestroyableBase.DestroyableAction).
/// </summary>
[ProtoContract]
public class DestroyableAction {
	[ProtoMember(1)]
	public int destroyableId;
	[ProtoMember(2)]
	public int action;
	[ProtoMember(3)]
	public DateTime timestamp;

	public DestroyableAction() {
	}

	public DestroyableAction(int destroyableId, int action, DateTime timestamp) {
		this.destroyableId = destroyableId;
		this.action = action;
		this.timestamp = timestamp;
	}
}
