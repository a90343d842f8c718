using System;
using ProtoBuf;

/// <summary>
/// A hit on a building in battle.
/// </summary>
[ProtoContract]
public class BuildingDamageAction {
	[ProtoMember(1)]
	public int buildingId;
	[ProtoMember(2)]
	public int unitId;
	[ProtoMember(3)]
	public float damageBonus;
	[ProtoMember(4)]
	public int cardType;
	[ProtoMember(5)]
	public float damageReduction;
	[ProtoMember(6)]
	public float buildingHpAfterHit;
	[ProtoMember(7)]
	public DateTime timestamp;

	public BuildingDamageAction() {
	}

	public BuildingDamageAction(int buildingId, int unitId, float damageBonus, int cardType, float damageReduction, float buildingHpAfterHit, DateTime timestamp) {
		this.buildingId = buildingId;
		this.unitId = unitId;
		this.damageBonus = damageBonus;
		this.cardType = cardType;
		this.damageReduction = damageReduction;
		this.buildingHpAfterHit = buildingHpAfterHit;
		this.timestamp = timestamp;
	}
}
