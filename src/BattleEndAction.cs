using System;
using ProtoBuf;

/// <summary>
/// The end of a battle.
/// </summary>
[ProtoContract]
public class BattleEndAction {
	[ProtoMember(1)]
	public DateTime timestamp;

	public BattleEndAction() {
	}

	public BattleEndAction(DateTime timestamp) {
		this.timestamp = timestamp;
	}
}
