/*
 * Flies a grenade along a spline arc from a start point to a target point, then deactivates its
 * own GameObject so it can be reused. IgniteGrenade places it, builds the path points and starts
 * the flight through InitGrenade, and returns the estimated flight time. Update advances the
 * grenade along the spline with eased motion until progress reaches 1. On low-end devices the
 * trail is disabled and never played or stopped.
 */
using UnityEngine;

[AddComponentMenu("Jalvovik/Projectiles/TroopGrenade")]
public class TroopGrenade : MonoBehaviour {

    private Transform myTransform;
    private Quaternion myRotation;


    private bool isActive;


    private Renderer grenadeRenderer;

    public Transform grenade;
    public ParticleSystem trail;


    private Vector3 startPoint;
    private Vector3[] pathPoints;
    private Vector3 targetPoint;

    private float lerpValue;
    private float flyTime;

    private float speed = 11;
    private float heightFactor = 0.4f;

    private void Awake()
    {
        myTransform = transform;

        // InitGrenade writes only indices 1 to 5 of this array.
        pathPoints = new Vector3[7];

        // The grenade field must be assigned before Awake runs, or this line throws.
        grenadeRenderer = grenade.GetComponent<Renderer>();
        if (Functions.IsLowiPhoneGeneration())
        {
            trail.gameObject.SetActive(false);
        }
    }


    private void Update () 
    {
        if (isActive)
        {
            // MoveOnPath advances lerpValue by reference and returns the heading through
            // myRotation, which is applied next.
            myTransform.position = Spline.MoveOnPath(pathPoints, myTransform.position, ref lerpValue,
                                                     out myRotation, speed, 100, EasingType.QUADEASEINOUT, true);	
            myTransform.rotation = myRotation;	
        
            // When progress reaches 1, the renderer is hidden and the object is deactivated,
            // leaving it ready for another IgniteGrenade.
            if (lerpValue >= 1)
            {
                lerpValue = 0;
                isActive = false;
                grenadeRenderer.enabled = false;
                if (!Functions.IsLowiPhoneGeneration())
                {
                    trail.Stop();
                }
                gameObject.SetActive(false);
            }
        }	
	}


    public float IgniteGrenade(Vector3 startPosition, Vector3 targetPosition)
    {
        startPoint = startPosition;
        targetPoint = targetPosition;
        myTransform.position = startPoint;

        flyTime = InitGrenade();

        return flyTime;
    }


    private float InitGrenade()
    {
        isActive = false;
        lerpValue = 0;

        float dist = Vector3.Distance(myTransform.position, targetPoint);
        // For example, 11 units of distance gives 11 / 11 × 1.3 = 1.3 seconds.
        float time = dist/speed * 1.3f;

        // Points 1 and 5 sit at the start and the target at ground height. Between them the arc
        // peaks at 0.4 × distance at 55 percent of the way, so a 10-unit throw peaks 4 units high.
        pathPoints[1] = myTransform.position + (0f * dist) * (targetPoint - (myTransform.position)).normalized +
                         Vector3.up * (dist * heightFactor * 0f);
        pathPoints[2] = myTransform.position + (0.25f * dist) * (targetPoint - (myTransform.position)).normalized +
                         Vector3.up * (dist * heightFactor * 0.6f);
        pathPoints[3] = myTransform.position + (0.55f * dist) * (targetPoint - (myTransform.position)).normalized +
                         Vector3.up * (dist * heightFactor * 1f);
        pathPoints[4] = myTransform.position + (0.88f * dist) * (targetPoint - (myTransform.position)).normalized +
                         Vector3.up * (dist * heightFactor * 0.65f);
        pathPoints[5] = myTransform.position + (1f * dist) * (targetPoint - (myTransform.position)).normalized +
                         Vector3.up * (dist * heightFactor * 0f);

        gameObject.SetActive(true);

        grenadeRenderer.enabled = true;
        if (!Functions.IsLowiPhoneGeneration())
        {
            // Clearing first removes any leftover particles from the previous flight before the
            // trail restarts.
            trail.Clear();
            trail.Play();
        }

        // Set last, after the path and visuals are ready, so Update never runs on a half-built
        // path.
        isActive = true;

        return time;
    }
}
