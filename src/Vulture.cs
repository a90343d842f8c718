/*
 * Flies an animated sprite in straight lines across the ground plane, starting well outside a
 * 96-unit circle and picking a new random line whenever it comes within 1 unit of its end point.
 * Start collects the child Sprite3dAnimated scripts, picks the first line and waits a random 0 to
 * 60 seconds before Update begins moving it. Reposition does the same for an instance that is
 * being reused. While active, Update switches between a looping move animation and a non-looping
 * fly animation, driven by two random countdowns.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Jalvovik/Civilians/Vulture")]
public class Vulture : MonoBehaviour
{
    private Transform myTransform = null;
    private bool isActive = false;

    private float moveSpeed = 4f;

    private Sprite3dAnimated[] spriteScripts;

    /// <summary>
    /// The start point lies 115.2 to 144 units from the world origin, which is 96 times a factor
    /// from 1.2 to 1.5.
    /// </summary>
    private Vector3 startPoint; // random, around circle 96
    private Vector3 endPoint;
    private PeopleController.Direction direction;
    private Vector3 directionVector3; //random
    private int playbackFPSMove = 10;
    private int playbackFPSFly = 20;

    private float cooldownToChangeFlyAnimation = 3f;
    /// <summary>
    /// This counter holds the seconds of move animation left before the fly animation starts. It is
    /// drawn from 0.6 to 3.9 s, which is 3 times a factor from 0.2 to 1.3.
    /// </summary>
    private float cooldownCounterToChangeFlyAnimation;
    private float cooldownFactorToChangeFlyAnimationMin = 0.2f;
    private float cooldownFactorToChangeFlyAnimationMax = 1.3f;

    private float cooldownToChangeMoveAnimation = 3f;
    /// <summary>
    /// This counter only counts down during the fly phase, so each fly phase lasts 2.7 to 3.3 s
    /// before both counters are drawn again.
    /// </summary>
    private float cooldownCounterToChangeMoveAnimation;
    private float cooldownFactorToChangeMoveAnimationMin = 0.9f;
    private float cooldownFactorToChangeMoveAnimationMax = 1.1f;

    private void Awake()
    {
        //-- Cache the gameobject's transform component
        myTransform = transform;
    }

    // Use this for initialization
    private void Start()
    {
        spriteScripts = myTransform.GetComponentsInChildren<Sprite3dAnimated>();

        //--
        GenerateRandomPoints();

        //--
        cooldownCounterToChangeFlyAnimation = Random.Range(cooldownToChangeFlyAnimation * cooldownFactorToChangeFlyAnimationMin, cooldownToChangeFlyAnimation * cooldownFactorToChangeFlyAnimationMax);
        cooldownCounterToChangeMoveAnimation = Random.Range(cooldownToChangeMoveAnimation * cooldownFactorToChangeMoveAnimationMin, cooldownToChangeMoveAnimation * cooldownFactorToChangeMoveAnimationMax);

        //--
        StartCoroutine(WaitToActivate(Random.Range(0f, 60f)));
    }

    // Update is called once per frame
    private void Update()
    {
        if (isActive)
        {
            // move around
            myTransform.Translate(directionVector3 * (Time.deltaTime * this.moveSpeed));

            if(Vector3.Distance(myTransform.position, this.endPoint) <= 1f)
            {
                GenerateRandomPoints();
            }

            // do it random, or if fly animation ended, resume move animation
            cooldownCounterToChangeFlyAnimation -= Time.deltaTime;

            if (cooldownCounterToChangeFlyAnimation <= 0f)
            {
                // The fly animation is requested on every frame of the fly phase. The move
                // animation comes back through the else branch once both counters have been
                // refilled.
                ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Fly, false, false, playbackFPSFly, direction);

                cooldownCounterToChangeMoveAnimation -= Time.deltaTime;

                if (cooldownCounterToChangeMoveAnimation <= 0f)
                {
                    cooldownCounterToChangeFlyAnimation = Random.Range(cooldownToChangeFlyAnimation * cooldownFactorToChangeFlyAnimationMin, cooldownToChangeFlyAnimation * cooldownFactorToChangeFlyAnimationMax);
                    cooldownCounterToChangeMoveAnimation = Random.Range(cooldownToChangeMoveAnimation * cooldownFactorToChangeMoveAnimationMin, cooldownToChangeMoveAnimation * cooldownFactorToChangeMoveAnimationMax);
                }
            }
            else
            {
                ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Move, true, false, playbackFPSMove, direction);
            }
        }
    }

    //---
    IEnumerator WaitToActivate(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Until this flag is set, Update does nothing, so the vulture waits at its start point.
        isActive = true;
    }


    //---
    // generate random point around map mesh, as start point, end point, directionVector3 and direction
    private void GenerateRandomPoints()
    {
        // startPoint 
        startPoint = Random.insideUnitCircle.normalized * 96f * Random.Range(1.2f, 1.5f);
        // The normalized Vector2 converts to a Vector3 with z equal to 0, so y is moved into z and
        // then cleared to put the point on the ground plane.
        startPoint.z = startPoint.y;
        startPoint.y = 0f;
        // Direction point
        Vector3 directionPoint = Random.insideUnitCircle.normalized * 40f;
        // The heading runs from startPoint toward a point on a 40-unit circle, so the path passes
        // within 40 units of the origin. endPoint is that heading scaled to 105.6 to 134.4 units,
        // measured from the origin rather than from startPoint.
        directionPoint.z = directionPoint.y;
        directionPoint.y = 0f;

        // Change direction
        Vector3 newDirection = (directionPoint - startPoint).normalized;

        // endPoint
        endPoint = newDirection * 96f * Random.Range(1.1f, 1.4f);

        // Direction
        direction = PeopleController.CalculateNewDirectionZ(startPoint, endPoint);

        // directionVector3
        directionVector3 = (endPoint - startPoint).normalized;

        // Start poition
        myTransform.position = startPoint;

        // Change animation
        ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Move, true, true, playbackFPSMove, direction);
    }

    /// <summary>
    /// Applies one animation to every non-null child sprite script, passing the direction both as
    /// the enum and as its int. Only the scripts that accept the change get the loop flag. Returns
    /// true if at least one script accepted it.
    /// </summary>
    private bool ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart animationPrefixPart, bool loop, bool forceUpdate, int animationPlaybackFPS, PeopleController.Direction direction)
    {
        //-- Helper variables
        bool isCorrectlyChangeHappened = false;

        //--
        if (spriteScripts != null)
        {
            for (int i = 0; i < spriteScripts.Length; i++)
            {
                if (spriteScripts[i] != null)
                {
                    if (spriteScripts[i].ChangeDictionaryIndex(animationPrefixPart, Sprite3dAnimated.AnimationLevelPart.NONE, direction, animationPlaybackFPS, forceUpdate, (int)direction))
                    {
                        spriteScripts[i].playbackLoop = loop;
                        isCorrectlyChangeHappened = true;
                    }
                }
            }
        }

        //--
        return isCorrectlyChangeHappened;
    }

    #region _ Generic function _
    //---
    // Help trick for reusing already spawned vulture
    public void Reposition()
    {
        //-- Generate direction and animation
        GenerateRandomPoints();

        //-- Hide and wait for new animation 
        isActive = false;
        // isActive is cleared before this delay starts, so the repositioned vulture stays still
        // until the delay ends.
        StartCoroutine(WaitToActivate(Random.Range(0f, 60f)));
    }
    #endregion
}
