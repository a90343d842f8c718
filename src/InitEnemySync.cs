using System;
using ProtoBuf;

/// <summary>
/// The server's time for the start of an enemy base.
/// </summary>
[ProtoContract]
public class InitEnemySync {
	[ProtoMember(1)]
	public DateTime initEnemyTime;
}
