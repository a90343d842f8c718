/*
 * Draws a jagged bolt between startPoint and endPoint by repeatedly splitting segments at randomly
 * displaced midpoints, then shows each segment with a pooled prefab instance. Start sizes two
 * pools, one for the main bolt and one for branches, and instantiates every part up front, parked
 * far away under two wrapper objects. While isActive, Update waits a random delay, parks the
 * previous parts, rebuilds segmentList through DoLightning and SplitSegment, and optionally passes
 * the list to PolygonTester.DoMesh. One frame later RenderLightningBolt hands out pooled
 * transforms round-robin and stretches each one along its segment. The segment list and the two
 * pool counters are shared by all these steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightningBolt : MonoBehaviour
{
	public GameObject lightningBoltPrefab;
	public GameObject lightningBoltBranchPrefab;

	private Transform lightningBoltPartsParent;
	private Transform lightningBoltBranchPartsParent;
	private Transform[] lightningBoltParts;
	private Transform[] lightningBoltBranchParts;

	public bool useBranch;
	public bool generateMesh;

	private List<Segment> segmentList;

	/// <summary>
	/// One straight piece of the bolt; transform stays unset until RenderLightningBolt assigns a
	/// pooled part to it, and isBranch picks which pool that part comes from.
	/// </summary>
	public class Segment
	{
		public Vector3 startPoint;
		public Vector3 endPoint;
		public Transform transform;
		public bool isBranch;

		public Segment()
		{
		}

		public Segment(Vector3 startPoint, Vector3 endPoint, bool isBranch)
		{
			this.startPoint = startPoint;
			this.endPoint = endPoint;
			this.isBranch = isBranch;
		}
	}

	/// <summary>
	/// Pool sizes are filled in Start; the two counters below are round-robin indexes into the
	/// matching arrays and wrap to zero at the end, carrying over from one bolt to the next.
	/// </summary>
	private int boltPartAmount = -1;
	private int boltBranchPartAmount = -1;
	private int boltPartCounter;
	private int boltBranchCounter;

	/// <summary>
	/// Largest sideways push of a midpoint in the first generation; DoLightning halves it every
	/// generation, e.g. 1, 0.5, 0.25, 0.125, 0.0625.
	/// </summary>
	public float maximumOffset = 1.0f;
	public bool isSingleTarget = true;
	public Vector3 startPoint = new Vector3(-8.0f, 0, 0);
	public Vector3 endPoint = new Vector3(8.0f, 0, 0);
	/// <summary>
	/// Each generation splits every segment in two, so the main bolt ends with 2^generationsAmount
	/// segments (32 for 5); branches start only at generation makBranchFromGeneration or later.
	/// </summary>
	public int generationsAmount = 5;
	public int makBranchFromGeneration = 3;
	private float branchLengthScale = 0.7f;
	private float branchPossibility = 0.5f;
	private float branchAngleMin = -60.0f;
	private float branchAngleMax = 60.0f;
	/// <summary>
	/// Seconds until the next reshape, redrawn between 0.1 and 0.15 after each one; the first wait,
	/// set in Start, can be anywhere from zero up.
	/// </summary>
	private float doNewDelay;
	private float doNewDelayCounter;
	private float doNewDelayMin = 0.1f;
	private float doNewDelayMax = 0.15f;
	private float multipleTargetScaleFactor = 0.33f;
	private Vector3 newLocalScale;
	private Vector3 tempStartPoint;
	private Vector3 tempEndPoint;
	private Vector3 normalizedDirection;
	private Vector3 midPoint;
	private Vector3 branchEnd;
	private Vector3 branchDirection;
	private Vector3 storagePosition = new Vector3(666666f, 666666f, 666666f); // Position used to store not used particles
	/// <summary>
	/// For a bolt along the x axis, as with the default points, these rotations turn the direction
	/// into the y and z axes, so a midpoint is pushed off the line in two directions.
	/// </summary>
	private Quaternion midPointCalculationQuaternion1 = Quaternion.Euler(0f, 0f, 90f);
	private Quaternion midPointCalculationQuaternion2 = Quaternion.Euler(0f, -90f, 0f);
	private Quaternion branchCalculationQuaternion = new Quaternion();
	private Vector3 branchCalculationEulerAngles;

	void Start()
	{
		// Pool sizes depend on generationsAmount and useBranch as they are at this moment;
		// changing either after Start leaves the pools sized for the old values.
		boltPartAmount = GetPartAmount();
		boltBranchPartAmount = GetBranchPartAmount();
		doNewDelay = Random.Range(0.0f, doNewDelayMax);
		segmentList = new List<Segment>();

		Debug.Log("PartAmount: " + boltPartAmount);
		Debug.Log("BranchPartAmount: " + boltBranchPartAmount);

		// Create a wrapper object for parts of lightning
		lightningBoltPartsParent = new GameObject("LightningBoltPartsWrapper").transform;
		lightningBoltPartsParent.position = Vector3.zero;

		// Create a wrapper object for branch parts of lightning
		lightningBoltBranchPartsParent = new GameObject("LightningBoltBranchPartsWrapper").transform;
		lightningBoltBranchPartsParent.position = Vector3.zero;

		// Instantiate the lightning parts in prefab to move around in Update();
		lightningBoltParts = new Transform[boltPartAmount];
		for (int i=0; i<lightningBoltParts.Length; i++)
		{
			// Parts are instantiated only here and parked at storagePosition; reshaping only moves
			// existing parts.
			lightningBoltParts[i] = (Instantiate(lightningBoltPrefab, storagePosition, lightningBoltPrefab.transform.rotation) as GameObject).transform;
			lightningBoltParts[i].parent = lightningBoltPartsParent;

			// If lightning is for multiple targets, scale it to small size
			if (!isSingleTarget)
			{
				// Pooled parts are shrunk once, so the shrink stays in effect for every later
				// bolt.
				lightningBoltParts[i].transform.localScale = lightningBoltParts[i].transform.localScale * multipleTargetScaleFactor;
			}
		}

		// Instantiate the lightning branch parts in prefab to move around in Update();
		lightningBoltBranchParts = new Transform[boltBranchPartAmount];
		for (int i=0; i<lightningBoltBranchParts.Length; i++)
		{
			lightningBoltBranchParts[i] = (Instantiate(lightningBoltBranchPrefab, storagePosition, lightningBoltBranchPrefab.transform.rotation) as GameObject).transform;
			lightningBoltBranchParts[i].parent = lightningBoltBranchPartsParent;
			
			// If lightning is for multiple targets, scale it to small size
			if (!isSingleTarget)
			{
				lightningBoltBranchParts[i].transform.localScale = lightningBoltBranchParts[i].transform.localScale * multipleTargetScaleFactor;
			}
		}
	}

	public bool isActive;
	private bool isLightningDone;
	private int isLightningDoneCounter;

	void Update()
	{
		// While active, Update alternates between building a shape (isLightningDone false) and
		// rendering it a frame later (true); the delay timer does not run while a built shape is
		// waiting to render.
		if (isActive)
		{
			bool needsNew = false;

			// See if we need to do new lightning shape
			if (!isLightningDone)
			{
				doNewDelayCounter += Time.deltaTime;
				if (doNewDelayCounter >= doNewDelay)
				{
					doNewDelay = Random.Range(doNewDelayMin, doNewDelayMax);
					doNewDelayCounter = 0.0f;
					needsNew = true;
				}

				if (needsNew)
				{
					// Move the last parts to storage position
					for (int i=0; i<segmentList.Count; i++)
					{
						// Parts are parked before the rebuild; every segment here already has a
						// transform, because rendering always happens between two rebuilds.
						segmentList[i].transform.position = storagePosition;
					}
					
					// Clear the last list
					for (int i=0; i<segmentList.Count; i++)
					{
						segmentList.RemoveAt(0);
					}
					// A fresh list replaces the old one, with capacity for the full main and
					// branch part counts.
					segmentList = new List<Segment>(boltPartAmount + boltBranchPartAmount);
					
					// Start doing new lightning here
					DoLightning();

					if (generateMesh)
					{
						// Needs a scene object named PolygonTester that has that component; it
						// receives the new segments before they are rendered.
						GameObject.Find("PolygonTester").GetComponent<PolygonTester>().DoMesh(segmentList);
					}

					isLightningDone = true;
					isLightningDoneCounter = 0;
				}
			}

			// Render lightning in next frame to make the effect smoother
			if (isLightningDone)
			{
				// The counter is 0 on the frame the shape is built, so rendering happens on the
				// next Update.
				if (isLightningDoneCounter >= 1)
				{
					RenderLightningBolt();
					isLightningDone = false;
				}
				isLightningDoneCounter++;
			}
		}
	}

	/// <summary>
	/// Places each segment's borrowed part at its start point, stores the segment length in local z
	/// scale, and turns it with LookAt so local z points at the end point; child 0 is then turned
	/// to face the main camera.
	/// </summary>
	private void RenderLightningBolt()
	{
		// Get objects and move them to right places
		for (int i=0; i<segmentList.Count; i++)
		{
			if (segmentList[i].isBranch)
			{
				segmentList[i].transform = lightningBoltBranchParts[boltBranchCounter];
				segmentList[i].transform.position = segmentList[i].startPoint;
				boltBranchCounter++;
				if (boltBranchCounter >= lightningBoltBranchParts.Length)
				{
					boltBranchCounter = 0;
				}
			}
			else
			{
				segmentList[i].transform = lightningBoltParts[boltPartCounter];
				segmentList[i].transform.position = segmentList[i].startPoint;
				boltPartCounter++;
				if (boltPartCounter >= lightningBoltParts.Length)
				{
					boltPartCounter = 0;
				}
			}
			
			newLocalScale = segmentList[i].transform.transform.localScale;
			// Length example: a segment from (0,0,0) to (0,3,4) gets a z scale of 5.
			newLocalScale.z = Vector3.Distance(segmentList[i].startPoint, segmentList[i].endPoint);
			segmentList[i].transform.localScale = newLocalScale;
			segmentList[i].transform.LookAt(segmentList[i].endPoint);
			segmentList[i].transform.GetChild(0).LookAt(ControllerHelper.mainCamera.transform);
		}
	}

	/// <summary>
	/// Starts from a single straight segment and runs generationsAmount passes; each pass splits
	/// exactly the segments that existed when the pass began.
	/// </summary>
	private void DoLightning()
	{
		// Add starting segment into the list
		segmentList.Add(new Segment(startPoint, endPoint, false));
		
		float offsetAmount = maximumOffset;
		int generationCounter = 1;
		
		// Loop thru generations
		for (int i=0; i<generationsAmount; i++)
		{
			// Loop thru all segments
			for (int j=segmentList.Count, k=0; k<j; k++)
			{
				// Index 0 is always the right one to split: SplitSegment removes the head and
				// appends the halves (and any branch) at the tail, so after j calls every old
				// segment has been split once and the new ones wait for the next pass.
				SplitSegment(0, offsetAmount, generationCounter);
			}
			
			// Halving the offset keeps the finer splits from being as jagged as the first ones.
			offsetAmount = offsetAmount / 2.0f;
			generationCounter++;
		}
	}

	/// <summary>
	/// Replaces one segment with two halves that meet at a displaced midpoint; the halves inherit
	/// the segment's branch flag.
	/// </summary>
	private void SplitSegment(int index, float offsetAmount, int generationCounter)
	{
		tempStartPoint = segmentList[index].startPoint;
		tempEndPoint = segmentList[index].endPoint;
		normalizedDirection = (tempEndPoint - tempStartPoint).normalized;
		bool branch = segmentList[index].isBranch;
		
		// Remove old segment
		segmentList.RemoveAt(index);
		
		// Calculate a random midpoint
		midPoint = tempStartPoint + ((tempEndPoint - tempStartPoint) * 0.5f);
		// Both offsets are drawn independently from -offsetAmount to offsetAmount along the two
		// rotated directions.
		midPoint += midPointCalculationQuaternion1 * normalizedDirection * (Random.Range(-offsetAmount, offsetAmount));
		midPoint += midPointCalculationQuaternion2 * normalizedDirection * (Random.Range(-offsetAmount, offsetAmount));
		
		// Make new segments for this split
		segmentList.Add(new Segment(tempStartPoint, midPoint, branch));
		segmentList.Add(new Segment(midPoint, tempEndPoint, branch));
		
		// Create new branch if possible
		if (useBranch && (!branch) && generationCounter >= makBranchFromGeneration && Random.value <= branchPossibility)
		{
			// Calculate a random direction for the rotation
			branchDirection = midPoint - tempStartPoint;
			// Only main-bolt segments can branch, only from generation makBranchFromGeneration on,
			// and with chance branchPossibility. The branch takes the first half's vector, tilts
			// it about z by -60 to 60 degrees, and runs 0.7 times that length from the midpoint,
			// e.g. a first half of length 2 gives a branch of 1.4. Branch segments keep splitting
			// but never branch again.
			branchCalculationEulerAngles.z = Random.Range(branchAngleMin, branchAngleMax);
			branchCalculationQuaternion.eulerAngles = branchCalculationEulerAngles;
			branchDirection = branchCalculationQuaternion * branchDirection;
			branchEnd = midPoint + (branchDirection * branchLengthScale);
			
			// Add the new branch to the list
			segmentList.Add(new Segment(midPoint, branchEnd, true));
		}
	}

	/// <summary>
	/// Doubles from 2 to get 2^generationsAmount, e.g. 5 gives 2, 4, 8, 16, 32; a value of 1 or
	/// less returns 2.
	/// </summary>
	private int GetPartAmount()
	{
		int amount = 2;
		for (int i=1; i<generationsAmount; i++)
		{
			amount = amount * 2;
		}
		
		return amount;
	}

	/// <summary>
	/// Sizes the branch pool by replaying the splits on a list of flags, where true marks a branch,
	/// and counting the true flags at the end; no random chance is involved.
	/// </summary>
	private int GetBranchPartAmount()
	{
		List<bool> tempBoolList = new List<bool>();
		tempBoolList.Add(false);
		
		// Loop thru generations
		for (int i=0; i<generationsAmount; i++)
		{
			// Loop thru all segments
			for (int j=tempBoolList.Count, k=0; k<j; k++)
			{
				// Each flag is taken from the front and re-added twice at the back, like
				// SplitSegment appending two halves.
				bool tempBool = tempBoolList[0];
				tempBoolList.RemoveAt(0);
				tempBoolList.Add(tempBool);
				tempBoolList.Add(tempBool);
				
				// Add branch if needed
				if (useBranch && (!tempBoolList[i]))
				{
					// The extra true flag is added when useBranch is set and the flag at position
					// i of the list is false.
					tempBoolList.Add(true);
				}
			}
		}
		
		int amount = 0;
		
		for (int i=0; i<tempBoolList.Count; i++)
		{
			if (tempBoolList[i])
			{
				amount++;
			}
		}
		
		return amount;
	}
}
