/*
 * Sways a tree by shifting the x of its mesh's first two vertices and the matching shadow mesh
 * vertices along one sine period per cycle. Each run plays 1 or 2 cycles, speeding up during the
 * first and slowing during the last, then waits a random pause. Speed, force, cycle count and
 * pause are re-rolled for each run. Mesh updates are skipped on snow terrain and batched to every
 * few frames, and on low-end devices the component removes itself at Start.
 */
#region

using UnityEngine;

#endregion

/// <summary>
/// Script to animate some sort of tree
/// </summary>
[AddComponentMenu("Jalvovik/Misc/TreeAnimation")]
public class TreeAnimation : MonoBehaviour
{
    private Mesh mesh;
    private Vector3[] vertices;
    private Vector3[] originalVertices;

    private Mesh shadowMesh;
    private Vector3[] shadowVertices;
    private Vector3[] originalShadowVertices;

    private float lerpValue;
    private int count;
    private int originalCount;
    private float speed;
    private float originalSpeed;
    private float force;
    private float pauseTime;
    private int updateCounter;

    /// <summary>
    /// Used with the integer Random.Range, whose upper bound is exclusive, so a run has 1 or 2
    /// cycles.
    /// </summary>
    private int minCount = 1;
    private int maxCount = 3;
    private float minSpeed = 0.3f;
    private float maxSpeed = 0.6f;
    private float minForce = 0.04f;
    private float maxForce = 0.08f;
    private float minPauseTime = 0.5f;
    private float maxPauseTime = 1.5f;

    /// <summary>
    /// While the first cycle's progress is below 0.2, speed ramps up from 20 percent to full.
    /// </summary>
    private float accelerationStopRange = 0.2f;
    private float accelerationMinValue = 0.2f;
    /// <summary>
    /// Once the last cycle's progress passes 0.8, speed falls back toward 20 percent.
    /// </summary>
    private float brakeStartRange = 0.8f;
    private float brakeMinValue = 0.2f;


    private void Start()
    {
        if (Functions.IsLowiPhoneGeneration())
        {
            // Removing the component before any mesh is touched leaves the tree static.
            Destroy(gameObject.GetComponent<TreeAnimation>());
            return;
        }

        // MeshFilter.mesh yields a per-object mesh instance, so editing vertices does not change
        // other trees sharing the asset.
        mesh = gameObject.GetComponent<MeshFilter>().mesh;
        originalVertices = mesh.vertices;
        vertices = mesh.vertices;

        // Requires a "Shadow/SpriteChild" with a MeshFilter four parents up; if that hierarchy
        // differs, Start throws here.
        shadowMesh = transform.parent.parent.parent.parent.Find("Shadow/SpriteChild").GetComponent<MeshFilter>().mesh;
        originalShadowVertices = shadowMesh.vertices;
        shadowVertices = shadowMesh.vertices;


        speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
        originalSpeed = speed;
        force = UnityEngine.Random.Range(minForce, maxForce);
        // In about half of the trees count stays 0, so they begin in the pause state; this spreads
        // out when trees start swaying.
        if (UnityEngine.Random.value > 0.5f)
        {
            count = UnityEngine.Random.Range(minCount, maxCount);
            originalCount = count;
        }
        pauseTime = UnityEngine.Random.Range(minPauseTime, maxPauseTime);

        // A start of -1, 0 or 1 staggers when each tree's first mesh update happens.
        updateCounter = UnityEngine.Random.Range(-1, 2);
    }


    private void Update()
    {
        // On snow terrain all sway state is frozen and the mesh keeps its last offset.
        if (GVar.Instance.GetCurrentBase().terrainType != Base.TerrainType.Snow)
        {
            if (count > 0)
            {
                lerpValue += Time.deltaTime * speed;

                // Progress advances every frame, but the mesh is written only when the counter
                // hits a multiple of 4. Resetting it to 1 makes that every third frame after the
                // first update.
                updateCounter += 1;

                if (updateCounter % 4 == 0)
                {
                    updateCounter = 1;

                    for (int i = 0; i < 2; i++)
                    {
                        // One full sine period per cycle. At progress 0.25 the vertices sit the
                        // full force to one side, and at 0.75 the full force to the other.
                        vertices[i].x = originalVertices[i].x + Mathf.Sin(Mathf.Lerp(0, Mathf.PI * 2f, lerpValue)) * force;
                        shadowVertices[i].x =
                            originalShadowVertices[i].x + Mathf.Sin(Mathf.Lerp(0, Mathf.PI * 2f, lerpValue)) * force;
                    }

                    mesh.vertices = vertices;
                    shadowMesh.vertices = shadowVertices;

                    if (lerpValue < accelerationStopRange && count == originalCount)
                    {
                        // For example, progress 0.1 gives Lerp(0.2, 1, 0.5) = 0.6 times
                        // originalSpeed.
                        speed = originalSpeed * Mathf.Lerp(accelerationMinValue, 1, lerpValue/accelerationStopRange);
                    }
                    else if (lerpValue > brakeStartRange && count == 1)
                    {
                        // For example, progress 0.9 gives (1 − 0.9) / 0.2 = 0.5, so speed is 0.6
                        // times originalSpeed. A single-cycle run uses both ramps.
                        speed = originalSpeed * Mathf.Lerp(brakeMinValue, 1, (1-lerpValue)/(1-brakeStartRange));
                    }
                    else
                    {
                        speed = originalSpeed;
                    }

                    if (lerpValue >= 1)
                    {
                        lerpValue = 0;
                        count--;

                        for (int i = 0; i < 2; i++)
                        {
                            // Sine of 2π is about 0, so this puts the vertices back at their
                            // original x at the end of each cycle.
                            vertices[i].x = originalVertices[i].x + Mathf.Sin(Mathf.PI * 2f)*force;
                            shadowVertices[i].x = originalShadowVertices[i].x + Mathf.Sin(Mathf.PI * 2f)*force;
                        }

                        mesh.vertices = vertices;
                        shadowMesh.vertices = shadowVertices;
                    }

                    if (count <= 0)
                    {
                        // Only the pause is rolled here; the else branch counts it down on later
                        // frames and then starts a new run.
                        pauseTime = UnityEngine.Random.Range(minPauseTime, maxPauseTime);

                    }
                }
            }
            else
            {
                pauseTime -= Time.deltaTime;
                if (pauseTime <= 0)
                {
                    // A new run re-rolls count, speed and force, and resets the counters so the
                    // ramps apply again.
                    count = UnityEngine.Random.Range(minCount, maxCount);
                    originalCount = count;
                    speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
                    originalSpeed = speed;
                    force = UnityEngine.Random.Range(minForce, maxForce);
                    lerpValue = 0;
                    updateCounter = 1;
                }
            }
        }
    }
}
