/*
 * Drives a homing missile that first flies to a randomized midpoint ahead of its launch point,
 * then turns toward its target. Once there it explodes, deals area damage and destroys itself.
 * Nothing moves until IgniteMissile has stored the target, building data and seed and set
 * isActive, because FixedUpdate checks that flag before calling Move. The midpoint offset comes
 * from a BattleRandom seeded by the caller, so the same seed gives the same flight path. While
 * homing, the turn rate grows every step so the missile cannot circle the target forever.
 */
using UnityEngine;


[AddComponentMenu("Jalvovik/Projectiles/AAMissile")]
public class AAMissile : MonoBehaviour
{
    private Transform myTransform;

    public BattleRandom battleRandom;

    private Transform target;

    private Vector3 targetPosition;
    private Vector3 midpointPosition;

    private bool isActive;
    /// <summary>
    /// Starts true so the first leg always aims at the midpoint; Move clears it once the missile
    /// comes within 1 unit of that point.
    /// </summary>
    private bool isGoingIntoMidpoint = true;


    /// <summary>
    /// Speed is in world units per second, since Move multiplies it by the fixed time step.
    /// </summary>
    private float speed = 20;
    private float turnSpeed = 6;
    /// <summary>
    /// Grows each step on the homing leg and is added into turnSpeed, so turning gets sharper the
    /// longer the missile flies.
    /// </summary>
    private float addTurnSpeed;
    private float addTurnSpeedFactor = 1;

    private GameObject buildingGameObject;
    private Transform buildingArea;

    private BuildingBase buildingBase;
    private float areaDamageRadius;


    // Use this for initialization
    private void Awake()
    {
        myTransform = transform;
    }


    private void Start()
    {
    }

    private void FixedUpdate()
    {
        if (isActive)
        {
            Move();
        }
    }


    protected void Move ()
    {
        // Set new target position if target has moved
        if (target != null)
        {
            // Tracks a moving target every step; if the target transform is destroyed, the last
            // stored position is kept as the aim point.
            targetPosition = target.position;
        }

        Vector3 movingPosition = targetPosition;
        if (isGoingIntoMidpoint)
        {
            movingPosition = midpointPosition;
        }

        if (!isGoingIntoMidpoint)
        {
            // The turn rate grows by an amount that itself grows each step. With deltaTime 0.02
            // and factor 1, addTurnSpeed is 0.02 then 0.04, so turnSpeed goes 6 → 6.02 → 6.06.
            addTurnSpeed += Time.deltaTime * addTurnSpeedFactor;
            turnSpeed += addTurnSpeed;
        }

        // Calculate new direction
        Quaternion oldRotation = myTransform.rotation;
        // LookAt is used only to compute the desired rotation; the old rotation is restored next
        // so the blend below can ease toward it instead of snapping.
        myTransform.LookAt(movingPosition);
        Quaternion newRotation = myTransform.rotation;
        myTransform.rotation = oldRotation;

        // Set new direction to opject slowly
        myTransform.rotation = Quaternion.Lerp(oldRotation, newRotation, Time.deltaTime * turnSpeed);

        // Go towards through forward direction
        myTransform.Translate(myTransform.forward * speed * Time.fixedDeltaTime, Space.World);

        if (isGoingIntoMidpoint)
        {
            // Squared distance of 1 means within 1 world unit of the midpoint, which switches the
            // missile to homing.
            if ((midpointPosition - myTransform.position).sqrMagnitude <= 1f)
            {
                isGoingIntoMidpoint = false;
            }
        }
        else
        {
            // Cause damage to enemy if on target
            if ((targetPosition - myTransform.position).sqrMagnitude <= 1f)
            {
                // The explosion branch runs only when the missile has a Renderer, which is then
                // hidden so the visual disappears before the object is destroyed.
                if (myTransform.GetComponent<Renderer>() != null)
                {
                    myTransform.GetComponent<Renderer>().enabled = false;
                    // Stops the trail particles on the missile and its children so they stop
                    // emitting.
                    ParticleSystem[] missileParticles = myTransform.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem particle in missileParticles)
                    {
                        particle.Stop();
                    }

                    ParticleSetInactive particleSetInactiveMissileExplosion = ControllerHelper.particleManager.GetMissileExplosionParticle();
                    if (particleSetInactiveMissileExplosion != null)
                    {
                        // The explosion effect comes from the particle manager and may be null, in
                        // which case no effect plays but damage still applies.
                        particleSetInactiveMissileExplosion.PlayAAMissileParticle(myTransform.position, target);
                    }

                    ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType,
                                                             SoundManager.SoundType.ProjectileExplosion);
                    // Damage is centred on the target position, not on the missile's own position,
                    // using the radius passed in at ignition.
                    ControllerHelper.peopleController.TakeAreaHitFromBuilding(buildingGameObject, buildingArea, buildingBase,
                                                                              targetPosition, areaDamageRadius, Base.AreaDamageHitPositionLevel.Part01Level);

                    Destroy(gameObject);
                }
            }
        }
    }


    public void IgniteMissile(Transform target, GameObject buildingGameObject, BuildingBase buildingBase, float areaDamageRadius, int randomSeed)
    {
    	// Gives this missile its own seeded generator so the midpoint roll is reproducible for a
    	// given seed.
    	battleRandom = new BattleRandom(randomSeed);
        this.target = target;

        targetPosition = this.target.position;
        // The midpoint is 8 to 12 units along the launch forward and up to 4 units to either side.
        // For example, rolls of 10 and -2 put it 10 ahead and 2 to the left.
        midpointPosition = myTransform.position + myTransform.forward * battleRandom.Range(8f, 12f) + myTransform.right * battleRandom.Range(-4f, 4f);

        this.buildingGameObject = buildingGameObject;
        // The "Area" child may be missing; the resulting value is passed on to the damage call as
        // is.
        buildingArea = this.buildingGameObject.transform.FindChild("Area");

        this.buildingBase = buildingBase;
        this.areaDamageRadius = areaDamageRadius;

        isActive = true;
    }
}
