/*
 * Handles pathing, selection highlighting, damage routing and unit lookups over the two lists this
 * controller keeps: unitList holds the player's units and enemyUnitList holds the enemy units.
 * Path requests turn world or map positions into path-grid points and pass the start and end to
 * UnitObject.StartNewPath. Hit methods find the units that a building, a unit or a battle card
 * reaches, either by matching one GameObject or by an area test chosen by
 * AreaDamageHitPositionLevel. They then get a facing from CalculateNewDirectionZ and call TakeHit.
 * Area buffs first collect the slots touched and then apply the effect to the units of each such
 * slot. Range queries project each sprite onto the Ground layer before measuring distance.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class PeopleController : MonoBehaviour {

    /// <summary>
    /// Sends a unit toward a map cell and switches it to Move. The start is the unit's current
    /// position on the path grid. The end is the target cell moved by a random offset taken from a
    /// window of left, right, down and up bounds. The window depends on the unit type and on
    /// whether the target cell is canyon. Example: a default unit whose target is not canyon, with
    /// canyon at x-2 but not at x-1 and no canyon to the right, gets an x window of -1 to 2.
    /// </summary>
    public void MakePathToMapPos(PeopleController.UnitObject unitObject, Vector2i mapPos) {
        Vector2i pathFindPos = Positioner.GetPathPosFromWorldCoordinate(unitObject.GetUnitGameObject().transform.position);
        AStar.Point3D pathFindStart = new AStar.Point3D(pathFindPos.x, pathFindPos.y, 0);
        Vector2i pathFindPosOnTargetMapPos = Positioner.GetPathFindPosFromMapPosition(mapPos);
        // These four values are offsets relative to the target cell: negative for left and down,
        // positive for right and up. A bound of 0 on both sides of an axis pins that axis to the
        // target.
        int checkLeftXDist = -2;
        int checkRightXDist = 2;
        int checkDownYDist = -2;
        int checkUpYDist = 2;

        // The canyon test uses the target's path-grid coordinates. A target that is not canyon
        // lets default units spread by up to 2 cells, trimmed per side near canyons. A canyon
        // target gives default units a fixed window of ±1 with no further checks.
        if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pathFindPosOnTargetMapPos.x, pathFindPosOnTargetMapPos.y)) {
            // No canyon at the target position
            switch (unitObject.unitUnitBase.unitType) {
            // Drones ignore canyons and always get the widest window, ±3 on both axes.
            case UnitBase.UnitType.Drone: {
                // Unit type is drone -> move target position +-3 units out from the building zone
                checkLeftXDist = -3;
                checkRightXDist = 3;
                checkDownYDist = -3;
                checkUpYDist = 3;
                break;
            }
            // These three types get no spread. They path to the exact target cell whether or not
            // it is canyon.
            case UnitBase.UnitType.BombRobot:
            case UnitBase.UnitType.MissileTank:
            case UnitBase.UnitType.Gunship: {
                // Unit type is gunship or other special unit -> move target position exactly to the target position
                checkLeftXDist = 0;
                checkRightXDist = 0;
                checkDownYDist = 0;
                checkUpYDist = 0;
                break;
            }
            // Default units start at ±2 on each axis, and then each side is narrowed on its own. A
            // side keeps 2 if the cell two steps out is not canyon, else 1 if the adjacent cell is
            // not canyon, else 0. Only cells straight along each axis are tested, not diagonal
            // ones. Example: canyon at x+2 and x+1 and none at x-2 gives an x window of -2 to 0.
            default: {
                // Unit type is other unit -> move target position max +-2 units out from the building zone
                checkLeftXDist = -2;
                checkRightXDist = 2;
                checkDownYDist = -2;
                checkUpYDist = 2;
                
                // Left X
                if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pathFindPosOnTargetMapPos.x-2, pathFindPosOnTargetMapPos.y)) {
                    // There is no canyon in left X - 2
                    checkLeftXDist = -2;
                } else if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pathFindPosOnTargetMapPos.x-1, pathFindPosOnTargetMapPos.y)) {
                    // There is no canyon in left X - 1
                    checkLeftXDist = -1;
                } else {
                    // There is canyon in left X - 1
                    checkLeftXDist = 0;
                }
                // Right X
                if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pathFindPosOnTargetMapPos.x+2, pathFindPosOnTargetMapPos.y)) {
                    // There is no canyon in right X + 2
                    checkRightXDist = 2;
                } else if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pathFindPosOnTargetMapPos.x+1, pathFindPosOnTargetMapPos.y)) {
                    // There is no canyon in right X + 1
                    checkRightXDist = 1;
                } else {
                    // There is canyon in right X + 1
                    checkRightXDist = 0;
                }
                // Down Y
                if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pathFindPosOnTargetMapPos.x, pathFindPosOnTargetMapPos.y-2)) {
                    // There is no canyon in down Y - 2
                    checkDownYDist = -2;
                } else if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pathFindPosOnTargetMapPos.x, pathFindPosOnTargetMapPos.y-1)) {
                    // There is no canyon in down Y - 1
                    checkDownYDist = -1;
                } else {
                    // There is canyon in down Y - 1
                    checkDownYDist = 0;
                }
                // Up Y
                if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pathFindPosOnTargetMapPos.x, pathFindPosOnTargetMapPos.y+2)) {
                    // There is no canyon in up Y + 2
                    checkUpYDist = 2;
                } else if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pathFindPosOnTargetMapPos.x, pathFindPosOnTargetMapPos.y+1)) {
                    // There is no canyon in up Y + 1
                    checkUpYDist = 1;
                } else {
                    // There is canyon in up Y + 1
                    checkUpYDist = 0;
                }

                break;
            }
            }
        } else {
            // This is the same per-type split as above, but for a target that is itself canyon.
            // Here default units get a plain ±1 window with no checks on the neighbouring cells.
            switch (unitObject.unitUnitBase.unitType) {
            case UnitBase.UnitType.Drone: {
                // Unit type is drone -> move target position +-3 units out from the building zone
                checkLeftXDist = -3;
                checkRightXDist = 3;
                checkDownYDist = -3;
                checkUpYDist = 3;
                break;
            }
            case UnitBase.UnitType.BombRobot:
            case UnitBase.UnitType.MissileTank:
            case UnitBase.UnitType.Gunship: {
                // Unit type is gunship or other special unit -> move target position exactly to the target position
                checkLeftXDist = 0;
                checkRightXDist = 0;
                checkDownYDist = 0;
                checkUpYDist = 0;
                break;
            }
            default: {
                // Unit type is other unit -> move target position max +-1 units out from the building zone
                checkLeftXDist = -1;
                checkRightXDist = 1;
                checkDownYDist = -1;
                checkUpYDist = 1;
                break;
            }
            }
        }

        // The x and y offsets are drawn on their own from battleRandom, so a window such as -2..2
        // on x and -1..0 on y gives a separate value for each axis. Both start and end use layer 0
        // as the third coordinate.
        AStar.Point3D pathFindEnd = new AStar.Point3D(pathFindPosOnTargetMapPos.x+battleRandom.Range(checkLeftXDist, checkRightXDist), pathFindPosOnTargetMapPos.y+battleRandom.Range(checkDownYDist, checkUpYDist), 0);

		// The path is requested before the state is set to Move. MakePathToUnit below requests a
		// path but does not change the unit state.
		unitObject.StartNewPath(pathFindStart, pathFindEnd);
        unitObject.SetUnitState(PeopleController.UnitObject.UnitState.Move);
    }

    /// <summary>
    /// Requests a path from the unit's grid cell to the grid cell under the target GameObject, with
    /// no random offset. pathFindPos is reused: first for the start, then for the end.
    /// </summary>
    public void MakePathToUnit(PeopleController.UnitObject unitObject, GameObject shootingTarget) {
        Vector2i pathFindPos = Positioner.GetPathPosFromWorldCoordinate(unitObject.GetUnitGameObject().transform.position);
        AStar.Point3D pathFindStart = new AStar.Point3D(pathFindPos.x, pathFindPos.y, 0);
        Vector3 shootingTargetPos = shootingTarget.transform.position;
        pathFindPos = Positioner.GetPathPosFromWorldCoordinate(shootingTargetPos);
        AStar.Point3D pathFindEnd = new AStar.Point3D(pathFindPos.x, pathFindPos.y, 0);

		unitObject.StartNewPath(pathFindStart, pathFindEnd);
    }

    /// <summary>
    /// Lights the selection indicator on the player units that the current touch selection refers
    /// to. Nothing happens while ControllerHelper.battleSubMenu is null. There are three modes: a
    /// multi-select over several slots, a double-clicked slot that selects every living unit of
    /// that slot's unit type, and a single slot. Each mode clears all indicators first and then
    /// lights only units not in the Dead state.
    /// </summary>
    public void SetSelectionIndicators(bool playSelectAudio) {
        if (ControllerHelper.battleSubMenu != null) {
            if (ControllerHelper.touchClicker.IsUnitSelectedByMultiSelecting()) {
                for (int i=0; i<this.unitList.Count; i++) {
	                this.unitList[i].SetSelectionIndicator(false);
                }
                // If the selection returns null slot numbers, all indicators stay cleared.
                int[] unitSlotNumbers = ControllerHelper.touchClicker.GetCurrentUnitSlotNumbers();
                if (unitSlotNumbers != null) {
                    for (int j=0; j<unitSlotNumbers.Length; j++) {
                        int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(unitSlotNumbers[j]);
                        // soundPlayed is reset for each slot, so a multi-select plays one select
                        // sound per slot that has a living unit, not one sound in total.
                        bool soundPlayed = false;
                        for (int k=0; k<unitIds.Length; k++) {
                            for (int l=0; l<this.unitList.Count; l++) {
                                if ((this.unitList[l].GetUnitBase().id == unitIds[k]) && (this.unitList[l].GetUnitState() != PeopleController.UnitObject.UnitState.Dead)) {
                                    this.unitList[l].SetSelectionIndicator(true);
                                    if (playSelectAudio && !soundPlayed) {
                                        soundPlayed = true;
                                        // The sound uses the unit type of the first living unit
                                        // found in the slot.
                                        ControllerHelper.soundManager.PlaySFX(this.unitList[l].GetUnitBase().unitType, SoundManager.SoundType.Select, -1);
                                    }
                                }
                            }
                        }
                    }
                }
            } else {
                int unitSlotNumber = ControllerHelper.touchClicker.GetCurrentUnitSlotNumber();
                // A slot number of 0 or less leaves the indicators exactly as they were, because
                // nothing is cleared in that case.
                if (unitSlotNumber > 0) {
                    if (ControllerHelper.touchClicker.IsUnitSlotSelectedByDoubleClick()) {
                        // Double-click matches by unit type across the whole player unit list, so
                        // living units of that type in other slots are selected too.
                        UnitBase.UnitType unitType = GVar.Instance.GetPlayerBase().GetUnitTypeInSlot(unitSlotNumber);
                        for (int i=0; i<this.unitList.Count; i++) {
                            this.unitList[i].SetSelectionIndicator(false);
                        }
                        // At most one select sound plays in this mode, taken from the first living
                        // match.
                        bool soundPlayed = false;
                        for (int l=0; l<this.unitList.Count; l++) {
                            if ((this.unitList[l].GetUnitBase().unitType == unitType) && (this.unitList[l].GetUnitState() != PeopleController.UnitObject.UnitState.Dead)) {
                                this.unitList[l].SetSelectionIndicator(true);
                                if (playSelectAudio && !soundPlayed) {
                                    soundPlayed = true;
                                    ControllerHelper.soundManager.PlaySFX(this.unitList[l].GetUnitBase().unitType, SoundManager.SoundType.Select, -1);
                                }
                            }
                        }
                    } else {
                        // A single slot selects only the living units whose ids that slot lists,
                        // with at most one select sound.
                        int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(unitSlotNumber);
                        for (int i=0; i<this.unitList.Count; i++) {
                            this.unitList[i].SetSelectionIndicator(false);
                        }
                        bool soundPlayed = false;
                        for (int j=0; j<unitIds.Length; j++) {
                            for (int l=0; l<this.unitList.Count; l++) {
                                if ((this.unitList[l].GetUnitBase().id == unitIds[j]) && (this.unitList[l].GetUnitState() != PeopleController.UnitObject.UnitState.Dead)) {
                                    this.unitList[l].SetSelectionIndicator(true);
                                    if (playSelectAudio && !soundPlayed) {
                                        soundPlayed = true;
                                        ControllerHelper.soundManager.PlaySFX(this.unitList[l].GetUnitBase().unitType, SoundManager.SoundType.Select, -1);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns off the indicator on every player unit, dead or alive. It runs the same loop as
    /// ResetSelectionIndicators.
    /// </summary>
    public void UnsetSelectionIndicators() {
        for (int i=0; i<this.unitList.Count; i++) {
	        this.unitList[i].SetSelectionIndicator(false);
        }
    }

	/// <summary>
	/// Runs the same loop as UnsetSelectionIndicators and turns off every player unit's indicator.
	/// </summary>
	public void ResetSelectionIndicators() {
        for (int i=0; i<this.unitList.Count; i++) {
	        this.unitList[i].SetSelectionIndicator(false);
        }
    }

    /// <summary>
    /// Applies a single building hit to the player unit that owns unitGameObject and stops at the
    /// first match. Enemy units are not searched. The direction points toward a point built from
    /// buildingArea's x and z and the building's y. CalculateNewDirectionZ then overwrites y with
    /// z, so only buildingArea's x and z decide the facing. The lightning counter is passed through
    /// to TakeHit, and the damage bonus is 0.
    /// </summary>
    public void TakeHitFromBuilding(GameObject building, Transform buildingArea, BuildingBase buildingBase, GameObject unitGameObject, float lightningBoltSingleTimeCounter) {
        for (int i=0; i<this.unitList.Count; i++) {
            if (this.unitList[i].GetUnitGameObject() == unitGameObject) {
                Direction direction = PeopleController.CalculateNewDirectionZ(unitGameObject.transform.position, new Vector3(buildingArea.transform.position.x, building.transform.position.y, buildingArea.position.z));
                this.unitList[i].TakeHit(buildingBase, null, direction, ControllerHelper.inGameGUIController, 0.0f, BattleCardBase.CardType.NONE, -1.0f, lightningBoltSingleTimeCounter);
                break;
            }
        }
    }

    /// <summary>
    /// Searches the player list and then the enemy list for the target GameObject and hits the
    /// first match in each. damageBonus reaches only enemy targets; player targets always get a
    /// bonus of 0. The facing points from the target toward the shooter.
    /// </summary>
    public void TakeHitFromPeople(GameObject shooterGameObject, UnitBase unitBase, GameObject targetGameObject, float damageBonus) {
        for (int i=0; i<this.unitList.Count; i++) {
            if (this.unitList[i].GetUnitGameObject() == targetGameObject) {
                Direction direction = PeopleController.CalculateNewDirectionZ(targetGameObject.transform.position, shooterGameObject.transform.position);
                this.unitList[i].TakeHit(null, unitBase, direction, ControllerHelper.inGameGUIController, 0.0f, BattleCardBase.CardType.NONE, -1.0f, 0f);
                break;
            }
        }
        for (int i=0; i<this.enemyUnitList.Count; i++) {
            if (this.enemyUnitList[i].GetUnitGameObject() == targetGameObject) {
                Direction direction = PeopleController.CalculateNewDirectionZ(targetGameObject.transform.position, shooterGameObject.transform.position);
                this.enemyUnitList[i].TakeHit(null, unitBase, direction, ControllerHelper.inGameGUIController, damageBonus, BattleCardBase.CardType.NONE, -1.0f, 0f);
                break;
            }
        }
    }

    /// <summary>
    /// Hits every player unit inside the area of a building's blast. The membership test depends on
    /// the level: GroundLevel uses Functions.IsUnitInAreaHit, while WrapperLevel and Part01Level
    /// measure straight distance to the unit's wrapper or Part01 transform against radius. A level
    /// value outside these three cases hits no unit.
    /// </summary>
    public void TakeAreaHitFromBuilding(GameObject building, Transform buildingArea, BuildingBase buildingBase, Vector3 centerPoint, float radius, Base.AreaDamageHitPositionLevel areaDamageHitPositionLevel) {
        for (int i=0; i<this.unitList.Count; i++) {
            bool isUnitInAreaHit = false;
            switch (areaDamageHitPositionLevel) {
            case Base.AreaDamageHitPositionLevel.GroundLevel: {
                if (Functions.IsUnitInAreaHit(centerPoint, this.unitList[i].GetUnitGameObject(), this.unitList[i].GetUnitBase(), radius)) {
                    isUnitInAreaHit = true;
                }
                break;
            }
            case Base.AreaDamageHitPositionLevel.WrapperLevel: {
                if (Vector3.Distance(centerPoint, this.unitList[i].GetWrapper().position) <= radius) {
                    isUnitInAreaHit = true;
                }
                break;
            }
            case Base.AreaDamageHitPositionLevel.Part01Level: {
                if (Vector3.Distance(centerPoint, this.unitList[i].GetPart01().position) <= radius) {
                    isUnitInAreaHit = true;
                }
                break;
            }
            }
            if (isUnitInAreaHit) {
                // The facing is taken from the unit's type-adjusted centre point, not its root
                // position, toward the building point.
                Direction direction = PeopleController.CalculateNewDirectionZ(Functions.GetUnitCenterPoint(this.unitList[i].GetUnitGameObject().transform.position, this.unitList[i].GetUnitBase().unitType), new Vector3(buildingArea.transform.position.x, building.transform.position.y, buildingArea.position.z));
                // Only a Mortar passes a distance-based damage reduction, measured from the unit's
                // Part01 GameObject. Every other building, and a null buildingBase, passes -1.
                if ((buildingBase != null) && (buildingBase.buildingType == Base.BuildingType.Mortar)) {
                    this.unitList[i].TakeHit(buildingBase, null, direction, ControllerHelper.inGameGUIController, 0.0f, BattleCardBase.CardType.NONE, Functions.GetDamageReductionFromUnitDistance(centerPoint, this.unitList[i].GetPart01().gameObject, areaDamageHitPositionLevel, radius), 0f);
                } else {
                    this.unitList[i].TakeHit(buildingBase, null, direction, ControllerHelper.inGameGUIController, 0.0f, BattleCardBase.CardType.NONE, -1.0f, 0f);
                }
            }
        }

        // The camera shakes once per call for APMine, ATMine and Mortar, even when no unit was
        // inside the area. A null buildingBase never shakes the camera.
        bool shakeCameraOnTakeHit = false;
        if (buildingBase != null) {
            switch (buildingBase.buildingType) {
            case Base.BuildingType.APMine:
            case Base.BuildingType.ATMine:
            case Base.BuildingType.Mortar: {
                shakeCameraOnTakeHit = true;
                break;
            }
            }
        }

        if (shakeCameraOnTakeHit) {
            Functions.ShakeCamera(ControllerHelper.mainCamera.gameObject, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Applies an area hit from a unit. isHitFromEnemy picks the victims: true hits the player list
    /// (unitList), false hits the enemy list. Both branches use the same three-level membership
    /// test as the building version, pass damageBonus on, and face each victim from its centre
    /// point toward the shooter.
    /// </summary>
    public void TakeAreaHitFromPeople(GameObject shooterGameObject, UnitBase unitBase, Vector3 centerPoint, float radius, Base.AreaDamageHitPositionLevel areaDamageHitPositionLevel, bool isHitFromEnemy, float damageBonus) {
        if (isHitFromEnemy) {
            int numberOfUnitHits = 0;
            for (int i=0; i<this.unitList.Count; i++) {
                bool isUnitInAreaHit = false;
                switch (areaDamageHitPositionLevel) {
                case Base.AreaDamageHitPositionLevel.GroundLevel: {
                    if (Functions.IsUnitInAreaHit(centerPoint, this.unitList[i].GetUnitGameObject(), this.unitList[i].GetUnitBase(), radius)) {
                        isUnitInAreaHit = true;
                    }
                    break;
                }
                case Base.AreaDamageHitPositionLevel.WrapperLevel: {
                    if (Vector3.Distance(centerPoint, this.unitList[i].GetWrapper().position) <= radius) {
                        isUnitInAreaHit = true;
                    }
                    break;
                }
                case Base.AreaDamageHitPositionLevel.Part01Level: {
                    if (Vector3.Distance(centerPoint, this.unitList[i].GetPart01().position) <= radius) {
                        isUnitInAreaHit = true;
                    }
                    break;
                }
                }
                if (isUnitInAreaHit) {
                    Direction direction = PeopleController.CalculateNewDirectionZ(Functions.GetUnitCenterPoint(this.unitList[i].GetUnitGameObject().transform.position, this.unitList[i].GetUnitBase().unitType), shooterGameObject.transform.position);
                    this.unitList[i].TakeHit(null, unitBase, direction, ControllerHelper.inGameGUIController, damageBonus, BattleCardBase.CardType.NONE, -1.0f, 0f);
                    numberOfUnitHits++;
                }
            }
        } else {
            for (int i=0; i<this.enemyUnitList.Count; i++) {
                bool isUnitInAreaHit = false;
                switch (areaDamageHitPositionLevel) {
                case Base.AreaDamageHitPositionLevel.GroundLevel: {
                    if (Functions.IsUnitInAreaHit(centerPoint, this.enemyUnitList[i].GetUnitGameObject(), this.enemyUnitList[i].GetUnitBase(), radius)) {
                        isUnitInAreaHit = true;
                    }
                    break;
                }
                case Base.AreaDamageHitPositionLevel.WrapperLevel: {
                    if (Vector3.Distance(centerPoint, this.enemyUnitList[i].GetWrapper().position) <= radius) {
                        isUnitInAreaHit = true;
                    }
                    break;
                }
                case Base.AreaDamageHitPositionLevel.Part01Level: {
                    if (Vector3.Distance(centerPoint, this.enemyUnitList[i].GetPart01().position) <= radius) {
                        isUnitInAreaHit = true;
                    }
                    break;
                }
                }
                if (isUnitInAreaHit) {
                    Direction direction = PeopleController.CalculateNewDirectionZ(Functions.GetUnitCenterPoint(this.enemyUnitList[i].GetUnitGameObject().transform.position, this.enemyUnitList[i].GetUnitBase().unitType), shooterGameObject.transform.position);
                    // Only a BombRobot shooter gets a distance-based reduction, measured from the
                    // enemy unit's root GameObject rather than from Part01. A null unitBase falls
                    // to the -1 case.
                    if ((unitBase != null) && (unitBase.unitType == UnitBase.UnitType.BombRobot)) {
                        this.enemyUnitList[i].TakeHit(null, unitBase, direction, ControllerHelper.inGameGUIController, damageBonus, BattleCardBase.CardType.NONE, Functions.GetDamageReductionFromUnitDistance(centerPoint, this.enemyUnitList[i].GetUnitGameObject(), areaDamageHitPositionLevel, radius), 0f);
                    } else {
                        this.enemyUnitList[i].TakeHit(null, unitBase, direction, ControllerHelper.inGameGUIController, damageBonus, BattleCardBase.CardType.NONE, -1.0f, 0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hits enemy units only, using the ground-level area test, with each victim facing the card's
    /// centre point. A Nuke card passes a distance-based reduction; every other card type passes
    /// -1. The camera shake runs on every call.
    /// </summary>
    public void TakeAreaHitFromBattleCard(Vector3 centerPoint, float radius, BattleCardBase.CardType cardType) {
        for (int i=0; i<this.enemyUnitList.Count; i++) {
	        if (Functions.IsUnitInAreaHit(centerPoint, this.enemyUnitList[i].GetUnitGameObject(), this.enemyUnitList[i].GetUnitBase(), radius)) {
                Direction direction = PeopleController.CalculateNewDirectionZ(Functions.GetUnitCenterPoint(this.enemyUnitList[i].GetUnitGameObject().transform.position, this.enemyUnitList[i].GetUnitBase().unitType), centerPoint);
                this.enemyUnitList[i].TakeHit(null, null, direction, ControllerHelper.inGameGUIController, 0.0f, cardType, (cardType == BattleCardBase.CardType.Nuke) ? Functions.GetDamageReductionFromUnitDistance(centerPoint, this.enemyUnitList[i].GetUnitGameObject(), Base.AreaDamageHitPositionLevel.GroundLevel, radius) : -1.0f, 0f);
            }
        }
        
        Functions.ShakeCamera(ControllerHelper.mainCamera.gameObject, 1.0f, 1.0f);
    }

    /// <summary>
    /// Returns each player slot that has at least one unit inside the ground-level area. Each slot
    /// is listed once, in order of first hit. Units are not filtered by state here. An empty list
    /// means no unit was inside the area.
    /// </summary>
    private List<int> GetSlotIdsInArea(Vector3 centerPoint, float radius) {
        List<int> slotIds = new List<int>();
        
        for (int i=0; i<this.unitList.Count; i++) {
	        if (Functions.IsUnitInAreaHit(centerPoint, this.unitList[i].GetUnitGameObject(), this.unitList[i].GetUnitBase(), radius)) {
	            int unitId = this.unitList[i].unitUnitBase.id;
	            int slotToHeal = GVar.Instance.GetPlayerBase().GetUnitSlotIdFromUnitId(unitId);
	            if (!slotIds.Contains(slotToHeal)) {
	                slotIds.Add(slotToHeal);
                }
            }
        }

        return slotIds;
    }

    /// <summary>
    /// Applies an EMP hit to every living player unit in the ground-level area. Leaders hit this
    /// way lose the leader flag, both on the unit and on its entry in each path-find queue. Their
    /// slots are recorded, and after all units are processed ChangeLeader runs once for each
    /// recorded slot. The array length comes from GVar.Instance.unitSlotsAmount[9] and must have
    /// room for every leader hit in one call.
    /// </summary>
    public void EMPUnitsInArea(Vector3 centerPoint, float radius, BuildingBase buildingBase) {
        int[] unitLeaders = new int[GVar.Instance.unitSlotsAmount[9]];
        for (int i=0; i<unitLeaders.Length; i++) {
	        // -1 marks an unused entry; the loop at the end skips it.
	        unitLeaders[i] = -1;
        }
        int leaderSequenceNumber = 0;
        for (int i=0; i<this.unitList.Count; i++) {
	        if (this.unitList[i].GetUnitState() != PeopleController.UnitObject.UnitState.Dead) {
	            if (Functions.IsUnitInAreaHit(centerPoint, this.unitList[i].GetUnitGameObject(), this.unitList[i].GetUnitBase(), radius)) {
                    if (this.unitList[i].IsLeader()) {
                        unitLeaders[leaderSequenceNumber] = this.unitList[i].unitUnitBase.slot;
                        leaderSequenceNumber++;
                        this.unitList[i].SetLeader(false);
                        // The break leaves only the inner loop, so every queue is still checked
                        // for this unit's entry.
                        for (int j=0; j<this.pathFindQueues.Count; j++) {
                            for (int k=0; k<this.pathFindQueues[j].pathFindQueue.Count; k++) {
                                if (this.pathFindQueues[j].pathFindQueue[k].unitObject.GetUnitBase().id == this.unitList[i].GetUnitBase().id) {
                                    this.pathFindQueues[j].pathFindQueue[k].isLeader = false;
                                    break;
                                }
                            }
                        }
                    }
                    // Every living unit in the area takes the EMP hit, whether or not it was a
                    // leader.
                    this.unitList[i].TakeEMPHit(buildingBase);
	            }
	        }
        }
        // Leaders are reassigned only after every unit in the area has been processed. The slot
        // numbers are kept in the order the leaders were found.
        for (int i=0; i<unitLeaders.Length; i++) {
            if (unitLeaders[i] >= 0) {
                ChangeLeader(unitLeaders[i]);
            }
        }
    }

    /// <summary>
    /// Heals whole slots: if any unit of a slot is inside the area, every unit that slot lists and
    /// that is in the player list gets the bonus. Example: if a slot lists units 10, 11 and 12 and
    /// only 11 is inside, all three are healed. The value and duration come from the card type and
    /// the player's level for that card. A heal effect is shown only when the in-game GUI
    /// controller exists.
    /// </summary>
    public void HealUnitsInArea(Vector3 centerPoint, float radius, BattleCardBase.CardType cardType) {
        List<int> slotIds = GetSlotIdsInArea(centerPoint, radius);
        
        for (int j=0; j<slotIds.Count; j++) {
            int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slotIds[j]);
            for (int k=0; k<unitIds.Length; k++) {
                for (int i=0; i<this.unitList.Count; i++) {
                    if (this.unitList[i].unitUnitBase.id == unitIds[k]) {
                        int effectDuration = GVar.Instance.GetBattleCardDurationInSeconds(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType));
                        this.unitList[i].HealthBonusToUnit(GVar.Instance.GetBattleCardEffectValue(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType)), effectDuration);
                        if (ControllerHelper.inGameGUIController != null) {
                            ControllerHelper.inGameGUIController.ShowHealEffectForUnit(this.unitList[i].unitUnitBase.id, effectDuration);
                        }
                        // Unit ids are matched once each; the break moves on to the slot's next
                        // id.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works slot-wide like HealUnitsInArea, but gives a charge bonus with the card's level-based
    /// value and duration and shows no GUI effect.
    /// </summary>
    public void ChargeUnitsInArea(Vector3 centerPoint, float radius, BattleCardBase.CardType cardType) {
        List<int> slotIds = GetSlotIdsInArea(centerPoint, radius);
        for (int j=0; j<slotIds.Count; j++) {
            int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slotIds[j]);
            for (int k=0; k<unitIds.Length; k++) {
                for (int i=0; i<this.unitList.Count; i++) {
                    if (this.unitList[i].unitUnitBase.id == unitIds[k]) {
                        this.unitList[i].ChargeBonusToUnit(GVar.Instance.GetBattleCardEffectValue(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType)), GVar.Instance.GetBattleCardDurationInSeconds(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType)));
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works slot-wide like HealUnitsInArea, but gives a speed bonus with the card's level-based
    /// value and duration.
    /// </summary>
    public void SpeedUnitsInArea(Vector3 centerPoint, float radius, BattleCardBase.CardType cardType) {
        List<int> slotIds = GetSlotIdsInArea(centerPoint, radius);
        for (int j=0; j<slotIds.Count; j++) {
            int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slotIds[j]);
            for (int k=0; k<unitIds.Length; k++) {
                for (int i=0; i<this.unitList.Count; i++) {
                    if (this.unitList[i].unitUnitBase.id == unitIds[k]) {
                        this.unitList[i].SpeedBonusToUnit(GVar.Instance.GetBattleCardEffectValue(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType)), GVar.Instance.GetBattleCardDurationInSeconds(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType)));
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works slot-wide like HealUnitsInArea, but gives an armor bonus with the card's level-based
    /// value and duration.
    /// </summary>
    public void ArmouredUnitsInArea(Vector3 centerPoint, float radius, BattleCardBase.CardType cardType) {
        List<int> slotIds = GetSlotIdsInArea(centerPoint, radius);
        for (int j=0; j<slotIds.Count; j++) {
            int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slotIds[j]);
            for (int k=0; k<unitIds.Length; k++) {
                for (int i=0; i<this.unitList.Count; i++) {
                    if (this.unitList[i].unitUnitBase.id == unitIds[k]) {
                        this.unitList[i].ArmorBonusToUnit(GVar.Instance.GetBattleCardEffectValue(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType)), GVar.Instance.GetBattleCardDurationInSeconds(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType)));
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true if the first unit matching this GameObject in either list is not Dead. If a
    /// match is Dead, the search of that list stops and the other list is still checked. It returns
    /// false when no list holds a living match.
    /// </summary>
    public bool IsUnitAlive(GameObject unitGameObject) {
        for (int i=0; i<this.unitList.Count; i++) {
	        if (this.unitList[i].GetUnitGameObject() == unitGameObject) {
	            if (this.unitList[i].GetUnitState() != PeopleController.UnitObject.UnitState.Dead) {
	                return true;
	            }
	            break;
	        }
	    }
        for (int i=0; i<this.enemyUnitList.Count; i++) {
	        if (this.enemyUnitList[i].GetUnitGameObject() == unitGameObject) {
	            if (this.enemyUnitList[i].GetUnitState() != PeopleController.UnitObject.UnitState.Dead) {
	                return true;
	            }
	            break;
	        }
	    }
	    return false;
	}

	/// <summary>
	/// Returns true when at least one player unit of this type is not Dead. Enemy units are not
	/// checked.
	/// </summary>
	public bool IsPlayerUnitAlive(UnitBase.UnitType unitType) {
        for (int i=0; i<this.unitList.Count; i++) {
	        if ((this.unitList[i].GetUnitBase().unitType == unitType) && (this.unitList[i].GetUnitState() != PeopleController.UnitObject.UnitState.Dead)) {
	            return true;
	        }
	    }
	    return false;
	}

	/// <summary>
	/// This is the id-based form of the GameObject check above: the player list is searched first,
	/// then the enemy list, and the first id match in each list decides.
	/// </summary>
	public bool IsUnitAlive(int unitId) {
        for (int i=0; i<this.unitList.Count; i++) {
	        if (this.unitList[i].GetUnitBase().id == unitId) {
	            if (this.unitList[i].GetUnitState() != PeopleController.UnitObject.UnitState.Dead) {
	                return true;
	            }
	            break;
	        }
	    }
        for (int i=0; i<this.enemyUnitList.Count; i++) {
	        if (this.enemyUnitList[i].GetUnitBase().id == unitId) {
	            if (this.enemyUnitList[i].GetUnitState() != PeopleController.UnitObject.UnitState.Dead) {
	                return true;
	            }
	            break;
	        }
	    }
	    return false;
	}

	/// <summary>
	/// Sets the state of the first unit with this id, looking in the player list before the enemy
	/// list, and returns at once. Setting Dead also removes the unit's bar when the GUI controller
	/// exists. An unknown id changes nothing.
	/// </summary>
	public void SetUnitState(int unitId, PeopleController.UnitObject.UnitState unitState) {
        for (int i=0; i<this.unitList.Count; i++) {
	        if (this.unitList[i].GetUnitBase().id == unitId) {
	            this.unitList[i].SetUnitState(unitState);
	            if ((ControllerHelper.inGameGUIController != null) && (unitState == UnitObject.UnitState.Dead)) {
            		ControllerHelper.inGameGUIController.RemoveBarFromUnit(this.unitList[i].GetUnitBase());
            	}
	            return;
	        }
	    }
        for (int i=0; i<this.enemyUnitList.Count; i++) {
	        if (this.enemyUnitList[i].GetUnitBase().id == unitId) {
	            this.enemyUnitList[i].SetUnitState(unitState);
	            if ((ControllerHelper.inGameGUIController != null) && (unitState == UnitObject.UnitState.Dead)) {
            		ControllerHelper.inGameGUIController.RemoveBarFromUnit(this.enemyUnitList[i].GetUnitBase());
            	}
	            return;
	        }
	    }
	}

    /// <summary>
    /// Collects the slots of living player units within range of centerPoint. Each unit's Part01
    /// sprite position is projected along the camera's forward direction onto the Ground layer, up
    /// to 1000 units, so the distance is measured where the sprite meets the ground. Without a hit,
    /// the sprite position is used as is. Unit ids are gathered first, then mapped to slot ids with
    /// duplicates removed.
    /// </summary>
    public List<int> GetPlayerUnitSlotNumbersFromRange(Vector3 centerPoint, float range) {
        List<int> playerUnitIds = new List<int>();
        RaycastHit raycastHit;
        // NameToLayer gives a layer index, and the shift turns it into a one-bit mask for the
        // raycast.
        int groundMask = 1 << LayerMask.NameToLayer("Ground");
        
        if (this.unitList != null) {
            for (int i=0; i<this.unitList.Count; i++) {
                if ((this.unitList[i].GetUnitState() != UnitObject.UnitState.Dead) && (this.unitList[i].GetPart01SpriteChild() != null)) {
                    Vector3 unitWorldPos = this.unitList[i].GetPart01SpriteChild().position;
                    if (Physics.Raycast(unitWorldPos, ControllerHelper.mainCamera.transform.forward, out raycastHit, 1000.0f, groundMask)) { 
                        unitWorldPos = raycastHit.point;
                    }
                    float unitDistance = Vector3.Distance(unitWorldPos, centerPoint);
                    if (unitDistance <= range) {
                        playerUnitIds.Add(this.unitList[i].GetUnitBase().id);
                    }
                }
            }
        }
        
        List<int> confirmedPlayerUnitSlotIds = new List<int>();
        for (int i=0; i<playerUnitIds.Count; i++) {
            int slot = GVar.Instance.GetPlayerBase().GetUnitSlotIdFromUnitId(playerUnitIds[i]);
            if (!confirmedPlayerUnitSlotIds.Contains(slot)) {
                confirmedPlayerUnitSlotIds.Add(slot);
            }
        }

        return confirmedPlayerUnitSlotIds;
    }

    /// <summary>
    /// Returns the GameObject of the nearest living enemy within range, using the same ground
    /// projection as above, or null if none is found. The large start value lets the first unit in
    /// range always win the first comparison. On equal distances the earlier unit in the list is
    /// kept.
    /// </summary>
    public GameObject GetEnemyUnitFromRange(Vector3 centerPoint, float range) {
        GameObject enemyUnitGameObject = null;
        RaycastHit raycastHit;
        int groundMask = 1 << LayerMask.NameToLayer("Ground");
        
        if (this.enemyUnitList != null) {
            float smallestEnemyUnitDistance = 1000000000.0f;
            for (int i=0; i<this.enemyUnitList.Count; i++) {
                if ((this.enemyUnitList[i].GetUnitState() != UnitObject.UnitState.Dead) && (this.enemyUnitList[i].GetPart01SpriteChild())) {
                    Vector3 enemyUnitWorldPos = this.enemyUnitList[i].GetPart01SpriteChild().position;
                    if (Physics.Raycast(enemyUnitWorldPos, ControllerHelper.mainCamera.transform.forward, out raycastHit, 1000.0f, groundMask)) { 
                        enemyUnitWorldPos = raycastHit.point;
                    }
                    float unitDistance = Vector3.Distance(enemyUnitWorldPos, centerPoint);
                    if ((unitDistance <= range) && (unitDistance < smallestEnemyUnitDistance)) {
                        smallestEnemyUnitDistance = unitDistance;
                        enemyUnitGameObject = this.enemyUnitList[i].GetUnitGameObject();
                    }
                }
            }
        }

        return enemyUnitGameObject;
    }

    /// <summary>
    /// Works like the overload above, but considers only enemies whose building-to-follow id equals
    /// buildingId.
    /// </summary>
    public GameObject GetEnemyUnitFromRange(Vector3 centerPoint, float range, int buildingId) {
        GameObject enemyUnitGameObject = null;
        RaycastHit raycastHit;
        int groundMask = 1 << LayerMask.NameToLayer("Ground");
        
        if (this.enemyUnitList != null) {
            float smallestEnemyUnitDistance = 1000000000.0f;
            for (int i=0; i<this.enemyUnitList.Count; i++) {
                if ((this.enemyUnitList[i].GetUnitState() != UnitObject.UnitState.Dead) && (this.enemyUnitList[i].GetBuildingToFollowId() == buildingId) && (this.enemyUnitList[i].GetPart01SpriteChild() != null)) {
                    Vector3 enemyUnitWorldPos = this.enemyUnitList[i].GetPart01SpriteChild().position;
                    if (Physics.Raycast(enemyUnitWorldPos, ControllerHelper.mainCamera.transform.forward, out raycastHit, 1000.0f, groundMask)) { 
                        enemyUnitWorldPos = raycastHit.point;
                    }
                    float unitDistance = Vector3.Distance(enemyUnitWorldPos, centerPoint);
                    if ((unitDistance <= range) && (unitDistance < smallestEnemyUnitDistance)) {
                        smallestEnemyUnitDistance = unitDistance;
                        enemyUnitGameObject = this.enemyUnitList[i].GetUnitGameObject();
                    }
                }
            }
        }

        return enemyUnitGameObject;
    }

    /// <summary>
    /// Returns the distinct building-to-follow ids of living enemies within range. The Contains
    /// check runs before the raycast, so units whose id is already listed are skipped without being
    /// measured.
    /// </summary>
    public List<int> GetEnemyUnitsBuildingToFollowIdsFromRange(Vector3 centerPoint, float range) {
        List<int> enemyUnitsBuildingToFollowIdsFromRange = new List<int>();
        
        RaycastHit raycastHit;
        int groundMask = 1 << LayerMask.NameToLayer("Ground");
        
        if (this.enemyUnitList != null) {
            for (int i=0; i<this.enemyUnitList.Count; i++) {
                if ((this.enemyUnitList[i].GetUnitState() != UnitObject.UnitState.Dead) && !enemyUnitsBuildingToFollowIdsFromRange.Contains(this.enemyUnitList[i].GetBuildingToFollowId()) && (this.enemyUnitList[i].GetPart01SpriteChild() != null)) {
                    Vector3 enemyUnitWorldPos = this.enemyUnitList[i].GetPart01SpriteChild().position;
                    if (Physics.Raycast(enemyUnitWorldPos, ControllerHelper.mainCamera.transform.forward, out raycastHit, 1000.0f, groundMask)) { 
                        enemyUnitWorldPos = raycastHit.point;
                    }
                    float unitDistance = Vector3.Distance(enemyUnitWorldPos, centerPoint);
                    if (unitDistance <= range) {
                        enemyUnitsBuildingToFollowIdsFromRange.Add(this.enemyUnitList[i].GetBuildingToFollowId());
                    }
                }
            }
        }

        return enemyUnitsBuildingToFollowIdsFromRange;
    }

    /// <summary>
    /// Returns the first enemy unit whose GameObject matches, or null.
    /// </summary>
    public PeopleController.UnitObject GetEnemyUnitObject(GameObject enemyUnitGameObject) {
        for (int i=0; i<this.enemyUnitList.Count; i++) {
	        if (this.enemyUnitList[i].GetUnitGameObject() == enemyUnitGameObject) {
	            return this.enemyUnitList[i];
	        }
        }
        return null;
    }

    /// <summary>
    /// Returns the first enemy unit with this id, or null.
    /// </summary>
    public PeopleController.UnitObject GetEnemyUnitObject(int unitId) {
        for (int i=0; i<this.enemyUnitList.Count; i++) {
	        if (this.enemyUnitList[i].GetUnitBase().id == unitId) {
	            return this.enemyUnitList[i];
	        }
        }
        return null;
    }

    /// <summary>
    /// Returns the first player unit whose GameObject matches, or null.
    /// </summary>
    public PeopleController.UnitObject GetPlayerUnitObject(GameObject playerUnitGameObject) {
        for (int i=0; i<this.unitList.Count; i++) {
	        if (this.unitList[i].GetUnitGameObject() == playerUnitGameObject) {
	            return this.unitList[i];
	        }
        }
        return null;
    }

    /// <summary>
    /// Returns the first player unit with this id, or null.
    /// </summary>
    public PeopleController.UnitObject GetPlayerUnitObject(int unitId) {
        for (int i=0; i<this.unitList.Count; i++) {
	        if (this.unitList[i].GetUnitBase().id == unitId) {
	            return this.unitList[i];
	        }
        }
        return null;
    }

    /// <summary>
    /// Maps positions on the ground plane onto CalculateNewDirection by copying z into y on both
    /// points. Because Vector3 is a struct, the caller's vectors are not changed. Example: (1, 5,
    /// 2) becomes (1, 2, 2), so the original height of 5 has no effect on the result.
    /// </summary>
    public static Direction CalculateNewDirectionZ(Vector3 curPos, Vector3 destPos) {
        curPos.y = curPos.z;
        destPos.y = destPos.z;
        return PeopleController.CalculateNewDirection(curPos, destPos);
    }

}
