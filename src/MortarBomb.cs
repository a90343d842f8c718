/*
 * Flies a mortar bomb along an arc to the position its target had at launch, then explodes there.
 * IgniteMortarBomb builds a five-point path and hands it to iTween with linear easing. The flight
 * time is distance divided by speed, and a coroutine waits that long in fixed steps before
 * exploding. The explosion hides the bomb, stops its trail, spawns the explosion prefab and, on
 * capable devices, leaves a ground decal. It then plays a sound, deals area damage and destroys
 * the bomb.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Jalvovik/Projectiles/MortarBomb")]
public class MortarBomb : MonoBehaviour
{
    private Transform myTransform;
    public GameObject explosionPrefab;

    private Transform target;
    private Vector3 toPosition;

    private GameObject buildingGameObject;
    private Transform buildingArea;

    private BuildingBase buildingBase;
    private float areaDamageRadius;

    private Transform bomb;
    private Transform particle;

    /// <summary>
    /// Speed in world units per second, used only to derive the flight time; iTween does the actual
    /// movement.
    /// </summary>
    private float speed = 10;
    /// <summary>
    /// Apex height as a fraction of the launch distance.
    /// </summary>
    private float heightFactor = 0.5f;


    // Use this for initialization
    private void Awake()
    {
        myTransform = transform;
    }


    public void IgniteMortarBomb(Transform target, GameObject buildingGameObject, BuildingBase buildingBase, float areaDamageRadius)
    {
        this.target = target;
        // Captured once, so the bomb lands where the target was at launch, even if the target
        // moves.
        toPosition = this.target.position;

        this.buildingGameObject = buildingGameObject;
        buildingArea = this.buildingGameObject.transform.FindChild("Area");

        this.buildingBase = buildingBase;
        this.areaDamageRadius = areaDamageRadius;

        bomb = myTransform.FindChild("Wrapper/Bomb");
        particle = myTransform.FindChild("Wrapper/Bomb_trail");

        float dist = Vector3.Distance(myTransform.position, target.position);
        // For example, a target 20 units away gives a flight time of 2 seconds at speed 10.
        float time = dist/speed;

        Vector3 pathStart = myTransform.position;
        // Control points sit at 25, 55 and 80 percent of the way, at 0.7, 1 and 0.7 of the apex
        // height. For 20 units the apex is 10 high, 11 units out.
        Vector3 path1 = myTransform.position + (0.25f * dist) * (this.target.position - (myTransform.position)).normalized +
                        Vector3.up * (dist * heightFactor * 0.7f);
        Vector3 path2 = myTransform.position + (0.55f * dist) * (this.target.position - (myTransform.position)).normalized +
                        Vector3.up * (dist * heightFactor);
        Vector3 path3 = myTransform.position + (0.8f * dist) * (this.target.position - (myTransform.position)).normalized +
                        Vector3.up * (dist * heightFactor * 0.7f);

        Vector3[] path = new[] {pathStart, path1, path2, path3, target.position};

        // Linear easing keeps progress proportional to time, so the bomb reaches the target just
        // as the coroutine's timer runs out; orienttopath points the bomb along the arc.
        iTween.MoveTo(gameObject,
                      iTween.Hash("path", path, "orienttopath", true, "time", time, "easetype", iTween.EaseType.linear));

        StartCoroutine(WaitToCauseDamage(time));
    }

    // Waits for the flight time before exploding
    private IEnumerator WaitToCauseDamage(float seconds)
    {
        // Counts down one fixed step per WaitForFixedUpdate, so the wait follows physics time.
        while (seconds > 0)
        {
            seconds -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        // The explosion, damage and self-destroy all depend on the bomb child having a Renderer.
        if (bomb != null && bomb.GetComponent<Renderer>() != null)
        {
            bomb.GetComponent<Renderer>().enabled = false;
            if (particle != null)
            {
                particle.GetComponent<ParticleSystem>().Stop();
            }
            if (explosionPrefab != null)
            {
                var explosion = Instantiate(explosionPrefab, myTransform.position, explosionPrefab.transform.rotation) as GameObject;
                if (explosion != null)
                {
                    // Shifts the explosion 4 units toward the camera (against its forward) so it
                    // draws in front of the ground.
                    explosion.transform.Translate(-ControllerHelper.mainCamera.transform.forward*4, Space.World);
                    if (!Functions.IsLowiPhoneGeneration())
                    {
                        Transform ruins = myTransform.FindChild("Decal");
                        if (ruins != null)
                        {
                            // Detaching the decal keeps it alive after Destroy removes the bomb
                            // and its children.
                            ruins.parent = null;
                            ruins.rotation = Quaternion.identity;
                            // Lays the decal flat with a random spin using Unity's Random, not the
                            // seeded BattleRandom.
                            ruins.Rotate(new Vector3(90, Random.Range(0f, 360f), 0));
                            ruins.position = explosion.transform.position;
                            ruins.gameObject.SetActive(true);
                        }
                    }
                }
            }
            ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType, SoundManager.SoundType.ProjectileExplosion);
            // Damage is centred on the launch-time target position, not on where the bomb ended
            // up.
            ControllerHelper.peopleController.TakeAreaHitFromBuilding(buildingGameObject, buildingArea, buildingBase, toPosition, areaDamageRadius,
                                                                      Base.AreaDamageHitPositionLevel.Part01Level);
            Destroy(gameObject);
        }
    }
}
