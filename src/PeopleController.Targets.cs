/*
 * Turns player taps into attack orders for squads of units, and keeps each slot's leader and path
 * goals in line with those orders. Building attacks are not pathed at once: each living unit of a
 * chosen slot gets a PathFindQueueItem in its slot's PathFindQueueList inside pathFindQueues, and
 * one unit per slot is flagged by the same rule ChangeLeader uses to pick a leader. Unit attacks
 * work differently: they reset building attacks, empty the slot's queue entry, path any
 * out-of-range unit through MakePathToUnit and set the target at once, again flagging the first
 * unit. MakePathToBuilding picks the ground point a unit walks to; in canyon shooting mode it
 * reads the leader's throttled position from GetLeaderLastPositionToCanyonShooting, so the squad
 * comes in from the leader's side. unitList, enemyUnitList, enemyUnitSlots, pathFindQueues and the
 * leadersInBattleForIsLeaderIdling cache are shared state that these methods read and change in
 * place.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

#region

using System;

#endregion

public partial class PeopleController : MonoBehaviour
{
    /// <summary>
    /// Orders either the selected slot, or every slot picked by double click or multi-select, to
    /// attack a building or ground point. It queues a path request for each living unit instead of
    /// pathing at once. Afterwards, if at least one chosen slot is deployed and can take commands,
    /// it starts the battle and, in networked play, sends the order through NetClient. Either
    /// tutorial guard returns before anything is queued or sent.
    /// </summary>
    public void SetNewShootingTarget(
        GameObject shootingTarget, BuildingBase shootingTargetBuildingBase, int selectedSlot, Vector2i groundPos,
        bool isUnitSlotSelectedByDoubleClick, bool isSelectedByMultiSelecting)
    {
        // During a started tutorial on the enemy HQ map, taps are ignored until the tutorial
        // reaches the RecruitFirstTank step, so neither the queues nor the battle start are
        // touched.
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started
            && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq
            && GVar.Instance.user.tutorial.currentStep < TutorialStep.RecruitFirstTank)
        {
            return;
        }

        // In single-player enemy HQ play, taps are also ignored while the tap-and-hold hint has
        // not been shown and its counter is 1, 2 or 3; a counter of 0, or of 4 and above, lets the
        // order through.
        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq
            && GVar.Instance.singlePlayerBattle
            && !GVar.Instance.user.tutorial.isTapAndHoldShowed
            && GVar.Instance.user.tutorial.tapAndHoldTutorial > 0
            && GVar.Instance.user.tutorial.tapAndHoldTutorial < 4)
        {
            return;
        }

        // command marks the unit that takes the flag inside one slot; it turns false after that
        // unit, so later units of the same slot get false.
        bool command = true;
        // With no slot selected and no multi-select, nothing is queued, but the battle-start check
        // at the end still runs for selectedSlot.
        if (selectedSlot > 0 || isSelectedByMultiSelecting)
        {
            // Group orders: multi-select takes the touch clicker's current slots, while a double
            // click takes every slot whose unit type matches the type selectedSlot had at battle
            // start.
            if (isUnitSlotSelectedByDoubleClick || isSelectedByMultiSelecting)
            {
                // Get UnitSlotNumbers
                int unitCounter = 0;
                int[] unitSlotNumbers = new int[0];
                if (isSelectedByMultiSelecting)
                {
                    unitSlotNumbers = ControllerHelper.touchClicker.GetCurrentUnitSlotNumbers();
                }
                else
                {
                    unitSlotNumbers =
                        GVar.Instance.GetPlayerBase()
                            .GetUnitSlotsWithUnitType(
                                ControllerHelper.touchClicker.GetUnitTypeAtBattleStart(selectedSlot));
                }
                // Go thru slots and set shooting target
                if (unitSlotNumbers != null)
                {
                    // Check if there is canyon, if there is canyon, reduce distance between units
                    bool searchShootingPosition = true;
                    // When the target tile itself is canyon, neighbour probing is skipped and
                    // ground units take a fixed one-tile offset instead.
                    if (GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(groundPos.x, groundPos.y))
                    {
                        searchShootingPosition = false;
                    }

                    // Each ordered slot gets its own destination around groundPos, so the slots
                    // spread out. The offset follows unitCounter: 0 is +x, 1 is -x, 2 is +y, 3 is
                    // -y, 4 is +x+y, 5 is -x-y, 6 is +x-y and 7 is -x+y.
                    for (int i = 0; i < unitSlotNumbers.Length; i++)
                    {
                        // Get new point for unit to go closer to new target
                        bool combatAircraft = false;
                        UnitBase.UnitType unitType = GVar.Instance.GetPlayerBase().GetUnitTypeInSlot(unitSlotNumbers[i]);
                        // Attack helicopters, drones and gunships skip every canyon probe and
                        // always take the full two-tile offset of their case.
                        if (unitType == UnitBase.UnitType.AttackHelicopter || unitType == UnitBase.UnitType.Drone
                            || unitType == UnitBase.UnitType.Gunship)
                        {
                            combatAircraft = true;
                        }
                        // From the ninth ordered slot on, unitCounter matches no case, so those
                        // slots keep groundPos unchanged.
                        Vector2i newPos = groundPos;
                        // unitCounter goes up only for slots that were actually ordered, so a
                        // skipped slot leaves no gap in this pattern.
                        switch (unitCounter)
                        {
                            case 0:
                                if (combatAircraft)
                                {
                                    newPos = newPos + new Vector2i(2, 0);
                                }
                                else if (searchShootingPosition)
                                {
                                    // For ground units the two-tile spot is tried first, then one
                                    // tile, then the target itself, and the first that is not
                                    // canyon wins. For example, groundPos (10,10) with canyon at
                                    // (12,10) but not at (11,10) gives (11,10).
                                    if (!GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(groundPos.x + 2, groundPos.y))
                                    {
                                        newPos = newPos + new Vector2i(2, 0);
                                    }
                                    else if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x + 1, groundPos.y))
                                    {
                                        newPos = newPos + new Vector2i(1, 0);
                                    }
                                    else
                                    {
                                        newPos = newPos + new Vector2i(0, 0);
                                    }
                                }
                                else
                                {
                                    // Reached only when groundPos itself is canyon; the one-tile
                                    // step is taken without probing.
                                    newPos = newPos + new Vector2i(1, 0);
                                }
                                break;
                            case 1:
                                if (combatAircraft)
                                {
                                    newPos = newPos + new Vector2i(-2, 0);
                                }
                                else if (searchShootingPosition)
                                {
                                    if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x - 2, groundPos.y))
                                    {
                                        newPos = newPos + new Vector2i(-2, 0);
                                    }
                                    else if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x - 1, groundPos.y))
                                    {
                                        newPos = newPos + new Vector2i(-1, 0);
                                    }
                                    else
                                    {
                                        newPos = newPos + new Vector2i(0, 0);
                                    }
                                }
                                else
                                {
                                    newPos = newPos + new Vector2i(-1, 0);
                                }
                                break;
                            case 2:
                                if (combatAircraft)
                                {
                                    newPos = newPos + new Vector2i(0, 2);
                                }
                                else if (searchShootingPosition)
                                {
                                    if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x, groundPos.y + 2))
                                    {
                                        newPos = newPos + new Vector2i(0, 2);
                                    }
                                    else if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x, groundPos.y + 1))
                                    {
                                        newPos = newPos + new Vector2i(0, 1);
                                    }
                                    else
                                    {
                                        newPos = newPos + new Vector2i(0, 0);
                                    }
                                }
                                else
                                {
                                    newPos = newPos + new Vector2i(0, 1);
                                }
                                break;
                            case 3:
                                if (combatAircraft)
                                {
                                    newPos = newPos + new Vector2i(0, -2);
                                }
                                else if (searchShootingPosition)
                                {
                                    if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x, groundPos.y - 2))
                                    {
                                        newPos = newPos + new Vector2i(0, -2);
                                    }
                                    else if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x, groundPos.y - 1))
                                    {
                                        newPos = newPos + new Vector2i(0, -1);
                                    }
                                    else
                                    {
                                        newPos = newPos + new Vector2i(0, 0);
                                    }
                                }
                                else
                                {
                                    newPos = newPos + new Vector2i(0, -1);
                                }
                                break;
                            // The diagonal cases probe both axes together, so the one-tile
                            // fallback here is (x+1, y+1), never a step along one axis only.
                            case 4:
                                if (combatAircraft)
                                {
                                    newPos = newPos + new Vector2i(2, 2);
                                }
                                else if (searchShootingPosition)
                                {
                                    if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x + 2, groundPos.y + 2))
                                    {
                                        newPos = newPos + new Vector2i(2, 2);
                                    }
                                    else if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x + 1, groundPos.y + 1))
                                    {
                                        newPos = newPos + new Vector2i(1, 1);
                                    }
                                    else
                                    {
                                        newPos = newPos + new Vector2i(0, 0);
                                    }
                                }
                                else
                                {
                                    newPos = newPos + new Vector2i(1, 1);
                                }
                                break;
                            case 5:
                                if (combatAircraft)
                                {
                                    newPos = newPos + new Vector2i(-2, -2);
                                }
                                else if (searchShootingPosition)
                                {
                                    if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x - 2, groundPos.y - 2))
                                    {
                                        newPos = newPos + new Vector2i(-2, -2);
                                    }
                                    else if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x - 1, groundPos.y - 1))
                                    {
                                        newPos = newPos + new Vector2i(-1, -1);
                                    }
                                    else
                                    {
                                        newPos = newPos + new Vector2i(0, 0);
                                    }
                                }
                                else
                                {
                                    newPos = newPos + new Vector2i(-1, -1);
                                }
                                break;
                            case 6:
                                if (combatAircraft)
                                {
                                    newPos = newPos + new Vector2i(2, -2);
                                }
                                else if (searchShootingPosition)
                                {
                                    if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x + 2, groundPos.y - 2))
                                    {
                                        newPos = newPos + new Vector2i(2, -2);
                                    }
                                    else if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x + 1, groundPos.y - 1))
                                    {
                                        newPos = newPos + new Vector2i(1, -1);
                                    }
                                    else
                                    {
                                        newPos = newPos + new Vector2i(0, 0);
                                    }
                                }
                                else
                                {
                                    newPos = newPos + new Vector2i(1, -1);
                                }
                                break;
                            case 7:
                                if (combatAircraft)
                                {
                                    newPos = newPos + new Vector2i(-2, 2);
                                }
                                else if (searchShootingPosition)
                                {
                                    if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x - 2, groundPos.y + 2))
                                    {
                                        newPos = newPos + new Vector2i(-2, 2);
                                    }
                                    else if (
                                        !GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
                                            groundPos.x - 1, groundPos.y + 1))
                                    {
                                        newPos = newPos + new Vector2i(-1, 1);
                                    }
                                    else
                                    {
                                        newPos = newPos + new Vector2i(0, 0);
                                    }
                                }
                                else
                                {
                                    newPos = newPos + new Vector2i(-1, 1);
                                }
                                break;
                        }
                        // Reset for every slot, so each ordered slot gets its own flagged unit.
                        command = true;
                        // A slot that is not deployed, or cannot take commands, is skipped whole
                        // and does not advance unitCounter.
                        if (GVar.Instance.GetPlayerBase().IsUnitSlotDeployed(unitSlotNumbers[i])
                            && this.CanUnitSlotTakeCommand(unitSlotNumbers[i]))
                        {
                            // Unit ids are matched against unitList below; ids with no living
                            // match are passed over.
                            int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(unitSlotNumbers[i]);

                            // Check if there is even one EMP on
                            bool empOn = false;
                            // empOn turns true as soon as any living unit of the slot reports
                            // IsUnitEMPOn() false. It stays false when every living unit reports
                            // true or when none is alive.
                            for (int k = 0; k < unitIds.Length; k++)
                            {
                                // Once such a unit is found, the outer loop stops, since the
                                // answer cannot change.
                                if (empOn == true)
                                {
                                    break;
                                }
                                for (int m = 0; m < unitList.Count; m++)
                                {
                                    if ((unitList[m].GetUnitBase().id == unitIds[k])
                                        && unitList[m].GetUnitState() != UnitObject.UnitState.Dead
                                        && !unitList[m]
                                                .IsUnitEMPOn())
                                    {
                                        empOn = true;
                                        break;
                                    }
                                }
                            }

                            // Each unit id is matched against unitList, and every living match is
                            // reset and queued with the same newPos.
                            for (int j = 0; j < unitIds.Length; j++)
                            {
                                for (int k = 0; k < unitList.Count; k++)
                                {
                                    // find unit
                                    if ((unitList[k].GetUnitBase().id == unitIds[j])
                                        && unitList[k].GetUnitState() != UnitObject.UnitState.Dead)
                                    {
                                        unitList[k]
                                            .ResetAttackToUnit(); // Reset possible attack to unit if this previous target is destroyed
                                        // bc picks the flagged unit. When empOn is true, units
                                        // that report IsUnitEMPOn() true before the first one that
                                        // reports false get false, that first one gets true, and
                                        // later ones get false. When empOn is false, the first
                                        // living unit gets true. For example, with A reporting
                                        // true and then B reporting false, A gets false, B gets
                                        // true and any later unit gets false. ChangeLeader would
                                        // choose the same unit.
                                        bool bc = true;
                                        if (empOn == true)
                                        {
                                            if (unitList[k].IsUnitEMPOn() && command == true)
                                            {
                                                bc = false;
                                            }
                                            else
                                            {
                                                bc = command;
                                            }
                                        }
                                        else
                                        {
                                            bc = command;
                                        }
                                        // add event to unit's path find queue
                                        PathFindQueueItem pathFindQueueItem = new PathFindQueueItem(
                                            unitList[k], shootingTargetBuildingBase, shootingTarget, bc, newPos);
                                        // Get unit slot's PathFindQueueList
                                        PathFindQueueList pathFindQueueList = null;
                                        // Finds this slot's list. Without a break, the last
                                        // matching entry wins if pathFindQueues ever holds more
                                        // than one entry for a slot.
                                        for (int x = 0; x < pathFindQueues.Count; x++)
                                        {
                                            if (pathFindQueues[x].slotId == unitSlotNumbers[i])
                                            {
                                                pathFindQueueList = pathFindQueues[x];
                                            }
                                        }
                                        // The first request for a slot creates its list with a
                                        // zero timer. In this method, isInCommandQueue is set only
                                        // for the unit whose request creates the list.
                                        if (pathFindQueueList == null)
                                        {
                                            pathFindQueueList = new PathFindQueueList();
                                            pathFindQueueList.slotId = unitSlotNumbers[i];
                                            pathFindQueueList.pathFindQueueTimer = 0.0f;
                                            pathFindQueueItem.unitObject.isInCommandQueue = true;
                                            pathFindQueues.Add(pathFindQueueList);
                                        }
                                        // Remove same unit if it is already in pathFindQueue and add it to queue
                                        for (int x = 0; x < pathFindQueueList.pathFindQueue.Count; x++)
                                        {
                                            // Any older item for the same unit is dropped, so each
                                            // unit appears once per list and its newest request
                                            // sits at the end.
                                            if (pathFindQueueList.pathFindQueue[x].unitObject
                                                == unitList[k])
                                            {
                                                pathFindQueueList.pathFindQueue.Remove(
                                                    pathFindQueueList.pathFindQueue[x]);
                                                break;
                                            }
                                        }
                                        // The request goes to the end of the list, behind requests
                                        // already queued for other units of the slot.
                                        pathFindQueueList.pathFindQueue.Add(pathFindQueueItem);
                                        // Once the flagged item is queued, every other unit of
                                        // this slot gets command false.
                                        if (bc == true)
                                        {
                                            command = false;
                                        }
                                    }
                                }
                            }
                            // unitCounter counts ordered slots only, which picks the next
                            // formation offset.
                            unitCounter++;
                        }
                    }
                }
            }
            else if (GVar.Instance.GetPlayerBase().IsUnitSlotDeployed(selectedSlot))
            {
                // Single-slot order: the same queueing as the group branch, but only for
                // selectedSlot and aimed at groundPos itself, with no offset or canyon probing.
                if (this.CanUnitSlotTakeCommand(selectedSlot))
                {
                    int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(selectedSlot);

                    // Check if there is even one EMP on
                    bool empOn = false;
                    // The same empOn rule as in the group branch: true once any living unit of the
                    // slot reports IsUnitEMPOn() false.
                    for (int k = 0; k < unitIds.Length; k++)
                    {
                        if (empOn == true)
                        {
                            break;
                        }
                        for (int m = 0; m < unitList.Count; m++)
                        {
                            if ((unitList[m].GetUnitBase().id == unitIds[k])
                                && unitList[m].GetUnitState() != UnitObject.UnitState.Dead
                                && !unitList[m]
                                        .IsUnitEMPOn())
                            {
                                empOn = true;
                                break;
                            }
                        }
                    }

                    for (int i = 0; i < unitIds.Length; i++)
                    {
                        for (int j = 0; j < unitList.Count; j++)
                        {
                            // find unit
                            if ((unitList[j].GetUnitBase().id == unitIds[i])
                                && unitList[j].GetUnitState() != UnitObject.UnitState.Dead)
                            {
                                unitList[j]
                                    .ResetAttackToUnit(); // Reset possible attack to unit if this previous target is destroyed
                                // The same flag choice as in the group branch; only one unit of
                                // the slot gets true.
                                bool bc = true;
                                if (empOn == true)
                                {
                                    if (unitList[j].IsUnitEMPOn() && command == true)
                                    {
                                        bc = false;
                                    }
                                    else
                                    {
                                        bc = command;
                                    }
                                }
                                else
                                {
                                    bc = command;
                                }
                                // add event to unit's path find queue
                                PathFindQueueItem pathFindQueueItem = new PathFindQueueItem(
                                    unitList[j], shootingTargetBuildingBase, shootingTarget, bc, groundPos);
                                // Get unit slot's PathFindQueueList
                                PathFindQueueList pathFindQueueList = null;
                                // Finds selectedSlot's list; if entries repeat, the last match
                                // wins.
                                for (int x = 0; x < pathFindQueues.Count; x++)
                                {
                                    if (pathFindQueues[x].slotId == selectedSlot)
                                    {
                                        pathFindQueueList = pathFindQueues[x];
                                    }
                                }
                                // Creates the slot's list on its first request; only the unit that
                                // causes the creation gets isInCommandQueue here.
                                if (pathFindQueueList == null)
                                {
                                    pathFindQueueList = new PathFindQueueList();
                                    pathFindQueueList.slotId = selectedSlot;
                                    pathFindQueueList.pathFindQueueTimer = 0.0f;
                                    pathFindQueueItem.unitObject.isInCommandQueue = true;
                                    pathFindQueues.Add(pathFindQueueList);
                                }
                                // Remove same unit if it is already in pathFindQueue and add it to queue
                                for (int x = 0; x < pathFindQueueList.pathFindQueue.Count; x++)
                                {
                                    // Replaces any earlier request of this unit, so the new target
                                    // is queued last.
                                    if (pathFindQueueList.pathFindQueue[x].unitObject == unitList[j])
                                    {
                                        pathFindQueueList.pathFindQueue.Remove(
                                            pathFindQueueList.pathFindQueue[x]);
                                        break;
                                    }
                                }
                                pathFindQueueList.pathFindQueue.Add(pathFindQueueItem);
                                if (bc == true)
                                {
                                    command = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Decides whether this order counts as a battle start. It reads the touch clicker's own
        // multi-select state, not the isSelectedByMultiSelecting argument.
        bool canStartBattleFromTouch = false;
        if (ControllerHelper.touchClicker.IsUnitSelectedByMultiSelecting())
        {
            int[] unitSlots = ControllerHelper.touchClicker.GetCurrentUnitSlotNumbers();
            for (int i = 0; i < unitSlots.Length; i++)
            {
                // True as soon as any selected slot is deployed and can take commands; the loop
                // stops at the first such slot.
                canStartBattleFromTouch =
                    GVar.Instance.GetPlayerBase().IsUnitSlotDeployed(unitSlots[i]) &&
                    this.CanUnitSlotTakeCommand(unitSlots[i]);
                if (true == canStartBattleFromTouch) break;
            }
        }
        else
        {
            // Otherwise selectedSlot alone decides, even when nothing was queued above.
            canStartBattleFromTouch =
                GVar.Instance.GetPlayerBase().IsUnitSlotDeployed(selectedSlot) &&
                this.CanUnitSlotTakeCommand(selectedSlot);
        }

        if (true == canStartBattleFromTouch)
        {
            // Called each time a qualifying order is given, not only for the first one.
            GVar.Instance.battleController.StartBattleFromTouch();
            if (GVar.Instance.loadFromNet)
            {
                // -1 is sent when the target has no BuildingBase, as with a bare ground point.
                int buildingBaseId = -1;
                if (shootingTargetBuildingBase != null)
                {
                    buildingBaseId = shootingTargetBuildingBase.id;
                }
                // For group orders only selectedSlot is sent, not the list of ordered slots.
                NetClient.SendAttackBuildingCommand(selectedSlot, buildingBaseId);
            }
        }
    }

    /// <summary>
    /// Tutorial helper: every entry in unitList, whatever its slot or state, is sent toward the
    /// building and given it as a shooting target with false as the last argument.
    /// </summary>
    public void SetNewShootingTargetTutorialOwnBaseAttack(
        GameObject shootingTarget, BuildingBase shootingTargetBuildingBase, Vector2i groundPos)
    {
        // Set target for all
        for (int i = 0; i < unitList.Count; i++)
        {
            // The path uses useShootingDistanceCheck true, so canyon shooting mode can apply.
            // MakePathToBuilding returns early for a unit already in range, so only farther units
            // get a new path.
            MakePathToBuilding(unitList[i], shootingTargetBuildingBase, true);
            unitList[i].SetShootingTarget(shootingTarget, shootingTargetBuildingBase, false);
        }
    }

    // This function is used only for players own units
    public void SetNewShootingTargetUnit(
        GameObject shootingTarget, UnitObject shootingTargetUnitObject, int selectedSlot,
        bool isUnitSlotSelectedByDoubleClick, bool isSelectedByMultiSelecting)
    {
        // Orders player slots to attack a unit instead of a building; a null shootingTarget
        // changes nothing. Unlike the building version, paths start at once instead of being
        // queued, and there are no formation offsets or EMP handling.
        if (shootingTarget != null)
        {
            // Only the first matched living unit of a slot gets command true.
            bool command = true;
            if (selectedSlot > 0 || isSelectedByMultiSelecting)
            {
                // The group selection matches the building version: the touch clicker's slots for
                // multi-select, or every slot of the same starting unit type for a double click.
                if (isUnitSlotSelectedByDoubleClick || isSelectedByMultiSelecting)
                {
                    // Get unitSlotNumbers
                    int[] unitSlotNumbers = new int[0];
                    if (isSelectedByMultiSelecting)
                    {
                        unitSlotNumbers = ControllerHelper.touchClicker.GetCurrentUnitSlotNumbers();
                    }
                    else
                    {
                        unitSlotNumbers =
                            GVar.Instance.GetPlayerBase()
                                .GetUnitSlotsWithUnitType(
                                    ControllerHelper.touchClicker.GetUnitTypeAtBattleStart(selectedSlot));
                    }

                    // Go thru slots and set shooting target
                    for (int i = 0; i < unitSlotNumbers.Length; i++)
                    {
                        // Reset for every slot, so each slot's first living unit gets command
                        // true.
                        command = true;
                        // Only deployment is checked here; CanUnitSlotTakeCommand is not consulted
                        // for unit targets.
                        if (GVar.Instance.GetPlayerBase().IsUnitSlotDeployed(unitSlotNumbers[i]))
                        {
                            // Fetch unit ids of the slot
                            int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(unitSlotNumbers[i]);

                            // Go thru unit ids finding matches in unitlist
                            for (int k = 0; k < unitIds.Length; k++)
                            {
                                for (int j = 0; j < unitList.Count; j++)
                                {
                                    // find unit
                                    if ((unitList[j].GetUnitBase().id == unitIds[k])
                                        && unitList[j].GetUnitState() != UnitObject.UnitState.Dead)
                                    {
                                        // Clears any building attack before the unit switches to
                                        // the unit target.
                                        unitList[j].ResetAttackToBuilding();
                                        // Queued building requests for the slot are dropped by
                                        // setting slotId to 0 and putting in an empty list. Later
                                        // lookups by slot number then no longer find the entry,
                                        // though it stays in pathFindQueues. Doing this again for
                                        // later units of the slot changes nothing further.
                                        for (int x = 0; x < pathFindQueues.Count; x++)
                                        {
                                            if (pathFindQueues[x].slotId == unitSlotNumbers[i])
                                            {
                                                pathFindQueues[x].slotId = 0;
                                                pathFindQueues[x].pathFindQueue =
                                                    new List<PathFindQueueItem>();
                                                pathFindQueues[x].pathFindQueueTimer = 0f;
                                            }
                                        }
                                        // Only units at or beyond their shooting distance get a
                                        // path. For example, a unit 12 away with shooting distance
                                        // 10 is pathed, while one 8 away only takes the target.
                                        if (Vector3.Distance(
                                            unitList[j].GetUnitGameObject().transform.position,
                                            shootingTarget.transform.position)
                                            >= unitList[j].GetShootingDistance())
                                        {
                                            MakePathToUnit(unitList[j], shootingTarget);
                                        }
                                        // The first living unit of the slot gets command true;
                                        // command is false for the rest.
                                        unitList[j].SetShootingTargetUnit(
                                            shootingTarget, shootingTargetUnitObject, command);
                                        command = false;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (GVar.Instance.GetPlayerBase().IsUnitSlotDeployed(selectedSlot))
                {
                    // Fetch unit ids of the slot
                    int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(selectedSlot);
                    // Go thru unit ids finding matches in unitlist
                    for (int i = 0; i < unitIds.Length; i++)
                    {
                        for (int j = 0; j < unitList.Count; j++)
                        {
                            // find unit
                            if ((unitList[j].GetUnitBase().id == unitIds[i])
                                && unitList[j].GetUnitState() != UnitObject.UnitState.Dead)
                            {
                                // The single-slot branch repeats the same steps for selectedSlot
                                // only.
                                unitList[j].ResetAttackToBuilding();
                                // Empties this slot's queued building requests, the same way as in
                                // the group branch.
                                for (int x = 0; x < pathFindQueues.Count; x++)
                                {
                                    if (pathFindQueues[x].slotId == selectedSlot)
                                    {
                                        pathFindQueues[x].slotId = 0;
                                        pathFindQueues[x].pathFindQueue = new List<PathFindQueueItem>();
                                        pathFindQueues[x].pathFindQueueTimer = 0f;
                                    }
                                }
                                // Units already within their shooting distance skip pathing and
                                // just take the target.
                                if (Vector3.Distance(
                                    unitList[j].GetUnitGameObject().transform.position,
                                    shootingTarget.transform.position) >= unitList[j].GetShootingDistance())
                                {
                                    MakePathToUnit(unitList[j], shootingTarget);
                                }
                                unitList[j].SetShootingTargetUnit(
                                    shootingTarget, shootingTargetUnitObject, command);
                                command = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes every living enemy unit in the same enemy slot as unitObject attack shootingTarget,
    /// pathing those out of range, and only the first of them gets command true. A null target, or
    /// a unit that belongs to no enemy slot (a negative index), leaves everything unchanged.
    /// </summary>
    public void SetNewShootingTargetUnitToEnemy(
        GameObject shootingTarget, UnitObject shootingTargetUnitObject, UnitObject unitObject)
    {
        if (shootingTarget != null)
        {
            bool command = true;
            // Make units of the enemy slot shoot target unit
            int enemySlotIndexWhereUnitBelong = GetEnemySlotIndexWhereUnitBelong(unitObject.GetUnitGameObject());
            if (enemySlotIndexWhereUnitBelong >= 0)
            {
                // Get arrays so enumeration can be changed
                GameObject[] unitGameObjectList =
                    enemyUnitSlots[enemySlotIndexWhereUnitBelong].unitGameObjects.ToArray();

                // Go thru enemy unitGameObjects
                for (int i = 0; i < unitGameObjectList.Length; i++)
                {
                    // Enemy units are matched by GameObject reference, not by id; the order
                    // follows the slot's unitGameObjects list.
                    for (int j = 0; j < enemyUnitList.Count; j++)
                    {
                        // find unit
                        if ((enemyUnitList[j].GetUnitGameObject() == unitGameObjectList[i])
                            && enemyUnitList[j].GetUnitState() != UnitObject.UnitState.Dead)
                        {
                            // Units at or beyond their shooting distance are pathed first; the
                            // rest only take the target.
                            if (Vector3.Distance(
                                enemyUnitList[j].GetUnitGameObject().transform.position,
                                shootingTarget.transform.position) >= enemyUnitList[j].GetShootingDistance())
                            {
                                MakePathToUnit(enemyUnitList[j], shootingTarget);
                            }
                            enemyUnitList[j].SetShootingTargetUnit(
                                shootingTarget, shootingTargetUnitObject, command);
                            // After the first living unit, the others in the slot get command
                            // false.
                            command = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks a new leader for slotId. It takes the first living unit, in the slot's unit id order,
    /// that reports IsUnitEMPOn() false; if no living unit reports false, it takes the first living
    /// unit. It makes that unit leader, flags its first queued item and returns; no other unit's
    /// leadership is changed here. If the slot has no living unit, nothing changes.
    /// </summary>
    public void ChangeLeader(int slotId)
    {
        // Check if there is ANY unit with EMP help
        int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slotId);

        // Go thru playerUnitList first time to find out if there is warheros with emp help
        bool empOn = false;
        // The same empOn rule as in SetNewShootingTarget, so the leader chosen here matches the
        // unit that method flags.
        for (int i = 0; i < unitIds.Length; i++)
        {
            if (empOn == true)
            {
                break;
            }
            for (int j = 0; j < unitList.Count; j++)
            {
                if ((unitList[j].GetUnitBase().id == unitIds[i])
                    && unitList[j].GetUnitState() != UnitObject.UnitState.Dead
                    && !unitList[j]
                            .IsUnitEMPOn())
                {
                    empOn = true;
                    break;
                }
            }
        }

        // Check if there is new leader for this slot
        for (int i = 0; i < unitIds.Length; i++)
        {
            for (int j = 0; j < unitList.Count; j++)
            {
                // find unit
                if ((unitList[j].GetUnitBase().id == unitIds[i])
                    && unitList[j].GetUnitState() != UnitObject.UnitState.Dead)
                {
                    // Controlled by leaderEMP
                    if ((empOn == true && !unitList[j].IsUnitEMPOn()) || empOn == false)
                    {
                        // The condition above accepts a living unit that reports IsUnitEMPOn()
                        // false, or any living unit when empOn is false.
                        unitList[j].SetLeader(true);
                        for (int x = 0; x < pathFindQueues.Count; x++)
                        {
                            for (int z = 0; z < pathFindQueues[x].pathFindQueue.Count; z++)
                            {
                                // Queue items are matched by unit id across every slot's list, not
                                // only this slot's list.
                                if (pathFindQueues[x].pathFindQueue[z].unitObject.GetUnitBase().id
                                    == unitList[j].GetUnitBase().id)
                                {
                                    // Only the first matching item is flagged, and the method ends
                                    // here.
                                    pathFindQueues[x].pathFindQueue[z].isLeader = true;
                                    return;
                                }
                            }
                        }
                        // Returns even when the new leader has no queued item, so at most one unit
                        // is made leader per call.
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives MakePathToBuilding the point that canyon shooting spots are placed from. For the
    /// slot's leader it returns a stored position that is refreshed only after more than a second
    /// has passed, so calls within that second see the same point. Without a living leader it
    /// returns the position of the last living unit visited, or Vector3.zero when no unit of the
    /// slot is alive.
    /// </summary>
    public Vector3 GetLeaderLastPositionToCanyonShooting(int slotId)
    {
        // The fallback when the slot has no living unit.
        Vector3 leaderPosition = Vector3.zero;
        int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slotId);
        for (int i = 0; i < unitIds.Length; i++)
        {
            for (int j = 0; j < unitList.Count; j++)
            {
                // find unit
                if ((unitList[j].GetUnitBase().id == unitIds[i])
                    && unitList[j].GetUnitState() != UnitObject.UnitState.Dead)
                {
                    // Overwritten for each living unit, so without a leader the fallback is the
                    // last living unit in unitIds order.
                    leaderPosition = unitList[j].GetUnitGameObject().transform.position;
                    if (unitList[j].IsLeader())
                    {
                        // For example, if the position was stored at time 10.0, a call at 10.6
                        // returns the stored point, while a call at 11.2 stores the current
                        // position with time 11.2 and returns it.
                        if (Time.time - unitList[j].GetUnitBase().GetLastTimeSetLeaderPositionToCanyonShooting() > 1.0f)
                        {
                            unitList[j].unitUnitBase.SetLastLeaderPositionToCanyonShooting(
                                unitList[j].GetUnitGameObject().transform.position.x,
                                unitList[j].GetUnitGameObject().transform.position.y,
                                unitList[j].GetUnitGameObject().transform.position.z, Time.time);
                            return unitList[j].GetUnitGameObject().transform.position;
                        }
                        // Within the second, the stored coordinates are returned even if the
                        // leader has moved since.
                        return new Vector3(
                            unitList[j].GetUnitBase().GetLastLeaderPositionToCanyonShootingX(),
                            unitList[j].GetUnitBase().GetLastLeaderPositionToCanyonShootingY(),
                            unitList[j].GetUnitBase().GetLastLeaderPositionToCanyonShootingZ());
                    }
                }
            }
        }
        // Reached only when no living leader was found among the slot's units.
        return leaderPosition;
    }

    /// <summary>
    /// Reports whether the slot's leader is in AttackIdle. slotId must be 1 to 8, because it
    /// indexes an eight-entry cache at slotId - 1.
    /// </summary>
    public bool IsLeaderIdlingDuringBattle(int slotId)
    {
        // The cache is created on first use and keeps one leader per slot across calls.
        if (leadersInBattleForIsLeaderIdling == null)
        {
            leadersInBattleForIsLeaderIdling = new UnitObject[8];
        }
        // A search runs only when the cached entry is empty or dead; a living cached unit is
        // reused without checking IsLeader again.
        if (leadersInBattleForIsLeaderIdling[slotId - 1] == null
            || leadersInBattleForIsLeaderIdling[slotId - 1].GetUnitState() == UnitObject.UnitState.Dead)
        {
            // The search takes the first living unit of the slot that reports IsLeader.
            int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slotId);
            for (int i = 0; i < unitIds.Length; i++)
            {
                for (int j = 0; j < unitList.Count; j++)
                {
                    // find unit
                    if ((unitList[j].GetUnitBase().id == unitIds[i]) && unitList[j].IsLeader()
                        && unitList[j].GetUnitState() != UnitObject.UnitState.Dead)
                    {
                        // Stores the found leader, so later calls skip the search while it is
                        // alive.
                        leadersInBattleForIsLeaderIdling[slotId - 1] = unitList[j];
                        return (unitList[j].GetUnitState() == UnitObject.UnitState.AttackIdle);
                    }
                }
            }
        }
        else
        {
            return (leadersInBattleForIsLeaderIdling[slotId - 1].GetUnitState()
                    == UnitObject.UnitState.AttackIdle);
        }
        // With no living leader found, the result is false and the cache entry stays as it was.
        return false;
    }

    /// <summary>
    /// Makes the first living enemy unit of the enemy slot that holds buildingId its leader, with
    /// order taken from the slot's unitGameObjects list.
    /// </summary>
    public void ChangeEnemyLeader(int buildingId)
    {
        int indexWhereBuildingBelongs = GetEnemySlotIndexWhereUnitBelong(buildingId);
        // Copied to an array before walking, as the enemy version of the unit-target method does.
        GameObject[] unitGameObjectList = enemyUnitSlots[indexWhereBuildingBelongs].unitGameObjects.ToArray();
        for (int i = 0; i < unitGameObjectList.Length; i++)
        {
            for (int j = 0; j < enemyUnitList.Count; j++)
            {
                // find unit
                if ((enemyUnitList[j].GetUnitGameObject() == unitGameObjectList[i])
                    && enemyUnitList[j].GetUnitState() != UnitObject.UnitState.Dead)
                {
                    // Only the first living unit found is set, then the method returns.
                    enemyUnitList[j].SetLeader(true);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Averages the positions of the slot's living units and returns false when there are none. For
    /// example, units at (0,0,0) and (4,0,2) give (2,0,1).
    /// </summary>
    public bool PlayerUnitGroupCenterPoint(int slotId, out Vector3 centerPoint)
    {
        bool areUnits = false;

        int[] unitIds = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slotId);
        centerPoint = Vector3.zero;
        int j = 0;
        for (int i = 0; i < unitIds.Length; i++)
        {
            for (int k = 0; k < unitList.Count; k++)
            {
                // find unit
                if ((unitList[k].GetUnitBase().id == unitIds[i])
                    && unitList[k].GetUnitState() != UnitObject.UnitState.Dead)
                {
                    // Every living match adds to the sum, and j counts how many were added.
                    centerPoint += unitList[k].GetUnitGameObject().transform.position;
                    j++;
                    areUnits = true;
                }
            }
        }
        // With no living unit, j stays 0 and this divides by zero, leaving NaN components, so
        // centerPoint only carries meaning when the result is true.
        centerPoint = centerPoint / j;
        return areUnits;
    }

    /// <summary>
    /// Starts an A* path for unitObject toward shootingTargetBuildingBase, unless the unit is
    /// already in range. Normally the goal is a random border point of the building near the unit.
    /// In canyon shooting mode, ground units first try a spot at shooting range on the leader's
    /// side and keep whichever of the two paths is shorter.
    /// </summary>
    public void MakePathToBuilding(
        UnitObject unitObject, BuildingBase shootingTargetBuildingBase, bool useShootingDistanceCheck = true)
    {
        // unitShootDistance is one less than the type's shooting distance. The range test below
        // adds the 1 back, while the canyon spot uses the lower value so it lands just inside
        // range.
        float unitShootDistance = GVar.Instance.GetUnitShootingDistance(unitObject.unitUnitBase.unitType) - 1;
        Vector3 buildingPos = ControllerHelper.buildingController.GetBuildingArea(shootingTargetBuildingBase.id).position;
        // Distance is measured to the edge of the building area. For example, with shooting
        // distance 10, radius 3 and the unit 12 from the centre, 12 - 3 = 9 <= 10, so no path is
        // made.
        if (Vector3.Distance(unitObject.GetUnitGameObject().transform.position, buildingPos)
            - shootingTargetBuildingBase.GetBuildingAreaRadius() <= unitShootDistance + 1)
        {
            return;
        }

        // Get unit position
        Vector2i unitPos = Positioner.GetPathPosFromWorldCoordinate(unitObject.GetUnitGameObject().transform.position);
        // The path starts at the unit's path-grid position on layer 0.
        AStar.Point3D startPoint = new AStar.Point3D(unitPos.x, unitPos.y, 0);

        // Get end point
        Vector3[] xzPoints = ControllerHelper.buildingController.GetBuildingBorderArea(
            shootingTargetBuildingBase.id, unitPos);
        // With no border points, no path is started and the unit keeps whatever path it had.
        if (xzPoints.Length == 0)
        {
            return;
        }
        // A random pick from battleRandom among the first border points. The bound is Length - 1
        // capped at 10, so with a single point the bound is 0.
        int randomXZIndex = battleRandom.Range(0, Mathf.Clamp(xzPoints.Length - 1, 0, 10));

        // Special case for canyon shooting point
        if (GVar.Instance.canyonShootingMode != 0 && useShootingDistanceCheck == true
            && unitObject.objectClassType != Base.ObjectClassType.Aircraft
            && unitObject.unitUnitBase.unitType != UnitBase.UnitType.AttackHelicopter
            && unitObject.unitUnitBase.unitType != UnitBase.UnitType.Paratrooper
            && unitObject.unitUnitBase.unitType != UnitBase.UnitType.LightArmouredCar
            && unitObject.unitUnitBase.unitType != UnitBase.UnitType.Jetpack)
        {
            // Get leader position
            Vector3 leaderLastPosition =
                ControllerHelper.peopleController.GetLeaderLastPositionToCanyonShooting(
                    GVar.Instance.GetPlayerBase().GetUnitSlotIdFromUnitId(unitObject.unitUnitBase.id));
            // Reached only in canyon shooting mode with the distance check on, and only for units
            // that are not of aircraft class and not attack helicopters, paratroopers, light
            // armoured cars or jetpacks. This is the vector from the building to the leader's
            // stored position.
            Vector3 relativeLeaderLastPosition = leaderLastPosition - buildingPos;
            // Scaling to unitShootDistance plus the radius puts the spot just inside range on the
            // leader's side. For example, building (0,0,0), leader (20,0,0), shooting distance 10
            // and radius 3 give unitShootDistance 9 and the spot (12,0,0).
            Vector3 relativeLeaderLastPositionNoramlized = relativeLeaderLastPosition.normalized
                                                           * (unitShootDistance
                                                              + shootingTargetBuildingBase.
                                                                  GetBuildingAreaRadius());
            Vector3 newShootingPosition = buildingPos + relativeLeaderLastPositionNoramlized;

            // Check if shooting position is ok
            Vector2i newShootingPos =
                Positioner.GetPathPosFromWorldCoordinate(newShootingPosition);
            // The spot is tested on the current map; only the canyon block type changes what
            // happens next.
            HqMap.BlockType blockType =
                GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(newShootingPos);
            bool shootingPositionIsOk = true;

            // On canyon, the direction is turned about Y onto the nearest of the +X, -X, +Z and -Z
            // axes, and the spot is tried again at the same distance.
            if (blockType == HqMap.BlockType.Canyon)
            {
                // counter clock wise
                bool cc = false;
                float angle = 0.0f;
                // Vector3.Angle gives an unsigned angle from +Z between 0 and 180, so the sign of
                // x, or of z, picks the side.
                float angleToForward = Vector3.Angle(Vector3.forward, relativeLeaderLastPosition);

                // In east or west quarter
                if (angleToForward > 45.0f && angleToForward < 135.0f)
                {
                    // Between 45 and 135 degrees, the direction snaps onto +X when x >= 0 and onto
                    // -X otherwise. For example, 60 degrees with x > 0 sets cc true and turns it
                    // by +30, landing on 90.
                    if (relativeLeaderLastPosition.x >= 0.0f)
                    {
                        if (angleToForward < 90.0f)
                        {
                            cc = true;
                            angle = 90.0f - angleToForward;
                        }
                        else
                        {
                            cc = false;
                            angle = angleToForward - 90.0f;
                        }
                    }
                    else
                    {
                        // On the -X side the turn directions are mirrored, so 60 degrees here
                        // turns by -30 and lands on -X.
                        if (angleToForward < 90.0f)
                        {
                            cc = false;
                            angle = 90.0f - angleToForward;
                        }
                        else
                        {
                            cc = true;
                            angle = angleToForward - 90.0f;
                        }
                    }

                }
                else
                {
                    // normal 45deg aisles
                    if (relativeLeaderLastPosition.z >= 0.0f)
                    {
                        // Outside that band, the direction snaps onto +Z when z >= 0 and onto -Z
                        // otherwise. For example, relative (3,0,4) has angleToForward of about
                        // 36.87, so cc is false and turning by -36.87 gives (0,0,5).
                        if (relativeLeaderLastPosition.x >= 0.0f)
                        {
                            cc = false;
                            angle = angleToForward;
                        }
                        else
                        {
                            cc = true;
                            angle = angleToForward;
                        }
                    }
                    else
                    {
                        // Behind the building (z < 0) the turn is 180 - angleToForward, which
                        // lands on -Z; for example, 150 degrees turns by 30.
                        if (relativeLeaderLastPosition.x >= 0.0f)
                        {
                            cc = true;
                            angle = 180.0f - angleToForward;
                        }
                        else
                        {
                            cc = false;
                            angle = 180.0f - angleToForward;
                        }
                    }
                }

                // A positive Y angle in Quaternion.Euler turns +Z toward +X, so cc true means a
                // positive angle.
                relativeLeaderLastPosition = Quaternion.Euler(0, (cc == true ? 1 : -1) * angle, 0)
                                             * relativeLeaderLastPosition;
                relativeLeaderLastPositionNoramlized = relativeLeaderLastPosition.normalized
                                                       * (unitShootDistance
                                                          + shootingTargetBuildingBase.
                                                              GetBuildingAreaRadius());
                newShootingPosition = buildingPos + relativeLeaderLastPositionNoramlized;
                newShootingPos = Positioner.GetPathPosFromWorldCoordinate(newShootingPosition);
                blockType = GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(newShootingPos);
                // If the snapped spot is also canyon, the leader-side spot is given up and the
                // plain border path at the end is used.
                if (blockType == HqMap.BlockType.Canyon)
                {
                    shootingPositionIsOk = false;
                }

                // The debug marker shows the snapped spot for 3 seconds; nothing is shown if the
                // prefab does not load.
                if (GVar.Instance.canyonShootingDebugOn)
                {
                    GameObject debugBox02 = Resources.Load("Prefabs/Debug/TargetPoint02_debug") as GameObject;
                    if (debugBox02 != null)
                    {
                        GameObject debugBoxGo =
                            Instantiate(debugBox02, newShootingPosition, debugBox02.transform.rotation) as GameObject;
                        Destroy(debugBoxGo, 3.0f);
                    }
                }
            }
            if (true == shootingPositionIsOk)
            {
                // A jitter of up to one unit on x and z spreads squad members apart; it is kept
                // only if it does not land in canyon.
                Vector3 extraRandomXZ =
                    new Vector3(battleRandom.Range(-1.0f, 1.0f), 0, battleRandom.Range(-1.0f, 1.0f));
                if (GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(
                    Positioner.GetPathPosFromWorldCoordinate(newShootingPosition + extraRandomXZ))
                    != HqMap.BlockType.Canyon)
                {
                    newShootingPosition = newShootingPosition + extraRandomXZ;
                }

                // Create searchNode to original xzPoints
                int distanceToOriginalXzPoints = 0;

                // Original searchnode and destination 
                AStar.SearchNode originalSearchNode = null;
                Vector2 originalDestination = Vector2.zero;

                Vector2i newPos = Positioner.GetMapPositionFromWorldCoordinate(newShootingPosition);
                AStar.Point3D endPoint = new AStar.Point3D(newPos.x, newPos.y, 0);
                // The first path goes to the leader-side spot. Its node, destination and length
                // are saved because the next StartNewPath replaces them.
                unitObject.StartNewPath(startPoint, endPoint);
                originalSearchNode = new AStar.SearchNode(unitObject.pathNode);
                originalDestination = unitObject.destination;
                distanceToOriginalXzPoints = unitObject.GetPathLength();

                // Test if existing position is better way than new way
                AStar.Point3D newEndPoint = new AStar.Point3D(
                    (int)xzPoints[randomXZIndex].x, (int)xzPoints[randomXZIndex].y, 0);
                // The second path goes to the random border point and replaces the unit's current
                // path.
                unitObject.StartNewPath(startPoint, newEndPoint);
                // The leader-side path is restored only when it is strictly shorter; on a tie the
                // border path stays. For example, 14 against 17 restores it, while 17 against 14
                // keeps the border path.
                if (distanceToOriginalXzPoints < unitObject.GetPathLength())
                {
                    unitObject.SetSearchNodeAndDestination(originalSearchNode, originalDestination);
                }
                // Returns so the plain border path below does not run again.
                return;
            }
        }

        // Search path to building
        AStar.Point3D point = new AStar.Point3D((int)xzPoints[randomXZIndex].x, (int)xzPoints[randomXZIndex].y, 0);
        // The default path to the random border point, used when canyon mode is off, the unit type
        // is exempt or no leader-side spot was usable.
        unitObject.StartNewPath(startPoint, point);
    }

    /// <summary>
    /// Counts tiles stepped from mapPos in one direction until reaching a canyon or a fixed bound.
    /// Direction 0 steps +x, 1 steps -y, 2 steps -x and 3 steps +y; any other direction returns 0,
    /// as does a mapPos that is itself canyon.
    /// </summary>
    private int DistanceToNearestCanyon(Vector2i mapPos, int direction)
    {
        // Direction 0=right 1=up 2=left 3=down
        int distance = 0;
        switch (direction)
        {
            case 0:
                // The loop stops before i reaches 88; for example, from x = 80 with no canyon, i
                // runs 80 to 87 and the result is 8.
                for (int i = mapPos.x; i < 88; i++)
                {
                    if (GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(mapPos)
                        == HqMap.BlockType.Canyon)
                    {
                        break;
                    }
                    distance++;
                    mapPos.x++;
                }
                break;
            case 1:
                // Up means lower y, and the loop stops once i reaches 8; for example, y = 12 with
                // no canyon gives 4.
                for (int i = mapPos.y; i > 8; i--)
                {
                    if (GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(mapPos)
                        == HqMap.BlockType.Canyon)
                    {
                        break;
                    }
                    distance++;
                    mapPos.y--;
                }
                break;
            case 2:
                // Left stops once i reaches 8; from x = 10 with no canyon the result is 2.
                for (int i = mapPos.x; i > 8; i--)
                {
                    if (GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(mapPos)
                        == HqMap.BlockType.Canyon)
                    {
                        break;
                    }
                    distance++;
                    mapPos.x--;
                }
                break;
            case 3:
                // Down means higher y, bounded below 88 like the right-hand case.
                for (int i = mapPos.y; i < 88; i++)
                {
                    if (GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(mapPos)
                        == HqMap.BlockType.Canyon)
                    {
                        break;
                    }
                    distance++;
                    mapPos.y++;
                }
                break;
        }
        // The count is the number of non-canyon tiles passed before the stop.
        return distance;
    }
}
