using System;
using ProtoBuf;

/// <summary>
/// The sync sent with every frame while playing: the player's resources and the receipts; the server's answer acknowledges order numbers.
/// </summary>
[ProtoContract]
public class SyncConnection {
	[ProtoMember(1)]
	public int id;
	[ProtoMember(2)]
	public int coins;
	[ProtoMember(3)]
	public int supplies;
	[ProtoMember(4)]
	public int medals;
	[ProtoMember(5)]
	public int unitCount;
	[ProtoMember(6)]
	public int[] messageReceipts;
	[ProtoMember(7)]
	public DateTime timestamp;
	[ProtoMember(8)]
	public DateTime lastActivityTime;

	public SyncConnection() {
	}

	public SyncConnection(int id, int coins, int supplies, int medals, int unitCount, int[] messageReceipts, DateTime timestamp, DateTime lastActivityTime) {
		this.id = id;
		this.coins = coins;
		this.supplies = supplies;
		this.medals = medals;
		this.unitCount = unitCount;
		this.messageReceipts = messageReceipts;
		this.timestamp = timestamp;
		this.lastActivityTime = lastActivityTime;
	}
}
