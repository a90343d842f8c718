using UnityEngine;
using System;

/// <summary>
///the instantiation of peoples
/// </summary>
public partial class PeopleController : MonoBehaviour {

    public partial class UnitObject {

        public static readonly float dyingPhysicsTime = 0.5f;
        public static readonly float dyingPhysicsDistance = 1.0f;
        public static readonly float dyingPhysicsHeight = 4f;

        public static readonly float aircraftHoveringRotationSpeed = 2f;
        public static readonly float aircraftHoveringMaxRotateAngle = 4f;
        public static readonly float aircraftHoveringMoveSpeed = 0.5f;
        public static readonly float aircraftHoveringMaxMoveFactor = 1f;

        public static readonly float hovercraftHoveringMoveSpeed = 2.7f;
        public static readonly float hovercraftHoveringMaxMoveFactor = 0.15f;

        public GameObject GetShootTarget() { return shootingTarget; }

        /// <summary>
        /// Captures the wrapper's local position only once, and only after the wrapper exists.
        /// Later calls do nothing, so the first recorded position stays the baseline that jump
        /// descent returns to.
        /// </summary>
        private void SetWrapperOriginalLocalPosition()
        {
            if (!isWrapperOriginalLocalPositionSet)
            {
                if (wrapper != null)
                {
                    wrapperOriginalLocalPosition = wrapper.localPosition;
                    isWrapperOriginalLocalPositionSet = true;
                }
            }
        }

        /// <summary>
        /// Applies only to Jetpack units. While the wrapper is above its baseline, it moves down by
        /// jumpChangeYSpeed scaled by Time.fixedDeltaTime, so each call is one physics step. For
        /// example, a speed of 2 with a 0.02 step lowers it by 0.04.
        /// </summary>
        private void ResetJumpPositionY()
        {
            SetWrapperOriginalLocalPosition();

            if (unitUnitBase.unitType == UnitBase.UnitType.Jetpack)
            {
                if (wrapper.localPosition.y > wrapperOriginalLocalPosition.y)
                {
                    Vector3 targetVector = wrapper.localPosition;
                    targetVector += -Vector3.up * Time.fixedDeltaTime * jumpChangeYSpeed;

                    // If the step would pass the baseline, the wrapper snaps exactly to it. The
                    // trail is then stopped and its flag is cleared, so the next rise can start it
                    // again.
                    if (targetVector.y < wrapperOriginalLocalPosition.y)
                    {
                        targetVector = wrapperOriginalLocalPosition;

                        if (jetpackTrailParticle != null)
                        {
                            jetpackTrailParticle.Stop();
                        }
                        isJetpackTrailParticlePlaying = false;
                    }
                    else
                    {
                        // While the unit is still airborne it keeps the Fly animation in its last
                        // facing direction.
                        ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Fly, lastDirectionEnum, true, playbackFPSIdle);

                        if (jetpackTrailParticle != null)
                        {
                            // jetTrailPositions is indexed by the direction enum's integer value,
                            // so it needs one entry for each direction. The trail is aimed along
                            // the wrapper's down axis.
                            jetpackTrailParticle.transform.localPosition = jetTrailPositions[(int)lastDirectionEnum].localPosition;
                            jetpackTrailParticle.transform.LookAt(wrapper.position + -wrapper.up);

                            // The flag makes Play run once per descent instead of restarting the
                            // particles on every step.
                            if (!isJetpackTrailParticlePlaying)
                            {
                                jetpackTrailParticle.Play();
                                isJetpackTrailParticlePlaying = true;
                            }
                        }
                    }

                    wrapper.localPosition = targetVector;
                }
            }
        }

        public float GetOriginalHealth() { return originalHealth; }

        /// <summary>
        /// Setting both values makes the new value the unit's full health as well as its current
        /// health.
        /// </summary>
        public void SetNewHealthToUnit(float newHealth)
        {
            health = newHealth;
            originalHealth = newHealth;
        }

        /// <summary>
        /// Gets the follow to point from the building to follow and picks a new random cooldown to change it.
        /// Nothing is done when the current map is an enemy or replay HQ.
        /// </summary>
        public void InitTroopsFollowToPoint()
        {
            // Skipped entirely when the map is in EnemyHq or ReplayHq mode, so the follow point
            // and cooldown keep their earlier values.
            if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq &&
                GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
            {
                isTroopsFollowToPointRandomLeader = false;
                buildingTroopsFollowToPoint = ControllerHelper.buildingController.
                    GetTroopsFollowToPoint(buildingToFollowId, currentBase.GetUnitSlotIdFromUnitId(unitUnitBase.id), out isTroopsFollowToPointRandomLeader);

                // The float overload of Random.Range includes both ends, so a cooldown of 5 gives
                // a counter between 5 and 10.
                cooldownCounterToChangeTroopsFollowToPoint = UnityEngine.Random.Range(cooldownToChangeTroopsFollowToPoint, cooldownToChangeTroopsFollowToPoint * 2);
            }
        }

        /// <summary>
        /// Inits the parachute.
        /// </summary>
        public void InitParachute()
        {
            // Runs only for paratroopers that belong to the enemy base.
            if (unitUnitBase.unitType == UnitBase.UnitType.Paratrooper &&
                currentBase == GVar.Instance.enemyBase)
            {
                // Records the wrapper's resting position before the drop setup moves it. This
                // assignment does not set isWrapperOriginalLocalPositionSet.
                wrapperOriginalLocalPosition = wrapper.localPosition;

                //The dye of the shadow when parachuting
                if (shadow != null)
                {
                    shadowOriginalLocalScale = shadow.localScale;

                    shadowOriginalColor = shadow.GetComponent<Renderer>().material.color;
                    // Setting alpha to 0 hides the shadow at the start of the fall.
                    // shadowLandingColor then holds this transparent copy, while
                    // shadowOriginalColor keeps the opaque one.
                    shadow.GetComponent<Renderer>().material.color = new Color(shadowOriginalColor.r, shadowOriginalColor.g, shadowOriginalColor.b, 0);

                    shadowLandingColor = shadow.GetComponent<Renderer>().material.color;
                }

                // Draws a fall duration between 1 and 2 from battleRandom, unlike the
                // UnityEngine.Random call used for the follow-point cooldown.
                float fallDuration = battleRandom.Range(1f, 2f);
                // The helper returns the landing wrapper position and the landing shadow scale
                // through out parameters.
                Functions.SetParatrooperBeforeDrop(unitGameObject, fallDuration, out wrapperLandingLocalPosition, out shadowLandingLocalScale);
            }
        }
    }
}
