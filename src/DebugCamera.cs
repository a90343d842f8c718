/*
 * Turns a camera into a debug viewer for the first parentless unit object in the scene, so that
 * unit's sprites, muzzle points and hover trails can be checked by eye. Start finds that unit,
 * picks a muzzle layout and sprite prefixes from substrings of its name, and for some unit kinds
 * rebuilds the animation lists of its three parts. SetDebugMode places marker objects on the
 * chosen muzzle points and starts a coroutine that switches all parts between two animations every
 * two seconds. Each click of the OnGUI button turns the unit one step through 16 directions, then
 * moves the hover trails and restarts that animation cycle.
 */
using UnityEngine;

/// <summary>
/// Debug camera. Place this on the scene camera to be able to see the units in debug mode.
/// </summary>
[AddComponentMenu("GameStudio/Camera/DebugCamera")]
public class DebugCamera : MonoBehaviour
{
    /// <summary>
    /// Root object being inspected; resolved once in Start, and every other method reads it without
    /// looking it up again.
    /// </summary>
    private GameObject debugGameObject;
    /// <summary>
    /// Animation key parts joined by WaitToChangeAnimation: the idle and shoot prefixes set in
    /// Start, and a level prefix that only some name branches set to empty. Where it stays null, C#
    /// string concatenation treats it as empty, so the keys come out the same.
    /// </summary>
    private string spritePrefixLevelPart, animationIdleString, animationShootString;

    /// <summary>
    /// Counts animation switches since the last direction change; even values select the shoot
    /// prefix and odd values the idle prefix.
    /// </summary>
    private int changeAnimationCounter;
    /// <summary>
    /// Up to three sprite parts found by fixed paths under MovingPlane/Wrapper; any of them may be
    /// absent, and every later use checks for null.
    /// </summary>
    private Transform part_01, part_02, part_03;
    /// <summary>
    /// Animated sprite components of the three parts, each null when its part or component is
    /// missing.
    /// </summary>
    private Sprite3dAnimated part_01Sprite3dScript, part_02Sprite3dScript, part_03Sprite3dScript;
    /// <summary>
    /// Marker prefab loaded from Resources and copied onto each muzzle point to show it.
    /// </summary>
    private GameObject muzzleVisualizationPrefab;

    /// <summary>
    /// debugShooting picks the muzzle layout in SetDebugMode (0 to 4, default 0); debugDirection is
    /// the current facing, kept in 0 to 15 by OnGUI and cast to PeopleController.Direction.
    /// </summary>
    private int debugShooting, debugDirection;

    // Hoverships
    private Sprite3dAnimated[] hovercraftHoverTrailsSprite3dAnimated;
    /// <summary>
    /// Sixteen marker transforms per hull corner, indexed by direction value, whose local positions
    /// SetTrailPositions copies onto the four trail sprites.
    /// </summary>
    private Transform[] hovercraftHoverTrailsFrontLeftPositions, hovercraftHoverTrailsFrontRightPositions, hovercraftHoverTrailsBackRightPositions, hovercraftHoverTrailsBackLeftPositions;

    /// <summary>
    ///  Trying to find the debug object. In ghost debug the script is in the same object and it is easiest just to fetch the first object that has no parents.
    /// </summary>
    private void Start()
    {
        // The lookup only runs while no unit is set, so the search over all scene objects happens
        // at most once per Start.
        if (debugGameObject == null)
        {
            // The scene camera itself is skipped, and whichever parentless object appears first in
            // the returned array becomes the unit; with several root objects, the one chosen
            // depends on that order.
            GameObject[] unknownRootLevelGameObjects = FindObjectsOfType<GameObject>();
            for(int i = 0; i < unknownRootLevelGameObjects.Length; i++)
            {
                if (unknownRootLevelGameObjects[i].gameObject != gameObject && unknownRootLevelGameObjects[i].transform.parent == null)
                {
                    debugGameObject = unknownRootLevelGameObjects[i].gameObject;
                    break;
                }
            }
        }

        // Everything below needs a unit; with none found, no parts, prefixes or markers are set
        // up.
        if (debugGameObject != null)
        {

            // Parts are looked up by path relative to the unit root, so the unit prefab must keep
            // this hierarchy for the debug view to find them.
            part_01 = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01");
            part_02 = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_02");
            part_03 = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_03");

            if (part_01 != null)
            {
                part_01Sprite3dScript = part_01.GetComponent<Sprite3dAnimated>();
            }
            if (part_02 != null)
            {
                part_02Sprite3dScript = part_02.GetComponent<Sprite3dAnimated>();
            }
            if (part_03 != null)
            {
                part_03Sprite3dScript = part_03.GetComponent<Sprite3dAnimated>();
            }

            // Loaded before any Visualize method runs, since each of them copies this prefab.
            muzzleVisualizationPrefab = Resources.Load("Prefabs/Debug/MuzzleVisualization_debug") as GameObject;

            // Default prefixes for infantry-style units; the branches below replace the idle
            // prefix with "b_" for vehicles and aircraft.
            animationIdleString = "a_";
            animationShootString = "d_";

            // This check is separate from the else-if chain below, so a name must still pass
            // through that chain; Rifleman and Paratrooper match none of its names and keep the
            // single-barrel layout.
            if (debugGameObject.name.Contains("Rifleman") || debugGameObject.name.Contains("Paratrooper"))
            {
                debugShooting = 0;
            }

            // Name substrings are tested in this order, and the first match wins; a name
            // containing two of them, such as "Turret" and "Mortar", takes the earlier branch.
            // Names matching nothing keep debugShooting at 0.
            if (debugGameObject.name.Contains("MainBattleTank") || debugGameObject.name.Contains("ArmouredFightingVehicle") || debugGameObject.name.Contains("LightArmouredCar"))
            {
                debugShooting = 0;
                animationIdleString = "b_";
            }
            else if (debugGameObject.name.Contains("Turret"))
            {
                // Turrets use the single-barrel layout but also get rebuilt animation lists, with
                // the level prefix cleared to empty.
                debugShooting = 0;
                spritePrefixLevelPart = string.Empty;

                if (part_01Sprite3dScript != null)
                {
                    // Base and middle parts only need two entries, idle and inactive, both built
                    // for the "N_" key; the GVar idle string here is separate from the local
                    // animationIdleString field used when switching.
                    part_01Sprite3dScript.animationList = new string[]{GVar.Instance.animationIdleString + spritePrefixLevelPart + "N_", 
                                                                       GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_"};
                    part_01Sprite3dScript.ResetJson(1);
                }

                if (part_02Sprite3dScript != null)
                {
                    part_02Sprite3dScript.animationList = new string[]{GVar.Instance.animationIdleString + spritePrefixLevelPart + "N_", 
                                                                       GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_"};
                    part_02Sprite3dScript.ResetJson(1);
                }

                if (part_03Sprite3dScript != null)
                {
                    // Layout of the 33-entry list: entries 0 to 15 are idle per direction, 16 to
                    // 31 are shoot per direction, 32 is inactive. For example, entry 17 is the
                    // GVar shoot string, then the level prefix, then the string for direction 1,
                    // then "_".
                    part_03Sprite3dScript.animationList = new string[33];
                    // The loop bound 16 matches the direction range that OnGUI cycles through, so
                    // every facing has both an idle and a shoot entry.
                    for (int i = 0; i < 16; i++)
                    {
                        part_03Sprite3dScript.animationList[i] = GVar.Instance.animationIdleString + spritePrefixLevelPart + PeopleController.DirectionEnumToString((PeopleController.Direction)i) + "_";
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        part_03Sprite3dScript.animationList[i + 16] = GVar.Instance.animationShootString + spritePrefixLevelPart + PeopleController.DirectionEnumToString((PeopleController.Direction)i) + "_";
                    }
                    // The last slot holds the single inactive animation, which has no direction
                    // variants.
                    part_03Sprite3dScript.animationList[32] = GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_";
                    part_03Sprite3dScript.ResetJson(1);
                }
            }
            else if (debugGameObject.name.Contains("ATGun") || debugGameObject.name.Contains("SniperTower"))
            {
                // Double-barrel layout; here the middle part is the one that turns with direction
                // and gets the 33-entry list, while the base keeps only idle and inactive.
                debugShooting = 1;
                spritePrefixLevelPart = string.Empty;

                if (part_01Sprite3dScript != null)
                {
                    part_01Sprite3dScript.animationList = new string[]{GVar.Instance.animationIdleString + spritePrefixLevelPart + "N_", 
                                                                       GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_"};
                    part_01Sprite3dScript.ResetJson(1);
                }

                if (part_02Sprite3dScript != null)
                {
                    // Same 33-entry layout as the turret's top part: 16 idle, then 16 shoot, then
                    // inactive at index 32.
                    part_02Sprite3dScript.animationList = new string[33];
                    for (int i = 0; i < 16; i++)
                    {
                        part_02Sprite3dScript.animationList[i] = GVar.Instance.animationIdleString + spritePrefixLevelPart + PeopleController.DirectionEnumToString((PeopleController.Direction)i) + "_";
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        part_02Sprite3dScript.animationList[i + 16] = GVar.Instance.animationShootString + spritePrefixLevelPart + PeopleController.DirectionEnumToString((PeopleController.Direction)i) + "_";
                    }
                    part_02Sprite3dScript.animationList[32] = GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_";
                    part_02Sprite3dScript.ResetJson(1);
                }
            }
            else if(debugGameObject.name.Contains("AttackHelicopter") || debugGameObject.name.Contains("Drone"))
            {
                // Aircraft keep their existing animation lists; only the layout and the idle
                // prefix change.
                debugShooting = 1;
                animationIdleString = "b_";
            }
            else if (debugGameObject.name.Contains("Bunker"))
            {
                // Randomized layout: every part of a bunker gets only the two-entry idle and
                // inactive list, so none of them has per-direction keys in its list.
                debugShooting = 2;
                spritePrefixLevelPart = string.Empty;

                if (part_01Sprite3dScript != null)
                {
                    part_01Sprite3dScript.animationList = new string[]{GVar.Instance.animationIdleString + spritePrefixLevelPart + "N_", 
                                                                       GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_"};
                    part_01Sprite3dScript.ResetJson(1);
                }

                if (part_02Sprite3dScript != null)
                {
                    part_02Sprite3dScript.animationList = new string[]{GVar.Instance.animationIdleString + spritePrefixLevelPart + "N_", 
                                                                       GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_"};
                    part_02Sprite3dScript.ResetJson(1);
                }

                if (part_03Sprite3dScript != null)
                {
                    part_03Sprite3dScript.animationList = new string[]{GVar.Instance.animationIdleString + spritePrefixLevelPart + "N_", 
                                                                       GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_"};
                    part_03Sprite3dScript.ResetJson(1);
                }
            }
            else if (debugGameObject.name.Contains("Mortar"))
            {
                // Projectile layout, with the middle part holding the directional list as in the
                // double-barrel branch.
                debugShooting = 3;
                spritePrefixLevelPart = string.Empty;

                if (part_01Sprite3dScript != null)
                {
                    part_01Sprite3dScript.animationList = new string[]{GVar.Instance.animationIdleString + spritePrefixLevelPart + "N_", 
                                                                       GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_"};
                    part_01Sprite3dScript.ResetJson(1);
                }

                if (part_02Sprite3dScript != null)
                {
                    part_02Sprite3dScript.animationList = new string[33];
                    for (int i = 0; i < 16; i++)
                    {
                        part_02Sprite3dScript.animationList[i] = GVar.Instance.animationIdleString + spritePrefixLevelPart + PeopleController.DirectionEnumToString((PeopleController.Direction)i) + "_";
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        part_02Sprite3dScript.animationList[i + 16] = GVar.Instance.animationShootString + spritePrefixLevelPart + PeopleController.DirectionEnumToString((PeopleController.Direction)i) + "_";
                    }
                    part_02Sprite3dScript.animationList[32] = GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_";
                    part_02Sprite3dScript.ResetJson(1);
                }
            }
            else if (debugGameObject.name.Contains("MissileTrooper") || debugGameObject.name.Contains("Grenadier"))
            {
                // Infantry projectile users keep the default "a_" idle prefix and their own
                // animation lists.
                debugShooting = 3;                
            }
            else if (debugGameObject.name.Contains("Gunship") || debugGameObject.name.Contains("MissileTank"))
            {
                // Vehicle projectile users switch the idle prefix to "b_", like the tanks in the
                // first branch.
                debugShooting = 3;
                animationIdleString = "b_";
            }
            else if (debugGameObject.name.Contains("AABattery"))
            {
                // Randomized projectile layout, with the same part setup as the mortar.
                debugShooting = 4;
                spritePrefixLevelPart = string.Empty;

                if (part_01Sprite3dScript != null)
                {
                    part_01Sprite3dScript.animationList = new string[]{GVar.Instance.animationIdleString + spritePrefixLevelPart + "N_", 
                                                                       GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_"};
                    part_01Sprite3dScript.ResetJson(1);
                }

                if (part_02Sprite3dScript != null)
                {
                    part_02Sprite3dScript.animationList = new string[33];
                    for (int i = 0; i < 16; i++)
                    {
                        part_02Sprite3dScript.animationList[i] = GVar.Instance.animationIdleString + spritePrefixLevelPart + PeopleController.DirectionEnumToString((PeopleController.Direction)i) + "_";
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        part_02Sprite3dScript.animationList[i + 16] = GVar.Instance.animationShootString + spritePrefixLevelPart + PeopleController.DirectionEnumToString((PeopleController.Direction)i) + "_";
                    }
                    part_02Sprite3dScript.animationList[32] = GVar.Instance.animationInactiveString + spritePrefixLevelPart + "N_";
                    part_02Sprite3dScript.ResetJson(1);
                }
            }

            // Must come after the layout and prefixes are set, because it places markers from
            // debugShooting and starts the animation cycle with these strings.
            SetDebugMode();
        }

        // Hoverships trail positions
        if (debugGameObject.name.Contains("Hovercraft"))
        {
            // Trail slots: 0 front left, 1 front right, 2 back right, 3 back left;
            // SetTrailPositions reads them in this order.
            hovercraftHoverTrailsSprite3dAnimated = new Sprite3dAnimated[4];
            Transform part_01TrailFL = debugGameObject.transform.Find("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeft");
            if (part_01TrailFL != null)
            {
                hovercraftHoverTrailsSprite3dAnimated[0] = part_01TrailFL.GetComponent<Sprite3dAnimated>();
            }
            Transform part_01TrailPositionsFL = debugGameObject.transform.Find("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions");
            // Arrays are always created with 16 slots even when the container is missing, in which
            // case every slot stays null.
            hovercraftHoverTrailsFrontLeftPositions = new Transform[16];
            if (part_01TrailPositionsFL != null)
            {
                // Markers are filled in compass order, N at 0 through NNW at 15, so each index
                // must line up with the PeopleController.Direction value of the same facing.
                hovercraftHoverTrailsFrontLeftPositions[0] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/N");
                hovercraftHoverTrailsFrontLeftPositions[1] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/NNE");
                hovercraftHoverTrailsFrontLeftPositions[2] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/NE");
                hovercraftHoverTrailsFrontLeftPositions[3] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/ENE");
                hovercraftHoverTrailsFrontLeftPositions[4] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/E");
                hovercraftHoverTrailsFrontLeftPositions[5] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/ESE");
                hovercraftHoverTrailsFrontLeftPositions[6] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/SE");
                hovercraftHoverTrailsFrontLeftPositions[7] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/SSE");
                hovercraftHoverTrailsFrontLeftPositions[8] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/S");
                hovercraftHoverTrailsFrontLeftPositions[9] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/SSW");
                hovercraftHoverTrailsFrontLeftPositions[10] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/SW");
                hovercraftHoverTrailsFrontLeftPositions[11] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/WSW");
                hovercraftHoverTrailsFrontLeftPositions[12] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/W");
                hovercraftHoverTrailsFrontLeftPositions[13] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/WNW");
                hovercraftHoverTrailsFrontLeftPositions[14] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/NW");
                hovercraftHoverTrailsFrontLeftPositions[15] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/NNW");
            }

            // Front-right corner, filled the same way as the front-left one.
            Transform part_01TrailFR = debugGameObject.transform.Find("MovingPlane/Wrapper/Part_01/HoverTrailFrontRight");
            if (part_01TrailFR != null)
            {
                hovercraftHoverTrailsSprite3dAnimated[1] = part_01TrailFR.GetComponent<Sprite3dAnimated>();
            }
            Transform part_01TrailPositionsFR = debugGameObject.transform.Find("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions");
            hovercraftHoverTrailsFrontRightPositions = new Transform[16];
            if (part_01TrailPositionsFR != null)
            {
                hovercraftHoverTrailsFrontRightPositions[0] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/N");
                hovercraftHoverTrailsFrontRightPositions[1] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/NNE");
                hovercraftHoverTrailsFrontRightPositions[2] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/NE");
                hovercraftHoverTrailsFrontRightPositions[3] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/ENE");
                hovercraftHoverTrailsFrontRightPositions[4] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/E");
                hovercraftHoverTrailsFrontRightPositions[5] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/ESE");
                hovercraftHoverTrailsFrontRightPositions[6] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/SE");
                hovercraftHoverTrailsFrontRightPositions[7] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/SSE");
                hovercraftHoverTrailsFrontRightPositions[8] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/S");
                hovercraftHoverTrailsFrontRightPositions[9] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/SSW");
                hovercraftHoverTrailsFrontRightPositions[10] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/SW");
                hovercraftHoverTrailsFrontRightPositions[11] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/WSW");
                hovercraftHoverTrailsFrontRightPositions[12] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/W");
                hovercraftHoverTrailsFrontRightPositions[13] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/WNW");
                hovercraftHoverTrailsFrontRightPositions[14] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/NW");
                hovercraftHoverTrailsFrontRightPositions[15] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/NNW");
            }

            // Back-right corner, filled the same way.
            Transform part_01TrailBR = debugGameObject.transform.Find("MovingPlane/Wrapper/Part_01/HoverTrailBackRight");
            if (part_01TrailBR != null)
            {
                hovercraftHoverTrailsSprite3dAnimated[2] = part_01TrailBR.GetComponent<Sprite3dAnimated>();
            }
            Transform part_01TrailPositionsBR = debugGameObject.transform.Find("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions");
            hovercraftHoverTrailsBackRightPositions = new Transform[16];
            if (part_01TrailPositionsBR != null)
            {
                hovercraftHoverTrailsBackRightPositions[0] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/N");
                hovercraftHoverTrailsBackRightPositions[1] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/NNE");
                hovercraftHoverTrailsBackRightPositions[2] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/NE");
                hovercraftHoverTrailsBackRightPositions[3] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/ENE");
                hovercraftHoverTrailsBackRightPositions[4] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/E");
                hovercraftHoverTrailsBackRightPositions[5] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/ESE");
                hovercraftHoverTrailsBackRightPositions[6] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/SE");
                hovercraftHoverTrailsBackRightPositions[7] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/SSE");
                hovercraftHoverTrailsBackRightPositions[8] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/S");
                hovercraftHoverTrailsBackRightPositions[9] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/SSW");
                hovercraftHoverTrailsBackRightPositions[10] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/SW");
                hovercraftHoverTrailsBackRightPositions[11] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/WSW");
                hovercraftHoverTrailsBackRightPositions[12] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/W");
                hovercraftHoverTrailsBackRightPositions[13] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/WNW");
                hovercraftHoverTrailsBackRightPositions[14] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/NW");
                hovercraftHoverTrailsBackRightPositions[15] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/NNW");
            }

            // Back-left corner, filled the same way.
            Transform part_01TrailBL = debugGameObject.transform.Find("MovingPlane/Wrapper/Part_01/HoverTrailBackLeft");
            if (part_01TrailBL != null)
            {
                hovercraftHoverTrailsSprite3dAnimated[3] = part_01TrailBL.GetComponent<Sprite3dAnimated>();
            }
            Transform part_01TrailPositionsBL = debugGameObject.transform.Find("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions");
            hovercraftHoverTrailsBackLeftPositions = new Transform[16];
            if (part_01TrailPositionsBL != null)
            {
                hovercraftHoverTrailsBackLeftPositions[0] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/N");
                hovercraftHoverTrailsBackLeftPositions[1] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/NNE");
                hovercraftHoverTrailsBackLeftPositions[2] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/NE");
                hovercraftHoverTrailsBackLeftPositions[3] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/ENE");
                hovercraftHoverTrailsBackLeftPositions[4] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/E");
                hovercraftHoverTrailsBackLeftPositions[5] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/ESE");
                hovercraftHoverTrailsBackLeftPositions[6] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/SE");
                hovercraftHoverTrailsBackLeftPositions[7] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/SSE");
                hovercraftHoverTrailsBackLeftPositions[8] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/S");
                hovercraftHoverTrailsBackLeftPositions[9] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/SSW");
                hovercraftHoverTrailsBackLeftPositions[10] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/SW");
                hovercraftHoverTrailsBackLeftPositions[11] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/WSW");
                hovercraftHoverTrailsBackLeftPositions[12] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/W");
                hovercraftHoverTrailsBackLeftPositions[13] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/WNW");
                hovercraftHoverTrailsBackLeftPositions[14] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/NW");
                hovercraftHoverTrailsBackLeftPositions[15] = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/NNW");
            }
        }
        // Puts the trails at the starting facing; debugDirection is still 0 here unless it was set
        // before Start.
        SetTrailPositions((PeopleController.Direction)debugDirection);
    }
    
    /// <summary>
    /// OnGUI to rotate the unit in debug mode.
    /// </summary>
    private void OnGUI()
    {
        // Button placed from screen fractions, left 5%, top 1%, 20% wide, 10% tall; on a 1920 by
        // 1080 screen that is a 384 by 108 rectangle at (96, 10.8), labelled with the current
        // direction name.
        if (debugGameObject != null && GUI.Button(new Rect(Screen.width * 0.05f, Screen.height * 0.01f, Screen.width * 0.2f, Screen.height * 0.1f), ((PeopleController.Direction)debugDirection).ToString()))
        {
            // Steps one direction per click and wraps after 15, so the 16th click returns to 0.
            debugDirection++;
            if (debugDirection > 15)
            {
                debugDirection = 0;
            }

            // Trails move first, then the animation cycle restarts so the new facing shows its
            // shoot animation at once.
            SetTrailPositions((PeopleController.Direction)debugDirection);
            SetDebugShootingDirection();
        }
    }

    #region StartDebug
    private void SetDebugMode()
    {
        // Maps the value from Start to one layout; any value outside 0 to 4 places no markers but
        // still starts the animation cycle.
        switch (debugShooting)
        {
            case 0:
                VisualizeDebugShootSingleBarrel();
                break;
            case 1:
                VisualizeDebugShootDoubleBarrel();
                break;
            case 2:
                VisualizeDebugShootRandomize();
                break;
            case 3:
                VisualizeDebugShootProjectile();
                break;
            case 4:
                VisualizeDebugShootProjectileRandomize();
                break;
        }

        // Starts the shoot and idle cycle after the markers are in place.
        SetDebugShootingDirection();
    }

    private void VisualizeDebugShootSingleBarrel()
    {
        // Each layout method clears old markers first, so switching layouts leaves markers only on
        // the current one.
        RemoveMuzzleDebugs();

        // Rifleman / Paratrooper / Tank / Turret
        Transform mainMuzzleTransform = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel");
        DebugVisualize(mainMuzzleTransform);
    }

    private void VisualizeDebugShootDoubleBarrel()
    {
        RemoveMuzzleDebugs();

        // ATGun / SniperTower / Helicopter / Drone
        Transform mainMuzzleTransform = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01");
        DebugVisualize(mainMuzzleTransform);
        Transform mainMuzzleTransform_02 = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02");
        DebugVisualize(mainMuzzleTransform_02);
    }

    private void VisualizeDebugShootRandomize()
    {
        RemoveMuzzleDebugs();

        // This layout checks the prefab itself and places a marker on every child of
        // MuzzleRandomize, without the name and child filters of DebugVisualize.
        if (muzzleVisualizationPrefab != null)
        {
            // Create the number of items as under the transform 
            Transform mainMuzzleTransform = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/MuzzleRandomize");
            if (mainMuzzleTransform != null)
            {
                // One marker per child point; a container with three children gets three markers.
                for (int i = 0; i < mainMuzzleTransform.childCount; i++)
                {
                    GameObject muzzleArtifact = Instantiate(muzzleVisualizationPrefab, mainMuzzleTransform.GetChild(i).position, muzzleVisualizationPrefab.transform.rotation) as GameObject;
                    if (muzzleArtifact != null)
                    {
                        // Parenting the marker makes it follow the muzzle point if that point
                        // moves.
                        muzzleArtifact.transform.parent = mainMuzzleTransform.GetChild(i);
                    }
                }
            }
        }
    }

    private void VisualizeDebugShootProjectile()
    {
        RemoveMuzzleDebugs();

        // Mortar / MissileTrooper / Grenadier / Gunship / MissileTank
        Transform mainMuzzleTransform = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/Projectile");
        DebugVisualize(mainMuzzleTransform);
        Transform mainMuzzleTransform_02 = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02");
        DebugVisualize(mainMuzzleTransform_02);
    }

    private void VisualizeDebugShootProjectileRandomize()
    {
        RemoveMuzzleDebugs();

        // AABattery
        Transform mainMuzzleTransform = debugGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01/ProjectileRandomize");
        DebugVisualize(mainMuzzleTransform);
    }

    private void RemoveMuzzleDebugs()
    {
        // Removes every object in the scene with this tag, not only markers under the current
        // unit, so the prefab must carry the tag for markers to be found.
        GameObject[] muzzleVisualizationDebugs = GameObject.FindGameObjectsWithTag("MuzzleVisualizationDebug");
        for(int i = 0; i < muzzleVisualizationDebugs.Length; i++)
        {
            // Destroy only takes effect at the end of the frame; detaching first makes the muzzle
            // point's childCount drop right away, so a DebugVisualize call in the same frame
            // treats it as empty again.
            muzzleVisualizationDebugs[i].transform.parent = null;
            Destroy(muzzleVisualizationDebugs[i]);
        }
    }

    /// <summary>
    /// Places a marker on each direct child of the given transform; a null transform, as when a
    /// layout's path is missing, places nothing.
    /// </summary>
    private void DebugVisualize(Transform parentTransform)
    {
        if (parentTransform != null)
        {
            for (int i = 0; i < parentTransform.childCount; i++)
            {
                // Children named "Muzzle" are skipped, and so are children that already have
                // children, such as a point still holding a marker, which keeps repeated calls
                // from stacking markers.
                if(parentTransform.GetChild(i).name != "Muzzle" && parentTransform.GetChild(i).childCount == 0)
                {
                    GameObject muzzleVisualization = Instantiate(muzzleVisualizationPrefab, parentTransform.GetChild(i).position, muzzleVisualizationPrefab.transform.rotation) as GameObject;
                    if (muzzleVisualization != null)
                    {
                        // The marker becomes a child of the point, so it is found again by
                        // RemoveMuzzleDebugs through its tag and excluded by the childCount check
                        // above.
                        muzzleVisualization.transform.parent = parentTransform.GetChild(i);
                    }
                }
            }
        }
    }
    #endregion

    #region StartDebugAnimations
    private void SetDebugShootingDirection()
    {
        // Stops the running two-second chain so that only one cycle runs after each direction
        // change.
        StopAllCoroutines();
        changeAnimationCounter = 0;
        // Starts by name with no delay; with the counter just reset to 0, the first switch uses
        // the shoot prefix.
        StartCoroutine("WaitToChangeAnimation", 0);
    }

    /// <summary>
    /// Waits, switches every present part to the key for the current direction, then starts itself
    /// again with a two-second wait, so the cycle keeps running until StopAllCoroutines.
    /// </summary>
    private System.Collections.IEnumerator WaitToChangeAnimation(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        if(part_01Sprite3dScript != null)
        {
            // Builds the key from prefix, level prefix, the direction's enum name and "_". For
            // example, counter 0 gives "d_" plus the name, counter 1 gives the idle prefix plus
            // the name; the same key goes to all three parts.
            part_01Sprite3dScript.ChangeDictionaryIndex(((changeAnimationCounter % 2 == 0) ? animationShootString : animationIdleString) + spritePrefixLevelPart + ((PeopleController.Direction)debugDirection).ToString() + "_", 10, false, debugDirection);
        }
        if (part_02Sprite3dScript != null)
        {
            part_02Sprite3dScript.ChangeDictionaryIndex(((changeAnimationCounter % 2 == 0) ? animationShootString : animationIdleString) + spritePrefixLevelPart + ((PeopleController.Direction)debugDirection).ToString() + "_", 10, false, debugDirection);
        }
        if (part_03Sprite3dScript != null)
        {
            part_03Sprite3dScript.ChangeDictionaryIndex(((changeAnimationCounter % 2 == 0) ? animationShootString : animationIdleString) + spritePrefixLevelPart + ((PeopleController.Direction)debugDirection).ToString() + "_", 10, false, debugDirection);
        }

        // Advancing after the switch alternates the parity, so each two-second step flips between
        // the shoot and idle animations.
        changeAnimationCounter++;
        // Started through the method rather than by name, but StopAllCoroutines still stops it,
        // along with any other coroutine on this component.
        StartCoroutine(WaitToChangeAnimation(2f));
    }

    private void SetTrailPositions(PeopleController.Direction direction)
    {
        // Only hovercraft have the trail arrays filled in Start; for other units this does
        // nothing.
        if (debugGameObject.name.Contains("Hovercraft"))
        {
            // The direction value indexes each corner's 16 markers; a direction of 4 copies the
            // marker at index 4 ("E") to each trail. The trails take the marker's local position,
            // not its world position.
            hovercraftHoverTrailsSprite3dAnimated[0].transform.localPosition = hovercraftHoverTrailsFrontLeftPositions[(int)direction].localPosition;
            hovercraftHoverTrailsSprite3dAnimated[1].transform.localPosition = hovercraftHoverTrailsFrontRightPositions[(int)direction].localPosition;
            hovercraftHoverTrailsSprite3dAnimated[2].transform.localPosition = hovercraftHoverTrailsBackRightPositions[(int)direction].localPosition;
            hovercraftHoverTrailsSprite3dAnimated[3].transform.localPosition = hovercraftHoverTrailsBackLeftPositions[(int)direction].localPosition;
        }
    }
    #endregion
}
