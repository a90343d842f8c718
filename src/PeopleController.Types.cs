/*
 * Defines the nested types that PeopleController uses for units, enemy groups, facing and path
 * requests. UnitObject gets a state enum, code that attaches a dust particle emitter to vehicle
 * units, teardown for the materials of its renderers, and a struct that bundles one shooting
 * target's references. EnemyUnitSlot groups unit game objects under a building id. Direction lists
 * sixteen compass points plus Z. PathFindQueueItem records one pending path request, and
 * PathFindQueueList holds such requests with a slot id and a timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PeopleController : MonoBehaviour
{
    // a unit object is usually correspoding to a game object (trasform)
    public partial class UnitObject
    {
        public enum UnitState
        {
            Idle,
            Move,
            AttackIdle,   
            Attack,
            BombCounting,
            Dead,
            Landing,
        };

        /// <summary>
        /// Only acts when the unit has a shadow, the unit's class type is Vehicle and a particle
        /// manager exists. Both old emitters are destroyed first, so repeated calls leave at most
        /// one dust emitter rather than stacking them.
        /// </summary>
        public void SetVehicleDust()
        {
            if (shadow != null && GVar.Instance.GetUnitClassType(unitUnitBase.unitType) == Base.ObjectClassType.Vehicle && ControllerHelper.particleManager != null)
            {
                if (vehicleDustParticleSystem != null)
                    UnityEngine.Object.Destroy(vehicleDustParticleSystem.gameObject);
                if (hoverDustParticleSystem != null)
                    UnityEngine.Object.Destroy(hoverDustParticleSystem.gameObject);

                GameObject goDust = null;
                // The prefab is chosen on two axes: Snow terrain or any other terrain, and
                // Hovercraft or any other vehicle. That gives four candidates, and each is used
                // only if it carries a ParticleSystem.
                if (GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow)
                {
                    if (unitUnitBase.unitType == UnitBase.UnitType.Hovercraft)
                    {
                        if (ControllerHelper.particleManager.hoverDustSnow != null && ControllerHelper.particleManager.hoverDustSnow.GetComponent<ParticleSystem>() != null)
                            goDust = ControllerHelper.particleManager.hoverDustSnow;
                    }
                    else
                    {
                        if (ControllerHelper.particleManager.vehicleDustSnow != null && ControllerHelper.particleManager.vehicleDustSnow.GetComponent<ParticleSystem>() != null)
                            goDust = ControllerHelper.particleManager.vehicleDustSnow;
                    }
                }
                else
                {
                    if (unitUnitBase.unitType == UnitBase.UnitType.Hovercraft)
                    {
                        if (ControllerHelper.particleManager.hoverDust != null && ControllerHelper.particleManager.hoverDust.GetComponent<ParticleSystem>() != null)
                            goDust = ControllerHelper.particleManager.hoverDust;
                    }
                    else
                    {
                        if (ControllerHelper.particleManager.vehicleDust != null && ControllerHelper.particleManager.vehicleDust.GetComponent<ParticleSystem>() != null)
                            goDust = ControllerHelper.particleManager.vehicleDust;
                    }
                }


                // If no candidate qualified, the old emitters are already gone and the unit ends
                // up with no dust.
                if (goDust != null)
                {
                    var newDust = UnityEngine.Object.Instantiate(goDust, shadow.position, goDust.transform.rotation) as GameObject;
                    // Moves the new dust 2 world units back along the camera's forward axis, that
                    // is, toward the camera from the shadow's position.
                    newDust.transform.Translate(-ControllerHelper.mainCamera.transform.forward * 2.0f, Space.World);
                    // Parenting to the unit transform makes the dust follow the unit as it moves.
                    newDust.transform.parent = unitTransfom;

                    // Keeps the component in the field for its kind, so the next call can find and
                    // destroy it.
                    if (unitUnitBase.unitType == UnitBase.UnitType.Hovercraft)
                    {
                        hoverDustParticleSystem = newDust.GetComponent<ParticleSystem>();
                    }
                    else
                    {
                        vehicleDustParticleSystem = newDust.GetComponent<ParticleSystem>();
                    }
                }
            }
        }

        public bool IsUnitEMPOn()
		{
			return isUnitEMPOn;
		}

        /// <summary>
        /// Renderer.material hands back a per-renderer material instance. The instances on the
        /// selection ring, shadow and card effect ring are destroyed explicitly here, and each one
        /// is skipped when its object, renderer or material is null.
        /// </summary>
        public void OnDestroy()
        {

            if (selectionRing != null && selectionRing.GetComponent<Renderer>() != null && selectionRing.GetComponent<Renderer>().material != null)
            {
                UnityEngine.Object.Destroy(selectionRing.GetComponent<Renderer>().material);
            }

            if (shadow != null && shadow.GetComponent<Renderer>() != null && shadow.GetComponent<Renderer>().material != null)
            {
                UnityEngine.Object.Destroy(shadow.GetComponent<Renderer>().material);
            }

            if (cardEffectRing != null && cardEffectRing.GetComponent<Renderer>() != null && cardEffectRing.GetComponent<Renderer>().material != null)
            {
                UnityEngine.Object.Destroy(cardEffectRing.GetComponent<Renderer>().material);
            }
        }

        /// <summary>
        /// Groups the four references that describe one target: its GameObject, wrapper Transform,
        /// UnitBase and UnitObject. Being a struct, it is copied by value when assigned.
        /// </summary>
        private struct ShootingTargetUnit
        {
            public GameObject shootingTarget;
            public Transform shootingTargetWrapper;
            public UnitBase shootingTargetUnitBase;
            public UnitObject shootingTargetUnitObject;

            public ShootingTargetUnit(GameObject shootingTarget, Transform shootingTargetWrapper, UnitBase shootingTargetUnitBase, UnitObject shootingTargetUnitObject)
            {
                this.shootingTarget = shootingTarget;
                this.shootingTargetWrapper = shootingTargetWrapper;
                this.shootingTargetUnitBase = shootingTargetUnitBase;
                this.shootingTargetUnitObject = shootingTargetUnitObject;
            }
        }
    }


    /// <summary>
    /// Holds a building id together with a list of unit game objects.
    /// </summary>
    public class EnemyUnitSlot
    {
        public int buildingId;
        public List<GameObject> unitGameObjects;

        /// <summary>
        /// This constructor leaves unitGameObjects null, so AddUnit and Empty need the list that
        /// only the int constructor creates.
        /// </summary>
        public EnemyUnitSlot() { }

        public EnemyUnitSlot(int buildingId)
        {
            this.buildingId = buildingId;
            unitGameObjects = new List<GameObject>();
        }

        public void AddUnit(GameObject unitGameObject)
        {
            unitGameObjects.Add(unitGameObject);
        }

        /// <summary>
        /// Clears the units but keeps buildingId and the same list instance.
        /// </summary>
        public void Empty()
        {
            unitGameObjects.Clear();
        }
    }


    /// <summary>
    /// The sixteen points from N to NNW run clockwise, so values 0 to 15 step around the compass in
    /// order, for example 4 is E and 8 is S. Z has the value 16.
    /// </summary>
    public enum Direction
    {
        N,
        NNE,
        NE,
        ENE,
        E,
        ESE,
        SE,
        SSE,
        S,
        SSW,
        SW,
        WSW,
        W,
        WNW,
        NW,
        NNW,
        Z
    }

    private class PathFindQueueItem
    {
        public UnitObject unitObject;
        public BuildingBase buildingBase;
        public GameObject shootingTarget;
        public bool isLeader;
        public Vector2i groundPos;
        /// <summary>
        /// Stores the arguments as given, with no checks, so any of the references may be null.
        /// </summary>
        public PathFindQueueItem(UnitObject unit, BuildingBase bb, GameObject shootingTarget, bool isLeader, Vector2i groundPos)
        {
            unitObject = unit;
            buildingBase = bb;
            this.shootingTarget = shootingTarget;
            this.isLeader = isLeader;
            this.groundPos = groundPos;
        }
    }

    /// <summary>
    /// Holds a slot id, the path requests queued for it and a float timer that starts at 0.
    /// </summary>
    private class PathFindQueueList
    {
        public int slotId;
        public List<PathFindQueueItem> pathFindQueue = new List<PathFindQueueItem>();
        public float pathFindQueueTimer = 0f;

        public PathFindQueueList() { }
    }

}
