using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * A recorded battle. When recording starts (new ReplayObject(true)) it takes a copy of what the
 * battle begins with: the defender's base, resources and layout, and the attacker's units, slots,
 * battle cards and levels. Replay then adds the commands of the battle in order, each stamped with
 * the fixed-update frame it happened in, and plays them back against a copy of the same base
 * (ResourceGUI.InitReplay). In a network game each command also goes to the server, which keeps
 * the replay for the defender.
 */
[Serializable]
public class ReplayObject
{
	public enum ReplayCommandType
	{
		InitBuildingControllerRandomSeed,
		InitBuildingControllerBuildingObjectsRandomSeed,
		InitPeopleControllerRandomSeed,
		InitPeopleControllerEnemyUnitsBattleRandomForSeedRandom,
		InitProjectileControllerRandomSeed,
		NewUnitTypesAtBattleStart,
		AddUnitTypeToUnitTypesAtBattleStart,
		Deploy,
		SetUnitSlotDeployed,
		SetRequestUnitSlotDeployed,
		SetCurrentUnitSlotNumber,
		ResetCurrentUnitSlotNumbers,
		SetCurrentUnitSlotNumbers,
		SetIsUnitSlotSelectedByDoubleClick,
		SetIsUnitSlotSelectedByMultiSelect,
		Move,
		AttackToUnit,
		AttackToBuilding,
		BattleCard,
		ValidityCheck,
		EndReplay
	}

	/// <summary>
	/// The values of one command, read back by the getter that fits its command type: a seed, a
	/// slot, a unit type, a flag or a destroyed percentage is the first int; a map position is the
	/// first two ints, followed by the slot (Deploy) or the building id (AttackToBuilding); a battle
	/// card is its type and six floats, the hit position then the effect position.
	/// </summary>
	[Serializable]
	public struct ReplayCommandParameters
	{
		public int[] intParameters;
		public float[] floatParameters;

		public ReplayCommandParameters(int value)
		{
			intParameters = new int[] { value };
			floatParameters = null;
		}

		public ReplayCommandParameters(bool value) : this(value ? 1 : 0)
		{
		}

		public ReplayCommandParameters(UnitBase.UnitType unitType) : this((int)unitType)
		{
		}

		public ReplayCommandParameters(int[] values)
		{
			intParameters = (int[])values.Clone();
			floatParameters = null;
		}

		public ReplayCommandParameters(Vector2i mapPosition, int value)
		{
			intParameters = new int[] { mapPosition.x, mapPosition.y, value };
			floatParameters = null;
		}

		public ReplayCommandParameters(BattleCardBase.CardType cardType, Vector3 hitPosition, Vector3 effectPosition)
		{
			intParameters = new int[] { (int)cardType };
			floatParameters = new float[] { hitPosition.x, hitPosition.y, hitPosition.z, effectPosition.x, effectPosition.y, effectPosition.z };
		}

		public int GetBattleRandomSeed() { return intParameters[0]; }
		public int GetUnitSlotDeployed() { return intParameters[0]; }
		public int GetCurrentUnitSlotNumber() { return intParameters[0]; }
		public int[] GetCurrentUnitSlotNumbers() { return (int[])intParameters.Clone(); }
		public bool GetIsUnitSelectedByDoubleClick() { return intParameters[0] != 0; }
		public bool GetIsUnitSelectedByMultiSelecting() { return intParameters[0] != 0; }
		public UnitBase.UnitType GetUnitTypeAtBattleStart() { return (UnitBase.UnitType)intParameters[0]; }
		public int GetEnemyUnitId() { return intParameters[0]; }
		public int GetDestroyedAmount() { return intParameters[0]; }

		public Vector2i GetDeployMapposition() { return new Vector2i(intParameters[0], intParameters[1]); }
		public int GetDeploySlotNumber() { return intParameters[2]; }
		public Vector2i GetMoveMapPosition() { return new Vector2i(intParameters[0], intParameters[1]); }
		public Vector2i GetEnemyBuildingMapPosition() { return new Vector2i(intParameters[0], intParameters[1]); }
		public int GetEnemyBuildingId() { return intParameters[2]; }

		public BattleCardBase.CardType GetBattleCardType() { return (BattleCardBase.CardType)intParameters[0]; }
		public float GetBattleCardHitPositionX() { return floatParameters[0]; }
		public float GetBattleCardHitPositionY() { return floatParameters[1]; }
		public float GetBattleCardHitPositionZ() { return floatParameters[2]; }
		public float GetBattleCardEffectPositionX() { return floatParameters[3]; }
		public float GetBattleCardEffectPositionY() { return floatParameters[4]; }
		public float GetBattleCardEffectPositionZ() { return floatParameters[5]; }
	}

	[Serializable]
	public class ReplayCommand
	{
		public int commandId;
		public int fixedFrameNumber;
		public ReplayCommandType commandType;
		public ReplayCommandParameters commandParameters;

		public ReplayCommand(int commandId, int fixedFrameNumber, ReplayCommandType commandType, ReplayCommandParameters commandParameters)
		{
			this.commandId = commandId;
			this.fixedFrameNumber = fixedFrameNumber;
			this.commandType = commandType;
			this.commandParameters = commandParameters;
		}
	}

	public string versionNumber;
	public DateTime replayStartedDateTime;

	// The defender.
	public List<BuildingBase> targetBaseBuildings = new List<BuildingBase>();
	public List<DestroyableBase> targetBaseDestroyables = new List<DestroyableBase>();
	public Base.UnitLevelsEntry[] targetCurrentUnitLevels = new Base.UnitLevelsEntry[0];
	public Base.TerrainType targetTerrainType;
	public int targetCoins;
	public int targetSupplies;
	public int targetAllianceMoney;
	public string targetCurrentLayout;

	// The attacker.
	public List<UnitBase> attackerBaseUnits = new List<UnitBase>();
	public List<Base.UnitSlot> attackerUnitSlots = new List<Base.UnitSlot>();
	public Base.RequestUnitSlot attackerRequestUnitSlot;
	public List<BattleCardBase> attackerBaseBattleCards = new List<BattleCardBase>();
	public List<Base.CardSlot> attackerCardSlots = new List<Base.CardSlot>();
	public Base.UnitLevelsEntry[] attackerCurrentUnitLevels = new Base.UnitLevelsEntry[0];
	public Base.BattleCardLevelsEntry[] attackerCurrentBattleCardLevels = new Base.BattleCardLevelsEntry[0];
	public List<BlueprintBonusType> blueprintBonusTypes = new List<BlueprintBonusType>();

	public List<ReplayCommand> replayCommands = new List<ReplayCommand>();

	public ReplayDebugger replayDebugger;
	public ReplayDebugger replayDebuggerForPlayReplay;

	/// <summary>
	/// With takeSnapshot the battle that is starting is copied: GVar's enemy base and user are the
	/// target, its player base the attacker.
	/// </summary>
	public ReplayObject(bool takeSnapshot)
	{
		if (!takeSnapshot)
		{
			return;
		}

		GVar gVar = GVar.Instance;
		Base target = gVar.enemyBase;
		Base attacker = gVar.playerBase;

		versionNumber = "2.3.0.0";
		replayStartedDateTime = gVar.timestamp;

		for (int i = 0; i < target.baseBuildings.Count; i++)
		{
			targetBaseBuildings.Add(Base.CopyBuilding(target.baseBuildings[i]));
		}
		for (int i = 0; i < target.baseDestroyables.Count; i++)
		{
			targetBaseDestroyables.Add(Base.CopyDestroyable(target.baseDestroyables[i]));
		}
		targetCurrentUnitLevels = new Base.UnitLevelsEntry[target.currentUnitLevels.Length];
		for (int i = 0; i < targetCurrentUnitLevels.Length; i++)
		{
			targetCurrentUnitLevels[i] = new Base.UnitLevelsEntry(target.currentUnitLevels[i]);
		}
		targetTerrainType = target.terrainType;
		targetCoins = gVar.enemyUser.coins;
		targetSupplies = gVar.enemyUser.supplies;
		targetAllianceMoney = gVar.enemyUser.allianceMoney;
		targetCurrentLayout = gVar.enemyUser.currentLayout;

		for (int i = 0; i < attacker.baseUnits.Count; i++)
		{
			attackerBaseUnits.Add(Base.CopyUnitBase(attacker.baseUnits[i]));
		}
		for (int i = 0; i < attacker.unitSlots.Count; i++)
		{
			attackerUnitSlots.Add(new Base.UnitSlot(attacker.unitSlots[i]));
		}
		attackerRequestUnitSlot = new Base.RequestUnitSlot(attacker.requestUnitSlot);
		for (int i = 0; i < attacker.baseBattleCards.Count; i++)
		{
			attackerBaseBattleCards.Add(Base.CopyBattleCard(attacker.baseBattleCards[i]));
		}
		for (int i = 0; i < attacker.cardSlots.Count; i++)
		{
			attackerCardSlots.Add(new Base.CardSlot(attacker.cardSlots[i]));
		}
		attackerCurrentUnitLevels = new Base.UnitLevelsEntry[attacker.currentUnitLevels.Length];
		for (int i = 0; i < attackerCurrentUnitLevels.Length; i++)
		{
			attackerCurrentUnitLevels[i] = new Base.UnitLevelsEntry(attacker.currentUnitLevels[i]);
		}
		attackerCurrentBattleCardLevels = new Base.BattleCardLevelsEntry[attacker.currentBattleCardLevels.Length];
		for (int i = 0; i < attackerCurrentBattleCardLevels.Length; i++)
		{
			attackerCurrentBattleCardLevels[i] = new Base.BattleCardLevelsEntry(attacker.currentBattleCardLevels[i]);
		}
		blueprintBonusTypes = gVar.battleController.GetBlueprintBoostsActiveInThisBattle(gVar.timestamp);
	}

	public void NewCommand(int fixedFrameNumber, ReplayCommandType commandType, ReplayCommandParameters commandParameters)
	{
		int commandId = replayCommands.Count;
		replayCommands.Add(new ReplayCommand(commandId, fixedFrameNumber, commandType, commandParameters));

		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendReplayCommand(commandId, fixedFrameNumber, commandType, commandParameters);
		}
	}

	/// <summary>
	/// The frame of the EndReplay command; int.MaxValue when the battle never recorded its end.
	/// </summary>
	public int FindReplayBattleEndFrame()
	{
		for (int i = 0; i < replayCommands.Count; i++)
		{
			if (replayCommands[i].commandType == ReplayCommandType.EndReplay)
			{
				return replayCommands[i].fixedFrameNumber;
			}
		}
		return int.MaxValue;
	}
}
