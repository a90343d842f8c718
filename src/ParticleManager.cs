/*
 * Pools particle effect instances for resource collection, battle cards, unit deaths and building
 * or mine explosions, and hands them out in rotation. InitParticles fills the three resource pools
 * at fixed sizes. InitBattleParticles sizes every battle pool from the player's card slots, unit
 * slots and request slot and from the enemy base's buildings, so it must run after those are set
 * and before any battle getter is called. Each pool is an array paired with an index field: a
 * getter returns the entry at the index and then advances it modulo the array length, so once a
 * pool is used up its oldest instance is handed out again. Battle card timing values are read once
 * from the card prefabs' child particle systems and returned by card type.
 */
using UnityEngine;

/// <summary>
/// A MonoBehaviour, so the public prefab fields are serialized on the component and the inherited
/// static Instantiate is available for cloning.
/// </summary>
public class ParticleManager : MonoBehaviour
{
	/// <summary>
	/// The dust, hover dust, broken mine smoke and rearm prefabs are only stored here; no method of
	/// this class instantiates them.
	/// </summary>
	public GameObject vehicleDust;
	public GameObject vehicleDustSnow;
	public GameObject hoverDust;
	public GameObject hoverDustSnow;
	public GameObject brokenMineSmoke;
	public GameObject rearmMine;
	/// <summary>
	/// Pooled by InitParticles. If one of these three is left unassigned, its array is still
	/// allocated but every slot stays null, so GetCollectParticle returns null for that resource.
	/// </summary>
	public GameObject collectCoinsPrefab;
	public GameObject collectSteelPrefab;
	public GameObject collectAllianceMoneyPrefab;
	/// <summary>
	/// The blueprint prefabs are held for other code; nothing in this class clones them.
	/// </summary>
	public GameObject blueprintFoundRedPrefab;
	public GameObject blueprintFoundGreenPrefab;
	public GameObject blueprintFoundBluePrefab;
	public GameObject blueprintFoundGoldPrefab;
	/// <summary>
	/// bombRobotExplosionPrefab through empMineExplosionPrefab are pooled by InitBattleParticles. A
	/// null prefab leaves its pool at full length but filled with null entries.
	/// </summary>
	public GameObject bombRobotExplosionPrefab;
	public GameObject turretArisePrefab;
	public GameObject buildingExplosionPrefab;
	public GameObject vehicleExplosionPrefab;
	public GameObject aircraftExplosionPrefab;
	public GameObject droneExplosionPrefab;
	public GameObject jetpackExplosionPrefab;
	public GameObject mineExplosionPrefab;
	public GameObject missileExplosionPrefab;
	public GameObject empMineExplosionPrefab;
	/// <summary>
	/// Not used by any method here, unlike the explosion prefabs around it.
	/// </summary>
	public GameObject empEffectOnUnitPrefab;
	/// <summary>
	/// Besides being cloned, these three card prefabs are searched for children named Hit and
	/// Hit/Explosion to read the damage and deactivation delays.
	/// </summary>
	public GameObject battleCardArtilleryStrikePrefab;
	public GameObject battleCardEMPPrefab;
	public GameObject battleCardNukeAttackPrefab;
	
	/// <summary>
	/// Holds one instance per shell of every artillery card. The index always points at the next
	/// entry to hand out and only GetBattleCardParticle advances it.
	/// </summary>
	private ParticleSetInactive[] artilleryStrikeParticles; private int artilleryStrikeParticleIndex;
	/// <summary>
	/// Start delay, in seconds, of the prefab's Hit/Explosion particle system. It stays 0 if that
	/// child or its ParticleSystem is missing.
	/// </summary>
	private float artilleryStrikeParticleDelayToCauseDamage;
	/// <summary>
	/// Duration of the prefab's Hit particle system. Like the damage delay, it is left unchanged (0
	/// at first) when the child is absent.
	/// </summary>
	private float artilleryStrikeParticleDelayToSetInactive;

	/// <summary>
	/// Same layout as the artillery fields, but with one instance per EMP card.
	/// </summary>
	private ParticleSetInactive[] empParticles; private int empParticleIndex;
	private float empParticleDelayToCauseDamage;
	private float empParticleDelayToSetInactive;

	/// <summary>
	/// Same layout again, with one instance per Nuke card.
	/// </summary>
	private ParticleSetInactive[] nukeParticles; private int nukeParticleIndex;
	private float nukeParticleDelayToCauseDamage;
	private float nukeParticleDelayToSetInactive;

	/// <summary>
	/// Every array and index pair below works alike: the index starts at 0, is advanced only by its
	/// getter, and wraps at the array length.
	/// </summary>
	private ParticleSetInactive[] collectCoinsParticles; private int collectCoinsParticleIndex;
	private ParticleSetInactive[] collectSteelParticles; private int collectSteelParticleIndex;
	private ParticleSetInactive[] collectAllianceMoneyParticles; private int collectAllianceMoneyParticleIndex;
	private ParticleSetInactive[] bombRobotExplosionParticles; private int bombRobotExplosionParticleIndex;
	private ParticleSetInactive[] turretAriseParticles; private int turretAriseParticleIndex;
	private ParticleSetInactive[] buildingExplosionParticles; private int buildingExplosionParticleIndex;
	private ParticleSetInactive[] vehicleExplosionParticles; private int vehicleExplosionParticleIndex;
	private ParticleSetInactive[] aircraftExplosionParticles; private int aircraftExplosionParticleIndex;
	private ParticleSetInactive[] droneExplosionParticles; private int droneExplosionParticleIndex;
	private ParticleSetInactive[] jetpackExplosionParticles; private int jetpackExplosionParticleIndex;
	private ParticleSetInactive[] mineExplosionParticles; private int mineExplosionParticleIndex;
	private ParticleSetInactive[] missileExplosionParticles; private int missileExplosionParticleIndex;
	private ParticleSetInactive[] empMineExplosionParticles; private int empMineExplosionParticleIndex;
	
	/// <summary>
	/// Resource path strings exposed for other classes; nothing in this class reads them.
	/// </summary>
	public static readonly string handRipple = "Prefabs/Particles/Hand_ripple";
	public static readonly string claimParticle = "Prefabs/Particles/Particle_claim_reward";

	public static readonly string buildingBoost = "Prefabs/Particles/BuildingBoost";
	public static readonly string buildingStartBoost = "Prefabs/Particles/Booststart";
	/// <summary>
	/// Per-building size values kept beside the boost paths; no method here uses them.
	/// </summary>
	public static readonly float buildingBoostStartSizeAABattery = 1.0f;
	public static readonly float buildingBoostStartSizeMortar = 1.2f;
	public static readonly float buildingBoostStartSizeSniperTower = 1.2f;
	public static readonly float buildingBoostStartSizeTurret = 1.0f;
	public static readonly float buildingBoostStartSizeATGun = 1.2f;
	public static readonly float buildingBoostStartSizeBunker = 1.3f;
	public static readonly float buildingBoostStartSizeOilWell = 1.5f;
	public static readonly float buildingBoostStartSizeReserve = 1.5f;
	public static readonly float buildingBoostStartSizeSupplyFactory = 1.3f;
	public static readonly float buildingBoostStartSizeBarracks = 2.2f;
	public static readonly float buildingBoostStartSizeHangar = 2.1f;
	public static readonly float buildingBoostStartSizeTechnologyCenter = 1.9f;
	public static readonly float buildingBoostStartSizeVehicleFactory = 2.3f;
	public static readonly float buildingBoostStartSizeEliteBarracks = 2.1f;
	public static readonly float buildingBoostStartSizeTesla = 1.2f;
	public static readonly string buildingPositioning = "Prefabs/Particles/BuildingPosition";
	public static readonly string buildingPositioningSnow = "Prefabs/Particles/BuildingPosition_snow";
	public static readonly string buildingBuild = "Prefabs/Particles/BuildingBuild";
	public static readonly string buildingBuildSnow = "Prefabs/Particles/BuildingBuild_snow";
	public static readonly string buildingUpgrade = "Prefabs/Particles/BuildingUpgrade";
	public static readonly string buildingUpgradeSnow = "Prefabs/Particles/BuildingUpgrade_snow";
	public static readonly string buildingUpgradeArmor = "Prefabs/Particles/BuildingUpgradeArmor";
	public static readonly string fixBuildingInStart = "Prefabs/Particles/BuildingRepair";
	public static readonly string medalFound = "Prefabs/Particles/Medal";

	public static readonly string removeObstacle = "Prefabs/Particles/Remove_obstacle";
	public static readonly string removeObstacleSnow = "Prefabs/Particles/Remove_obstacle_snow";
	public static readonly string scareChicken = "Prefabs/Particles/Chicken_puff";
	public static readonly string fishJump = "Prefabs/Particles/Fish_jump";
	public static readonly string gotoIndicator = "Prefabs/Particles/Goto_ring";

	public static readonly string unitSlotDrag = "Prefabs/Particles/BattleCards/Target_ring_units_drag";

	public static readonly string battleCardArtilleryStrikeDrag = "Prefabs/Particles/BattleCards/Target_ring_drag";
	public static readonly string battleCardAssault = "Prefabs/Particles/BattleCards/Assault";
	public static readonly string battleCardAssaultDrag = "Prefabs/Particles/BattleCards/Assault_drag";
	public static readonly string battleCardMedic = "Prefabs/Particles/BattleCards/Medic";
	public static readonly string battleCardMedicDrag = "Prefabs/Particles/BattleCards/Medic_drag";
	public static readonly string battleCardEMPActiveSmall = "Prefabs/Particles/BattleCards/EMP_active_small";
	public static readonly string battleCardEMPActiveMedium = "Prefabs/Particles/BattleCards/EMP_active_medium";
	public static readonly string battleCardEMPActiveLarge = "Prefabs/Particles/BattleCards/EMP_active_large";
	public static readonly string battleCardEMPDrag = "Prefabs/Particles/BattleCards/EMP_drag";
	public static readonly string battleCardArmour = "Prefabs/Particles/BattleCards/Armor";
	public static readonly string battleCardArmourDrag = "Prefabs/Particles/BattleCards/Armor_drag";
	public static readonly string battleCardSpeed = "Prefabs/Particles/BattleCards/Speed";
	public static readonly string battleCardSpeedDrag = "Prefabs/Particles/BattleCards/Speed_drag";
	public static readonly string battleCardNukeAttackDrag = "Prefabs/Particles/BattleCards/Target_ring_nuke_drag";

	/// <summary>
	/// Position given to every pooled clone when it is created. The getters never move an instance,
	/// so placing the effect is left to whoever takes it. This field is not readonly, so assigning
	/// it elsewhere changes where later clones appear.
	/// </summary>
	public static Vector3 particleInactivePosition = new Vector3(9999.0f, 9999.0f, 9999.0f);
	
	/// <summary>
	/// Builds the three resource collection pools at sizes six, six and one. It does not touch
	/// battle state. Calling it again replaces the arrays with freshly cloned instances.
	/// </summary>
	public void InitParticles()
	{
		// With six coin instances, the seventh request in a row gets the instance handed out
		// first: index 5 returns slot 5, then 6 % 6 wraps the index to 0.
		collectCoinsParticles = new ParticleSetInactive[6];
		if (collectCoinsPrefab != null)
		{
			// Each clone keeps the prefab's own rotation and takes only the shared inactive
			// position. The pool stores the clone's ParticleSetInactive component, not the
			// GameObject.
			for (int i = 0; i < collectCoinsParticles.Length; i++)
				collectCoinsParticles[i] = ((GameObject)Instantiate(collectCoinsPrefab, particleInactivePosition, collectCoinsPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
		collectSteelParticles = new ParticleSetInactive[6];
		if (collectSteelPrefab != null)
		{
			for (int i = 0; i < collectSteelParticles.Length; i++)
				collectSteelParticles[i] = ((GameObject)Instantiate(collectSteelPrefab, particleInactivePosition, collectSteelPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
		// A one-slot pool: every GetCollectParticle call for AllianceMoney returns this same
		// instance, because the index wraps back to 0 each time.
		collectAllianceMoneyParticles = new ParticleSetInactive[1];
		if (collectAllianceMoneyPrefab != null)
		{
			for (int i = 0; i < collectAllianceMoneyParticles.Length; i++)
				collectAllianceMoneyParticles[i] = ((GameObject)Instantiate(collectAllianceMoneyPrefab, particleInactivePosition, collectAllianceMoneyPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
	}
	
	/// <summary>
	/// Sizes each battle pool from the current match setup and creates all clones up front. It
	/// reads the player base from GVar.Instance.GetPlayerBase() and the enemy base's building list,
	/// so both must be filled before the call.
	/// </summary>
	public void InitBattleParticles()
	{
		// Counts one per slot holding an ArtilleryStrike card; the same card type in several slots
		// counts once per slot.
		int countArtilleryStrike = 0;
		for (int i = 0; i < GVar.Instance.GetPlayerBase().cardSlots.Count; i++)
		{
			if (GVar.Instance.GetPlayerBase().cardSlots[i].cardType == BattleCardBase.CardType.ArtilleryStrike) countArtilleryStrike++;
		}
		// Each artillery card gets one instance per shell. For example, two artillery cards with
		// artilleryStrikeShellCount at 5 give ten instances. With no artillery card the array has
		// length 0 and GetBattleCardParticle returns null.
		artilleryStrikeParticles = new ParticleSetInactive[countArtilleryStrike * GVar.Instance.artilleryStrikeShellCount];
		if (battleCardArtilleryStrikePrefab != null)
		{
			for (int i = 0; i < artilleryStrikeParticles.Length; i++)
				artilleryStrikeParticles[i] = ((GameObject)Instantiate(battleCardArtilleryStrikePrefab, particleInactivePosition, battleCardArtilleryStrikePrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
			
			// Timing is read from the prefab asset, not from a clone, and the value serves every
			// pooled clone made from it. FindChild takes a slash-separated path, here the
			// Explosion child under Hit.
			Transform hitExplosionTransform = battleCardArtilleryStrikePrefab.transform.FindChild("Hit/Explosion");
			if (hitExplosionTransform!=null && hitExplosionTransform.GetComponent<ParticleSystem>()!=null)
			{
				// startDelay is how long the Explosion system waits before emitting;
				// GetBattleCardDelayToCauseDamage returns this value.
				artilleryStrikeParticleDelayToCauseDamage = hitExplosionTransform.GetComponent<ParticleSystem>().startDelay;
			}
			
			Transform hitTransform = battleCardArtilleryStrikePrefab.transform.FindChild("Hit");
			if (hitTransform!=null && hitTransform.GetComponent<ParticleSystem>()!=null)
			{
				// The Hit system's duration becomes the value returned by
				// GetBattleCardDelayToSetInactive.
				artilleryStrikeParticleDelayToSetInactive = hitTransform.GetComponent<ParticleSystem>().duration;
			}
		}
		
		// The EMP pool gets one instance per EMP card slot. Its timing is read from the same child
		// names as for artillery.
		int countEMP = 0;
		for (int i = 0; i < GVar.Instance.GetPlayerBase().cardSlots.Count; i++)
		{
			if (GVar.Instance.GetPlayerBase().cardSlots[i].cardType == BattleCardBase.CardType.EMP) countEMP++;
		}
		empParticles = new ParticleSetInactive[countEMP];
		if (battleCardEMPPrefab != null)
		{
			for (int i = 0; i < empParticles.Length; i++)
				empParticles[i] = ((GameObject)Instantiate(battleCardEMPPrefab, particleInactivePosition, battleCardEMPPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
			
			Transform hitExplosionTransform = battleCardEMPPrefab.transform.FindChild("Hit/Explosion");
			if (hitExplosionTransform!=null && hitExplosionTransform.GetComponent<ParticleSystem>()!=null)
			{
				empParticleDelayToCauseDamage = hitExplosionTransform.GetComponent<ParticleSystem>().startDelay;
			}
			
			Transform hitTransform = battleCardEMPPrefab.transform.FindChild("Hit");
			if (hitTransform!=null && hitTransform.GetComponent<ParticleSystem>()!=null)
			{
				empParticleDelayToSetInactive = hitTransform.GetComponent<ParticleSystem>().duration;
			}
		}
		
		// The nuke pool mirrors the EMP one: one instance per Nuke card slot, with timing read the
		// same way.
		int countNuke = 0;
		for (int i = 0; i < GVar.Instance.GetPlayerBase().cardSlots.Count; i++)
		{
			if (GVar.Instance.GetPlayerBase().cardSlots[i].cardType == BattleCardBase.CardType.Nuke) countNuke++;
		}
		nukeParticles = new ParticleSetInactive[countNuke];
		if (battleCardNukeAttackPrefab != null)
		{
			for (int i = 0; i < nukeParticles.Length; i++)
				nukeParticles[i] = ((GameObject)Instantiate(battleCardNukeAttackPrefab, particleInactivePosition, battleCardNukeAttackPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
			
			Transform hitExplosionTransform = battleCardNukeAttackPrefab.transform.FindChild("Hit/Explosion");
			if (hitExplosionTransform!=null && hitExplosionTransform.GetComponent<ParticleSystem>()!=null)
			{
				nukeParticleDelayToCauseDamage = hitExplosionTransform.GetComponent<ParticleSystem>().startDelay;
			}
			
			Transform hitTransform = battleCardNukeAttackPrefab.transform.FindChild("Hit");
			if (hitTransform!=null && hitTransform.GetComponent<ParticleSystem>()!=null)
			{
				nukeParticleDelayToSetInactive = hitTransform.GetComponent<ParticleSystem>().duration;
			}
		}
		
		// Bomb robots count once per unit slot, plus one more if the request slot holds a bomb
		// robot. A null request slot adds nothing.
		int countBombRobot = 0;
		for (int i = 0; i < GVar.Instance.GetPlayerBase().unitSlots.Count; i++)
		{
			if (GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.BombRobot) countBombRobot++;
		}
		if (GVar.Instance.GetPlayerBase().requestUnitSlot != null && GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.BombRobot) countBombRobot++;
		bombRobotExplosionParticles = new ParticleSetInactive[countBombRobot];
		if (bombRobotExplosionPrefab != null)
		{
			for (int i = 0; i < bombRobotExplosionParticles.Length; i++)
				bombRobotExplosionParticles[i] = ((GameObject)Instantiate(bombRobotExplosionPrefab, particleInactivePosition, bombRobotExplosionPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
		
		int countTurrets = 0;
		// The enemy base is read directly as a field, while the player base is fetched through
		// GetPlayerBase().
		for (int i = 0; i < GVar.Instance.enemyBase.baseBuildings.Count; i++)
		{
			if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.Turret) countTurrets++;
		}
		// One turret arise effect per Turret building in the enemy base.
		turretAriseParticles = new ParticleSetInactive[countTurrets];
		if (turretArisePrefab != null)
		{
			for (int i = 0; i < turretAriseParticles.Length; i++)
				turretAriseParticles[i] = ((GameObject)Instantiate(turretArisePrefab, particleInactivePosition, turretArisePrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
		
		// Building explosions use a fixed pool of eight regardless of base size, so a ninth
		// explosion reuses the first instance handed out.
		int countBuildingExplosion = 8;
		buildingExplosionParticles = new ParticleSetInactive[countBuildingExplosion];
		if (buildingExplosionPrefab != null)
		{
			for (int i = 0; i < buildingExplosionParticles.Length; i++)
			{
				buildingExplosionParticles[i] = ((GameObject)Instantiate(buildingExplosionPrefab, particleInactivePosition, buildingExplosionPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
				// When Functions.IsLowiPhoneGeneration returns true, the End_smoke child of each
				// clone is deactivated, so those explosions play without it.
				if (Functions.IsLowiPhoneGeneration()) ((buildingExplosionParticles[i].transform.FindChild("End_smoke"))).gameObject.SetActive(false);
			}
		}
		
		// Four ground vehicle types share one pool. GetUnitExplosionParticle routes the same four
		// types to it, so the two lists must stay in step.
		int countVehicle = 0;
		for (int i = 0; i < GVar.Instance.GetPlayerBase().unitSlots.Count; i++)
		{
			if (GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.LightArmouredCar ||
			    GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.ArmouredFightingVehicle ||
			    GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.MissileTank ||
			    GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.Hovercraft) countVehicle++;
		}
		if (GVar.Instance.GetPlayerBase().requestUnitSlot != null)
		{
			if (GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.LightArmouredCar ||
			    GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.ArmouredFightingVehicle ||
			    GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.MissileTank ||
			    GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.Hovercraft) countVehicle++;
		}
		// Two instances per vehicle. For example, three vehicle slots plus a requested Hovercraft
		// give 4 × 2 = 8.
		vehicleExplosionParticles = new ParticleSetInactive[countVehicle * 2];
		if (vehicleExplosionPrefab != null)
		{
			for (int i = 0; i < vehicleExplosionParticles.Length; i++)
				vehicleExplosionParticles[i] = ((GameObject)Instantiate(vehicleExplosionPrefab, particleInactivePosition, vehicleExplosionPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
		
		// Attack helicopters and gunships share the aircraft pool, which gets two instances per
		// aircraft, again counting a matching request slot.
		int countAircraft = 0;
		for (int i = 0; i < GVar.Instance.GetPlayerBase().unitSlots.Count; i++)
		{
			if (GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.AttackHelicopter ||
			    GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.Gunship) countAircraft++;
		}
		if (GVar.Instance.GetPlayerBase().requestUnitSlot != null)
		{
			if (GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.AttackHelicopter ||
			    GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.Gunship) countAircraft++;
		}
		aircraftExplosionParticles = new ParticleSetInactive[countAircraft * 2];
		if (aircraftExplosionPrefab != null)
		{
			for (int i = 0; i < aircraftExplosionParticles.Length; i++)
				aircraftExplosionParticles[i] = ((GameObject)Instantiate(aircraftExplosionPrefab, particleInactivePosition, aircraftExplosionPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
		
		int countDrone = 0;
		for (int i = 0; i < GVar.Instance.GetPlayerBase().unitSlots.Count; i++)
		{
			if (GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.Drone) countDrone++;
		}
		if (GVar.Instance.GetPlayerBase().requestUnitSlot != null && GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.Drone) countDrone++;
		// Seven instances per drone. For example, two drone slots and a requested drone give 3 × 7
		// = 21.
		droneExplosionParticles = new ParticleSetInactive[countDrone * 7];
		if (droneExplosionPrefab != null)
		{
			for (int i = 0; i < droneExplosionParticles.Length; i++)
				droneExplosionParticles[i] = ((GameObject)Instantiate(droneExplosionPrefab, particleInactivePosition, droneExplosionPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
		
		int countJetpack = 0;
		for (int i = 0; i < GVar.Instance.GetPlayerBase().unitSlots.Count; i++)
		{
			if (GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.Jetpack) countJetpack++;
		}
		if (GVar.Instance.GetPlayerBase().requestUnitSlot != null && GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.Jetpack) countJetpack++;
		// Three instances per jetpack unit, including a jetpack in the request slot.
		jetpackExplosionParticles = new ParticleSetInactive[countJetpack * 3];
		if (jetpackExplosionPrefab != null)
		{
			for (int i = 0; i < jetpackExplosionParticles.Length; i++)
				jetpackExplosionParticles[i] = ((GameObject)Instantiate(jetpackExplosionPrefab, particleInactivePosition, jetpackExplosionPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
		
		// AP and AT mines share one pool with one instance per mine in the enemy base. EMP mines
		// get their own pool below.
		int countMines = 0;
		for (int i = 0; i < GVar.Instance.enemyBase.baseBuildings.Count; i++)
		{
			if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.APMine || GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.ATMine) countMines++;
		}
		mineExplosionParticles = new ParticleSetInactive[countMines];
		if (mineExplosionPrefab != null)
		{
			for (int i = 0; i < mineExplosionParticles.Length; i++)
			{
				mineExplosionParticles[i] = ((GameObject)Instantiate(mineExplosionPrefab, particleInactivePosition, mineExplosionPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
				// Same low-device reduction as for building explosions: End_smoke is switched off
				// on each mine clone.
				if (Functions.IsLowiPhoneGeneration()) ((mineExplosionParticles[i].transform.FindChild("End_smoke"))).gameObject.SetActive(false);
			}
		}
		
		// Missile explosions are summed from both sides. Each player slot adds 8 for a
		// MissileTrooper, 4 for a MissileTank and 2 for a Gunship. Each enemy building adds 2 for
		// an AABattery and 1 for an AAMine. For example, two troopers, one missile tank, three AA
		// batteries and one AA mine give 16 + 4 + 6 + 1 = 27.
		int countMissiles = 0;
		for (int i = 0; i < GVar.Instance.GetPlayerBase().unitSlots.Count; i++)
		{
			if (GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.MissileTrooper) countMissiles += 8;
			else if (GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.MissileTank) countMissiles += 4;
			else if (GVar.Instance.GetPlayerBase().unitSlots[i].unitType == UnitBase.UnitType.Gunship) countMissiles += 2;
		}
		for (int i = 0; i < GVar.Instance.enemyBase.baseBuildings.Count; i++)
		{
			if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.AABattery) countMissiles += 2;
			else if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.AAMine) countMissiles += 1;
		}
		// The request slot adds at most one of the three amounts, because the else-if chain stops
		// at the first match.
		if (GVar.Instance.GetPlayerBase().requestUnitSlot != null && GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.MissileTrooper) countMissiles += 8;
		else if (GVar.Instance.GetPlayerBase().requestUnitSlot != null && GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.MissileTank) countMissiles += 4;
		else if (GVar.Instance.GetPlayerBase().requestUnitSlot != null && GVar.Instance.GetPlayerBase().requestUnitSlot.unitType == UnitBase.UnitType.Gunship) countMissiles += 2;
		missileExplosionParticles = new ParticleSetInactive[countMissiles];
		if (missileExplosionPrefab != null)
		{
			for (int i = 0; i < missileExplosionParticles.Length; i++)
				missileExplosionParticles[i] = ((GameObject)Instantiate(missileExplosionPrefab, particleInactivePosition, missileExplosionPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
		
		// One EMP mine explosion per EMPMine building in the enemy base.
		int countEMPMines = 0;
		for (int i = 0; i < GVar.Instance.enemyBase.baseBuildings.Count; i++)
		{
			if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.EMPMine) countEMPMines++;
		}
		empMineExplosionParticles = new ParticleSetInactive[countEMPMines];
		if (empMineExplosionPrefab != null)
		{
			for (int i = 0; i < empMineExplosionParticles.Length; i++)
				empMineExplosionParticles[i] = ((GameObject)Instantiate(empMineExplosionPrefab, particleInactivePosition, empMineExplosionPrefab.transform.rotation)).GetComponent<ParticleSetInactive>();
		}
	}

	/// <summary>
	/// Hands out the next pooled instance for an artillery, EMP or nuke card and advances that
	/// pool's index. Any other card type, a pool that has not been built yet, or an empty pool
	/// returns null.
	/// </summary>
	public ParticleSetInactive GetBattleCardParticle(BattleCardBase.CardType cardType)
	{
		switch (cardType)
		{
		case BattleCardBase.CardType.ArtilleryStrike:
			if (artilleryStrikeParticles != null && artilleryStrikeParticles.Length > 0)
			{
				// The post-increment takes the current slot and moves on, and the modulo wraps it.
				// With three instances the order is 0, 1, 2, 0, and the stored index stays below
				// the array length.
				int result = artilleryStrikeParticleIndex++;
				artilleryStrikeParticleIndex = artilleryStrikeParticleIndex%artilleryStrikeParticles.Length;
				return artilleryStrikeParticles[result];
			}
			break;
		case BattleCardBase.CardType.EMP:
			if (empParticles != null && empParticles.Length > 0)
			{
				int result = empParticleIndex++;
				empParticleIndex = empParticleIndex%empParticles.Length;
				return empParticles[result];
			}
			break;
		case BattleCardBase.CardType.Nuke:
			if (nukeParticles != null && nukeParticles.Length > 0)
			{
				int result = nukeParticleIndex++;
				nukeParticleIndex = nukeParticleIndex%nukeParticles.Length;
				return nukeParticles[result];
			}
			break;
		}
		return null;
	}
	/// <summary>
	/// Returns the startDelay read from the card prefab's Hit/Explosion system. It returns 0 for
	/// other card types, or when that child was never found.
	/// </summary>
	public float GetBattleCardDelayToCauseDamage(BattleCardBase.CardType cardType)
	{
		switch (cardType)
		{
		case BattleCardBase.CardType.ArtilleryStrike:
			return artilleryStrikeParticleDelayToCauseDamage;
		case BattleCardBase.CardType.EMP:
			return empParticleDelayToCauseDamage;
		case BattleCardBase.CardType.Nuke:
			return nukeParticleDelayToCauseDamage;
		}
		return 0.0f;
	}
	/// <summary>
	/// Returns the duration of the card prefab's Hit system, with the same 0 fallback for other
	/// card types or a missing child.
	/// </summary>
	public float GetBattleCardDelayToSetInactive(BattleCardBase.CardType cardType)
	{
		switch (cardType)
		{
		case BattleCardBase.CardType.ArtilleryStrike:
			return artilleryStrikeParticleDelayToSetInactive;
		case BattleCardBase.CardType.EMP:
			return empParticleDelayToSetInactive;
		case BattleCardBase.CardType.Nuke:
			return nukeParticleDelayToSetInactive;
		}
		return 0.0f;
	}
	
	/// <summary>
	/// Picks the collect pool by resource type; Supplies uses the steel pool. Any type other than
	/// Coins, Supplies and AllianceMoney returns null.
	/// </summary>
	public ParticleSetInactive GetCollectParticle(GameResource.ResourceType resourceType)
	{
		switch (resourceType)
		{
		case GameResource.ResourceType.Coins:
			if (collectCoinsParticles != null && collectCoinsParticles.Length > 0)
			{
				int result = collectCoinsParticleIndex++;
				collectCoinsParticleIndex = collectCoinsParticleIndex%collectCoinsParticles.Length;
				return collectCoinsParticles[result];
			}
			break;
		case GameResource.ResourceType.Supplies:
			if (collectSteelParticles != null && collectSteelParticles.Length > 0)
			{
				int result = collectSteelParticleIndex++;
				collectSteelParticleIndex = collectSteelParticleIndex%collectSteelParticles.Length;
				return collectSteelParticles[result];
			}
			break;
		case GameResource.ResourceType.AllianceMoney:
			if (collectAllianceMoneyParticles != null && collectAllianceMoneyParticles.Length > 0)
			{
				int result = collectAllianceMoneyParticleIndex++;
				collectAllianceMoneyParticleIndex = collectAllianceMoneyParticleIndex%collectAllianceMoneyParticles.Length;
				return collectAllianceMoneyParticles[result];
			}
			break;
		}
		return null;
	}
	
	/// <summary>
	/// Cycles through the turret pool. It returns null when the enemy base had no turrets at init,
	/// or when InitBattleParticles has not run.
	/// </summary>
	public ParticleSetInactive GetTurretAriseParticle()
	{
		if (turretAriseParticles != null && turretAriseParticles.Length > 0)
		{
			int result = turretAriseParticleIndex++;
			turretAriseParticleIndex = turretAriseParticleIndex%turretAriseParticles.Length;
			return turretAriseParticles[result];
		}
		return null;
	}
	
	/// <summary>
	/// Shared by AP and AT mines. GetBuildingExplosionParticle also reaches this pool for those two
	/// building types.
	/// </summary>
	public ParticleSetInactive GetMineExplosionParticle()
	{
		if (mineExplosionParticles != null && mineExplosionParticles.Length > 0)
		{
			int result = mineExplosionParticleIndex++;
			mineExplosionParticleIndex = mineExplosionParticleIndex%mineExplosionParticles.Length;
			return mineExplosionParticles[result];
		}
		return null;
	}
	
	/// <summary>
	/// The missile pool is sized from both player units and enemy buildings. Once all its instances
	/// are handed out, the next request gets the first one again.
	/// </summary>
	public ParticleSetInactive GetMissileExplosionParticle()
	{
		if (missileExplosionParticles != null && missileExplosionParticles.Length > 0)
		{
			int result = missileExplosionParticleIndex++;
			missileExplosionParticleIndex = missileExplosionParticleIndex%missileExplosionParticles.Length;
			return missileExplosionParticles[result];
		}
		return null;
	}
	
	/// <summary>
	/// The EMP mine pool, which GetBuildingExplosionParticle also uses for the EMPMine building
	/// type.
	/// </summary>
	public ParticleSetInactive GetEMPMineExplosionParticle()
	{
		if (empMineExplosionParticles != null && empMineExplosionParticles.Length > 0)
		{
			int result = empMineExplosionParticleIndex++;
			empMineExplosionParticleIndex = empMineExplosionParticleIndex%empMineExplosionParticles.Length;
			return empMineExplosionParticles[result];
		}
		return null;
	}
	
	/// <summary>
	/// Routes mines to their own pools and every other building type to the shared pool of eight.
	/// An empty mine pool returns null here rather than falling back to the building pool.
	/// </summary>
	public ParticleSetInactive GetBuildingExplosionParticle(Base.BuildingType buildingType)
	{
		switch (buildingType)
		{
		case Base.BuildingType.APMine:
		case Base.BuildingType.ATMine:
			return GetMineExplosionParticle();
		case Base.BuildingType.EMPMine:
			return GetEMPMineExplosionParticle();
		default:
			if (buildingExplosionParticles != null && buildingExplosionParticles.Length > 0)
			{
				int result = buildingExplosionParticleIndex++;
				buildingExplosionParticleIndex = buildingExplosionParticleIndex%buildingExplosionParticles.Length;
				return buildingExplosionParticles[result];
			}
			break;
		}
		return null;
	}
	
	/// <summary>
	/// Selects the pool by unit type. Types not listed, such as MissileTrooper, get null. So does
	/// any listed type whose pool was sized 0 because no such unit was in the slots at init.
	/// </summary>
	public ParticleSetInactive GetUnitExplosionParticle(UnitBase.UnitType unitType)
	{
		switch (unitType)
		{
		case UnitBase.UnitType.BombRobot:
			if (bombRobotExplosionParticles != null && bombRobotExplosionParticles.Length > 0)
			{
				int result = bombRobotExplosionParticleIndex++;
				bombRobotExplosionParticleIndex = bombRobotExplosionParticleIndex%bombRobotExplosionParticles.Length;
				return bombRobotExplosionParticles[result];
			}
			break;
		case UnitBase.UnitType.LightArmouredCar:
		case UnitBase.UnitType.ArmouredFightingVehicle:
		case UnitBase.UnitType.MissileTank:
		case UnitBase.UnitType.Hovercraft:
			if (vehicleExplosionParticles != null && vehicleExplosionParticles.Length > 0)
			{
				int result = vehicleExplosionParticleIndex++;
				vehicleExplosionParticleIndex = vehicleExplosionParticleIndex%vehicleExplosionParticles.Length;
				return vehicleExplosionParticles[result];
			}
			break;
		case UnitBase.UnitType.AttackHelicopter:
		case UnitBase.UnitType.Gunship:
			if (aircraftExplosionParticles != null && aircraftExplosionParticles.Length > 0)
			{
				int result = aircraftExplosionParticleIndex++;
				aircraftExplosionParticleIndex = aircraftExplosionParticleIndex%aircraftExplosionParticles.Length;
				return aircraftExplosionParticles[result];
			}
			break;
		case UnitBase.UnitType.Drone:
			if (droneExplosionParticles != null && droneExplosionParticles.Length > 0)
			{
				int result = droneExplosionParticleIndex++;
				droneExplosionParticleIndex = droneExplosionParticleIndex%droneExplosionParticles.Length;
				return droneExplosionParticles[result];
			}
			break;
		case UnitBase.UnitType.Jetpack:
			if (jetpackExplosionParticles != null && jetpackExplosionParticles.Length > 0)
			{
				int result = jetpackExplosionParticleIndex++;
				jetpackExplosionParticleIndex = jetpackExplosionParticleIndex%jetpackExplosionParticles.Length;
				return jetpackExplosionParticles[result];
			}
			break;
		}
		return null;
	}
}
