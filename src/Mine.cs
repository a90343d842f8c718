/*
 * Runs a mine's countdown and detonation. ActivateMine must come first: it stores the building
 * parts, hides part_01 and the shadow, and prepares the blink colours. IgniteMine then starts
 * blinking, and FixedUpdate pulses part_01's colour faster each cycle until the blink count runs
 * out. On detonation, a ground mine applies area damage or EMP, while an AA mine launches an
 * AAMissile at the shooting target. Afterwards the intact parts are hidden, the ruins are shown,
 * the building is marked for rearming and a networked game is told. The mine then removes this
 * component and leaves its GameObject in place.
 */
using UnityEngine;


public class Mine : MonoBehaviour
{
    public BattleRandom battleRandom;

    private GameObject buildingGameObject;
    private Transform buildingArea;
    private Transform part_01;
    private Transform wrapper;
    private Transform shadow;
    private Transform ruins;

    private BuildingBase buildingBase;
    private float areaDamageRadius;

    private Sprite3dAnimated part_01Sprite3dAnimated;
    private Color fromColor;
    private Color toColor;

    private GameObject shootingTarget;

    private bool isBlinking = false;
    private bool isAAMine = false;

    private bool blinkFlag;
    private float blinkLerpValue;

    /// <summary>
    /// Counts full bright-and-back blink cycles; it is decremented at each brightest point.
    /// </summary>
    private int blinkCounter = 6;
    /// <summary>
    /// Multiplies blinkSpeed after each cycle, clamped to the 4–12 range. Starting at 4 it goes
    /// 5.2, 6.76, 8.79, 11.42, then stays at 12, so later blinks are shorter.
    /// </summary>
    private float changeBlinkFactor = 1.3f;

    private float blinkSpeed = 4;
    private float blinkMinSpeed = 4f;
    private float blinkMaxSpeed = 12;


    private void FixedUpdate()
    {
        if (isBlinking)
        {
            if (blinkFlag)
            {
                // Rising half of a blink: moves from fromColor toward the brighter toColor. At
                // speed 4 this takes about 0.25 seconds.
                blinkLerpValue += Time.deltaTime * blinkSpeed;
                if (part_01Sprite3dAnimated != null)
                {
                    part_01Sprite3dAnimated.SetColor(Color.Lerp(fromColor, toColor, blinkLerpValue));
                }
                if (blinkLerpValue >= 1)
                {
                    blinkFlag = false;
                    // Snaps to exactly 1 so the falling half starts from full brightness.
                    blinkLerpValue = 1;
                    // The counter drops at the top of a blink, but detonation is checked only at
                    // the bottom, so the last fade back always finishes first.
                    blinkCounter--;
                }
            }
            else
            {
                blinkLerpValue -= Time.deltaTime * blinkSpeed;
                if (part_01Sprite3dAnimated != null)
                {
                    part_01Sprite3dAnimated.SetColor(Color.Lerp(fromColor, toColor, blinkLerpValue));
                }
                if (blinkLerpValue <= 0)
                {
                    blinkFlag = true;
                    // Snaps to 0 before speeding up so each new cycle starts from the original
                    // colour.
                    blinkLerpValue = 0;
                    blinkSpeed *= changeBlinkFactor;
                    blinkSpeed = Mathf.Clamp(blinkSpeed, blinkMinSpeed, blinkMaxSpeed);

                    if (blinkCounter <= 0)
                    {
                        isBlinking = false;
                        // AA mines skip direct area damage because their damage arrives later
                        // through the missile's own explosion.
                        if (ControllerHelper.peopleController != null && !isAAMine)
                        {
                            switch (buildingBase.buildingType)
                            {
                                case Base.BuildingType.EMPMine:
                                    // EMP mines call the EMP effect centred on the building
                                    // instead of dealing damage.
                                    ControllerHelper.peopleController.EMPUnitsInArea(buildingGameObject.transform.position, areaDamageRadius, buildingBase);
                                    break;
                                default:
                                    // Other mine types deal area damage centred on the building at
                                    // ground level.
                                    ControllerHelper.peopleController.TakeAreaHitFromBuilding(buildingGameObject, buildingArea,
                                                                                                    buildingBase, buildingGameObject.transform.position,
                                                                                                    areaDamageRadius,
                                                                                                    Base.AreaDamageHitPositionLevel.GroundLevel);
                                    break;
                            }
                        }
                        // Without part_01, no sound, particle or missile is produced, but the
                        // building parts are still swapped to ruins below.
                        if (part_01 != null)
                        {
                            if (isAAMine)
                            {
                                ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType,
                                                                         SoundManager.SoundType.Shoot);
                                GameObject missilePrefab =
                                    Resources.Load("Prefabs/Projectiles/AAMissile") as GameObject;
                                if (shootingTarget != null && missilePrefab != null)
                                {
                                    Transform projectilePosition =
                                        buildingGameObject.transform.FindChild("ProjectilePosition");
                                    if (projectilePosition != null)
                                    {
                                        GameObject missile =
                                            Instantiate(missilePrefab, projectilePosition.position,
                                                           projectilePosition.rotation) as GameObject;
                                        if (missile != null)
                                        {
                                            AAMissile missileScript = missile.GetComponent<AAMissile>();
                                            if (missileScript != null)
                                            {
                                                // The missile aims at a fixed child path inside the
                                                // shooting target. If that path is absent, the
                                                // missile is created but never ignited.
                                                Transform target =
                                                    shootingTarget.transform.FindChild(
                                                        "MovingPlane/Wrapper/Part_01");
                                                if (target != null)
                                                {     
                                                    // The missile's seed is drawn from this mine's own
                                                    // generator, so the whole chain stays reproducible
                                                    // from the mine's seed.
                                                    missileScript.IgniteMissile(target, buildingGameObject,
                                                                                   buildingBase, areaDamageRadius, battleRandom.Range(int.MinValue, int.MaxValue));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType,
                                                                         SoundManager.SoundType.ProjectileExplosion);

                                if (buildingBase.buildingType == Base.BuildingType.EMPMine)
                                {
                                    ParticleSetInactive particle =
                                        ControllerHelper.particleManager.GetEMPMineExplosionParticle();
                                    if (particle != null)
                                    {
                                        particle.PlayMineParticle(part_01.position);
                                    }
                                }
                                else
                                {
                                    ParticleSetInactive particle =
                                        ControllerHelper.particleManager.GetMineExplosionParticle();
                                    if (particle != null)
                                    {
                                        particle.PlayMineParticle(part_01.position);
                                    }
                                }
                            }
                        }
                        if (wrapper != null)
                        {
                            // Hides each child of wrapper rather than wrapper itself, so the
                            // hierarchy stays intact.
                            for (int i = 0; i < wrapper.childCount; i++)
                            {
                                wrapper.GetChild(i).gameObject.SetActive(false);
                            }
                        }
                        if (shadow != null)
                        {
                            shadow.gameObject.SetActive(false);
                        }
                        if (ruins != null)
                        {
                            ruins.gameObject.SetActive(true);
                        }
                        if (buildingArea != null)
                        {
                            buildingArea.gameObject.SetActive(false);
                        }
                        // Flags the building so the mine can be rearmed later.
                        buildingBase.needRearming = true;
                        if (GVar.Instance.loadFromNet)
                        {
                            // In a networked game the server is told which building's mine
                            // exploded, by its id.
                            NetClient.SendCommand("MineExploded", buildingBase.id);
                        }
                        // Removes only this component, which stops FixedUpdate. The GameObject
                        // stays so the ruins remain visible.
                        Destroy(gameObject.GetComponent<Mine>());
                    }
                }
            }
        }
    }


    public void ActivateMine(GameObject buildingGameObject, Transform buildingArea, Transform part_01, Transform wrapper, 
                                Transform shadow, Transform ruins, BuildingBase buildingBase, float areaDamageRadius, int randomSeed)
    {
    	// Seeds this mine's generator, which is used only to seed a launched AA missile.
    	battleRandom = new BattleRandom(randomSeed);
        this.buildingGameObject = buildingGameObject;
        this.buildingArea = buildingArea;

        this.part_01 = part_01;
        this.wrapper = wrapper;
        this.shadow = shadow;
        this.ruins = ruins;

        this.buildingBase = buildingBase;
        this.areaDamageRadius = areaDamageRadius;

        if (this.part_01 != null)
        {
            // Hides part_01 until IgniteMine shows it again.
            this.part_01.gameObject.SetActive(false);

            part_01Sprite3dAnimated = this.part_01.GetComponent<Sprite3dAnimated>();
            if (part_01Sprite3dAnimated != null)
            {
                fromColor = part_01Sprite3dAnimated.GetColor();
                toColor = fromColor;
                // Multiplying a Color scales all four channels, alpha included, so toColor is 3.5
                // times fromColor and the blink brightens toward it.
                toColor *= 3.5f;
            }
        }
        if (this.shadow != null)
        {
            this.shadow.gameObject.SetActive(false);
        }
    }


    public void IgniteMine(bool isAAMine, GameObject shootingTarget)
    {
        // Uses buildingBase and the other references stored by ActivateMine when detonating, so
        // that call must come first.
        isBlinking = true;

        this.isAAMine = isAAMine;
        this.shootingTarget = shootingTarget;

        if (part_01 != null)
        {
            part_01.gameObject.SetActive(true);
        }
    }
}
