/*
 * Spawns and animates ambient civilians on the current base: officers, ground birds, fliers,
 * butterflies and fish, with the kinds chosen by terrain type and the counts by HQ level.
 * InstantiateCivilians fills civilianList with CivilianObject wrappers, and this component's
 * Update forwards each frame to every wrapper's own Update, which runs a state machine for that
 * civilian type. Walkers get grid paths from AStar.PathFinder over HqMap.world and interpolate
 * between path nodes in world XZ. GetRandomFreePosition and GetRandomPosition supply spawn points
 * and roaming targets from the map's pathfind table. Public methods let other components hide,
 * show, reposition, rebuild or touch-scare the civilians.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Jalvovik/CivilianController/CivilianController")]
public class CivilianController : MonoBehaviour {
	
	/// <summary>
	/// Gates Update so wrappers are ticked only after civilianList has been built;
	/// ChangeStuffWhenTerrainChange clears it while the list is rebuilt.
	/// </summary>
	private bool isStarted = false;
	/// <summary>
	/// Static, so it is shared by every controller: the first call to either random-position helper
	/// runs one throwaway FindPath from zero to zero, and this flag stops that call from repeating.
	/// </summary>
	private static bool isPathfindInit = false;
	
	/// <summary>
	/// A null prefab skips that kind of civilian entirely; which of the bird prefabs is used
	/// depends on the base terrain.
	/// </summary>
	public GameObject officerPrefab;
	public GameObject chickenPrefab;
	public GameObject penguinPrefab;
	public GameObject vulturePrefab;
	public GameObject cranePrefab;
	public GameObject albatrossPrefab;
	public GameObject butterflyPrefab;
	public GameObject fishPrefab;
	
	/// <summary>
	/// Replaced with a new list on each InstantiateCivilians call; the null checks in the public
	/// methods cover calls made before that has happened.
	/// </summary>
	public List<CivilianObject> civilianList;
	
	/// <summary>
	/// Describes behaviour rather than species: penguins are created as Chicken, and cranes and
	/// albatrosses as Vulture, so they share that type's spawn count and state machine.
	/// </summary>
	public enum CivilianType
	{
		Officer = 0,
		Chicken = 1,
		Vulture = 2,
		Butterfly = 3,
		Fish = 4
	}
	
	/// <summary>
	/// In EnemyHq map mode the controller destroys its own GameObject and spawns nothing, leaving
	/// isStarted false.
	/// </summary>
	void Start ()
	{
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq){
			Destroy(gameObject);
			return;
		}else{
			InstantiateCivilians();
		}
		isStarted = true;
	}
	
	void Update ()
	{
		if(isStarted){
			for(int i = 0; i < civilianList.Count; i++){
				civilianList[i].Update();
			}
		}
	}
	
	/// <summary>
	/// Does not remove existing civilians; callers must run DestroyCivilians first, as
	/// ChangeStuffWhenTerrainChange does, or the old GameObjects stay in the scene untracked.
	/// </summary>
	private void InstantiateCivilians()
	{
		civilianList = new List<CivilianObject>();
		// Each kind needs both a prefab and an HQ; the count comes from GVar.GetCivilianMaxCount
		// for that type and HQ level. Each officer is placed on a random free tile, and
		// InitAnimationDirection then starts it either idling or walking.
		if(officerPrefab != null && GVar.Instance.GetCurrentBase().GetHQ() != null){
			int civilianCount = GVar.Instance.GetCivilianMaxCount(CivilianType.Officer, GVar.Instance.GetCurrentBase().GetHQ().level);
			for(int i = 0; i < civilianCount; i++){
				GameObject go = Instantiate(officerPrefab, GetRandomFreePosition(), officerPrefab.transform.rotation) as GameObject;
				Functions.SetupBuildingAndTroopsMovingPlane(go, 1);
				CivilianObject civilian = new CivilianObject(go, CivilianType.Officer);
				civilian.InitAnimationDirection();
				civilianList.Add(civilian);
			}
		}
		// Ground birds: chickens on Sand, Grass and City, penguins on Snow; any other terrain
		// value gets none.
		switch(GVar.Instance.GetCurrentBase().terrainType){
			case Base.TerrainType.Sand:
			case Base.TerrainType.Grass:
			case Base.TerrainType.City:
				if(chickenPrefab != null && GVar.Instance.GetCurrentBase().GetHQ() != null){
					int civilianCount = GVar.Instance.GetCivilianMaxCount(CivilianType.Chicken, GVar.Instance.GetCurrentBase().GetHQ().level);
					for(int i = 0; i < civilianCount; i++){
						GameObject go = Instantiate(chickenPrefab, GetRandomFreePosition(), chickenPrefab.transform.rotation) as GameObject;
						Functions.SetupBuildingAndTroopsMovingPlane(go, 1);
						CivilianObject civilian = new CivilianObject(go, CivilianType.Chicken);
						civilian.InitAnimationDirection();
						civilianList.Add(civilian);
					}
				}
				break;
			case Base.TerrainType.Snow:
				if(penguinPrefab != null && GVar.Instance.GetCurrentBase().GetHQ() != null){
					// Penguins use the Chicken count and type, so they peck, roam and flee exactly
					// as chickens do.
					int civilianCount = GVar.Instance.GetCivilianMaxCount(CivilianType.Chicken, GVar.Instance.GetCurrentBase().GetHQ().level);
					for(int i = 0; i < civilianCount; i++){
						GameObject go = Instantiate(penguinPrefab, GetRandomFreePosition(), penguinPrefab.transform.rotation) as GameObject;
						Functions.SetupBuildingAndTroopsMovingPlane(go, 1);
						CivilianObject civilian = new CivilianObject(go, CivilianType.Chicken);
						civilian.InitAnimationDirection();
						civilianList.Add(civilian);
					}
				}
				break;
		}
		// Fliers: vultures on Sand and City, cranes on Grass, albatrosses on Snow, all tracked as
		// Vulture.
		switch(GVar.Instance.GetCurrentBase().terrainType){
			case Base.TerrainType.Sand:
			case Base.TerrainType.City:
				if(vulturePrefab != null && GVar.Instance.GetCurrentBase().GetHQ() != null){
					int civilianCount = GVar.Instance.GetCivilianMaxCount(CivilianType.Vulture, GVar.Instance.GetCurrentBase().GetHQ().level);
					for(int i = 0; i < civilianCount; i++){
						// Fliers start at a fixed coordinate instead of a free tile and get no
						// initial animation; the wrapper's Update does nothing for Vulture, and
						// Reposition hands off to a Vulture component instead.
						GameObject go = Instantiate(vulturePrefab, new Vector3(9999.0f, 0.0f, 9999.0f), vulturePrefab.transform.rotation) as GameObject;
						Functions.SetupBuildingAndTroopsMovingPlane(go, 1);
						CivilianObject civilian = new CivilianObject(go, CivilianType.Vulture);
						civilianList.Add(civilian);
					}
				}
				break;
			case Base.TerrainType.Grass:
				if(cranePrefab != null && GVar.Instance.GetCurrentBase().GetHQ() != null){
					int civilianCount = GVar.Instance.GetCivilianMaxCount(CivilianType.Vulture, GVar.Instance.GetCurrentBase().GetHQ().level);
					for(int i = 0; i < civilianCount; i++){
						GameObject go = Instantiate(cranePrefab, new Vector3(9999.0f, 0.0f, 9999.0f), cranePrefab.transform.rotation) as GameObject;
						Functions.SetupBuildingAndTroopsMovingPlane(go, 1);
						CivilianObject civilian = new CivilianObject(go, CivilianType.Vulture);
						civilianList.Add(civilian);
					}
				}
				break;
			case Base.TerrainType.Snow:
				if(albatrossPrefab != null && GVar.Instance.GetCurrentBase().GetHQ() != null){
					int civilianCount = GVar.Instance.GetCivilianMaxCount(CivilianType.Vulture, GVar.Instance.GetCurrentBase().GetHQ().level);
					for(int i = 0; i < civilianCount; i++){
						GameObject go = Instantiate(albatrossPrefab, new Vector3(9999.0f, 0.0f, 9999.0f), albatrossPrefab.transform.rotation) as GameObject;
						Functions.SetupBuildingAndTroopsMovingPlane(go, 1);
						CivilianObject civilian = new CivilianObject(go, CivilianType.Vulture);
						civilianList.Add(civilian);
					}
				}
				break;
		}
		// Only Grass terrain gets butterflies and fish.
		switch(GVar.Instance.GetCurrentBase().terrainType){
			case Base.TerrainType.Grass:
				if(butterflyPrefab != null && GVar.Instance.GetCurrentBase().GetHQ() != null){
					int civilianCount = GVar.Instance.GetCivilianMaxCount(CivilianType.Butterfly, GVar.Instance.GetCurrentBase().GetHQ().level);
					for(int i = 0; i < civilianCount; i++){
						GameObject go = Instantiate(butterflyPrefab, GetRandomFreePosition(), butterflyPrefab.transform.rotation) as GameObject;
						Functions.SetupBuildingAndTroopsMovingPlane(go, 1);
						CivilianObject civilian = new CivilianObject(go, CivilianType.Butterfly);
						// Butterflies use InitMoveAnimationDirection, so they start on a path at
						// once; their state machine has only Move.
						civilian.InitMoveAnimationDirection();
						civilianList.Add(civilian);
					}
				}
				if(fishPrefab != null && GVar.Instance.GetCurrentBase().GetHQ() != null){
					int civilianCount = GVar.Instance.GetCivilianMaxCount(CivilianType.Fish, GVar.Instance.GetCurrentBase().GetHQ().level);
					for(int i = 0; i < civilianCount; i++){
						GameObject go = Instantiate(fishPrefab, GetRandomFreePosition(), fishPrefab.transform.rotation) as GameObject;
						Functions.SetupBuildingAndTroopsMovingPlane(go, 1);
						// The jump particle is loaded once per fish, parented to it so it follows
						// the fish and is destroyed with it, and left disabled until a jump. If
						// the load fails, the fish gets a null particle and jumps with no effect.
						GameObject particlePrefab = Resources.Load(ParticleManager.fishJump) as GameObject;
						GameObject fishParticle = null;
						if(particlePrefab != null){
							fishParticle = Instantiate(particlePrefab, go.transform.position, particlePrefab.transform.rotation) as GameObject;
							fishParticle.transform.parent = go.transform;
							fishParticle.SetActive(false);
						}
						CivilianObject civilian = new CivilianObject(go, CivilianType.Fish);
						// InitFish puts the fish in Hide with a random 2–8 second wait before its
						// first jump.
						civilian.InitFish(fishParticle);
						civilianList.Add(civilian);
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// Destroys each tracked GameObject, together with its parented children such as a fish's
	/// particle, then empties the list but keeps the list object.
	/// </summary>
	public void DestroyCivilians()
	{
		for(int i = 0; i < civilianList.Count; i++){
			Destroy(civilianList[i].GetCivilianGameObject());
		}
		civilianList.Clear();
	}
	
	/// <summary>
	/// Ticking is paused, the old civilians are destroyed and new ones are built for the current
	/// terrain, in that order; Update resumes only after the new list is complete.
	/// </summary>
	public void ChangeStuffWhenTerrainChange()
	{
		isStarted = false;
		DestroyCivilians();
		InstantiateCivilians();
		
		// When an editor controller exists, the freshly built civilians start hidden.
		if(ControllerHelper.GetEditorController() != null){
			HideCivilians();
		}
		
		isStarted = true;
	}


	/// <summary>
	/// Scans the whole pathfind table on each call, collects every cell whose value is 0 inside a
	/// margin of 7 cells from the low edges and 8 from the high edges, and returns the world
	/// position of one chosen uniformly. Example: for a 96×96 table, i and j run from 7 through 87.
	/// Callers rely on at least one free cell in that band, since the list is indexed directly.
	/// </summary>
	private static Vector3 GetRandomFreePosition()
	{
		// One-time FindPath with zero start and end; its result is discarded and only the flag is
		// kept.
		if(isPathfindInit == false){
			AStar.SearchNode path = AStar.PathFinder.FindPath(HqMap.world, AStar.Point3D.Zero, AStar.Point3D.Zero, false, false, false);
			isPathfindInit = true;
		}
		List<FreeMapPositionHelper> mapPositionList = new List<FreeMapPositionHelper>();
		byte[,] pathfindTable = GVar.Instance.playerMap.GetCurrentMap().GetPathfindTable();
		// Tables shorter than 8 on either side skip the scan and leave the list empty.
		if(pathfindTable.GetLength(0) >= 8 && pathfindTable.GetLength(1) >= 8){
			for(int i = 7; i < pathfindTable.GetLength(0) - 8; i++){
				for(int j = 7; j < pathfindTable.GetLength(1) - 8; j++){
					if(pathfindTable[i, j] == 0){
						// Coordinates are stored as bytes, so they must fit in 0–255.
						mapPositionList.Add(new FreeMapPositionHelper((byte)i, (byte)j));
					}
				}
			}
		}
		int randomResult = Random.Range(0, mapPositionList.Count);
		return Positioner.GetWorldCoordinateFromPathPosition(mapPositionList[randomResult].GetMapPosition());
	}

	/// <summary>
	/// Small value pair holding a free pathfind cell's coordinates until one is chosen.
	/// </summary>
	private struct FreeMapPositionHelper
	{
		byte x;
		byte y;
		public FreeMapPositionHelper(byte x, byte y){
			this.x = x;
			this.y = y;
		}
		public Vector2i GetMapPosition(){
			return new Vector2i(x, y);
		}
	}

	/// <summary>
	/// Picks a roaming target 4 to 14 cells away from point on each axis, with the direction drawn
	/// separately for each axis, and clamps it into the 7..length-9 band. The target is not checked
	/// against the pathfind table; StartNewPath handles unreachable targets. Example: point.x 40 on
	/// a 96-wide table with sign +1 gives min 44 and max 54, so x is in 44..54; point.x 85 clamps
	/// both to 87. With sign -1 the computed min is above the max, and the draw passes these
	/// reversed bounds to Random.Range as they are. A table smaller than 8 returns path cell (0,0).
	/// </summary>
	private static Vector3 GetRandomPosition(Vector2i point)
	{
		if(isPathfindInit == false){
			AStar.SearchNode path = AStar.PathFinder.FindPath(HqMap.world, AStar.Point3D.Zero, AStar.Point3D.Zero, false, false, false);
			isPathfindInit = true;
		}
		Vector2i randomPoint = new Vector2i(0, 0);
		byte[,] pathfindTable = GVar.Instance.playerMap.GetCurrentMap().GetPathfindTable();
		if(pathfindTable.GetLength(0) >= 8 && pathfindTable.GetLength(1) >= 8){
			// Random.Range(0, 2) yields 0 or 1, so the sign becomes -1 or +1.
			int pickRandom = Random.Range(0, 2) * 2 - 1;
			int minXBuilding = Mathf.Clamp(point.x + 4 * pickRandom, 7, pathfindTable.GetLength(0) - 8 - 1);
			int maxXBuilding = Mathf.Clamp(point.x + 14 * pickRandom, 7, pathfindTable.GetLength(0) - 8 - 1);
			pickRandom = Random.Range(0, 2) * 2 - 1;
			int minYBuilding = Mathf.Clamp(point.y + 4 * pickRandom, 7, pathfindTable.GetLength(0) - 8 - 1);
			int maxYBuilding = Mathf.Clamp(point.y + 14 * pickRandom, 7, pathfindTable.GetLength(0) - 8 - 1);
			// The integer Random.Range excludes its upper bound, hence the +1 to make the max
			// reachable.
			randomPoint.x = Random.Range(minXBuilding, maxXBuilding+1);
			randomPoint.y = Random.Range(minYBuilding, maxYBuilding+1);
		}
		return Positioner.GetWorldCoordinateFromPathPosition(randomPoint);
	}
	
	/// <summary>
	/// Hides the civilians.
	/// </summary>
	public void HideCivilians()
	{
		if(civilianList != null){
			for(int i = 0; i < civilianList.Count; i++){
				civilianList[i].GetCivilianGameObject().SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows the civilians.
	/// </summary>
	public void ShowCivilians()
	{
		// Reactivates every civilian. For fish it first clears the sprite prefix, sets direction
		// NNE and disables the jump particle, so a fish does not reappear mid-jump; its state and
		// timer are left as they were.
		if(civilianList != null){
			for(int i = 0; i < civilianList.Count; i++){
				if(civilianList[i].GetCivilianType() == CivilianType.Fish){
					if(civilianList[i].GetPart01SpriteScript() != null){
						civilianList[i].GetPart01SpriteScript().animationPrefix = string.Empty;
						civilianList[i].GetPart01SpriteScript().animationDirection = PeopleController.Direction.NNE;
					}
					if(civilianList[i].GetFishJumpParticleSystemGameObject() != null){
						civilianList[i].GetFishJumpParticleSystemGameObject().SetActive(false);
					}
					civilianList[i].GetCivilianGameObject().SetActive(true);
				}else{
					civilianList[i].GetCivilianGameObject().SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Each wrapper decides how to reposition itself by type; see CivilianObject.Reposition.
	/// </summary>
	public void RepositionCivilians()
	{
		if (civilianList != null) {
			for(int i = 0; i < civilianList.Count; i++){
				civilianList[i].Reposition();
			}
		}
	}

    /// <summary>
    /// The touch goes to every civilian; each one tests its own distance and type in TouchCivilian.
    /// </summary>
    public void TouchCivilians(Vector2i touchMapPosition)
    {
        if (civilianList != null) {
            for (int i = 0; i < civilianList.Count; i++) {
                civilianList[i].TouchCivilian(touchMapPosition);
            }   
        }
    }
	
	/// <summary>
	/// Plain class rather than a component: it wraps one spawned GameObject and its
	/// Sprite3dAnimated children, and runs a state machine for its type from the controller's
	/// Update. Movement keeps one path segment at a time: start and destination in world XZ,
	/// progress as a 0–1 fraction along it, and pathNode as the current AStar node.
	/// </summary>
	public class CivilianObject
	{
		/// <summary>
		/// Officers cycle through Idle0–2 and Look0–2, chickens use Idle, Peck, Scary and
		/// ScaryMove, fish use Hide and Jump, and Move is shared by the walkers.
		/// </summary>
		public enum CivilianState
		{
			Idle,
			Move,
			Idle0,
			Idle1,
			Idle2,
			Look0,
			Look1,
			Look2,
			Peck,
			Scary,
			ScaryMove,
			Hide,
			Jump
		}
		private GameObject civilianGameObject;
		private CivilianType civilianType;
		private Sprite3dAnimated[] spriteScripts;
		private Sprite3dAnimated part01SpriteScript;
        /// <summary>
        /// Number of pecks between walks is drawn from 2..4 inclusive.
        /// </summary>
        private int peckCountMin = 2;
        private int peckCountMax = 4;
		private CivilianState civilianState;
		private CivilianState lastCivilianState;
		/// <summary>
		/// These starting speeds are overwritten per type in the constructor and then scaled down
		/// there.
		/// </summary>
		private float moveSpeed = 30.0f;
		private float scaryMoveSpeed = 60.0f;
		/// <summary>
		/// A Vector2 here holds world x in .x and world z in .y.
		/// </summary>
		public Vector2 destination;
		public Vector2 start;
		public float progress = 0.0f;
		public AStar.SearchNode pathNode;
		/// <summary>
		/// Base seconds; each min/max factor pair below multiplies it to give a wait range, e.g.
		/// idle lasts 0.3–0.5 s and a fish waits 2–8 s between jumps.
		/// </summary>
		private float doSomethingCooldown = 1.0f;
		private float doSomethingCooldownCounter = 0.0f;
		private float idleCooldownFactorMin = 0.3f;
		private float idleCooldownFactorMax = 0.5f;
		private float peckCooldownFactorMin = 0.4f;
		private float peckCooldownFactorMax = 0.8f;
		private int peckCount;
		private int peckCounter;
		// OFFICER
		private float idle0CooldownFactorMin = 0.3f;
		private float idle0CooldownFactorMax = 0.5f;
        private float idle1CooldownFactorMin = 0.2f;
        private float idle1CooldownFactorMax = 0.4f;
        private float idle2CooldownFactorMin = 0.2f;
        private float idle2CooldownFactorMax = 0.4f;
		private float look0CooldownFactorMin = 0.5f;
		private float look0CooldownFactorMax = 0.8f;
		private float look1CooldownFactorMin = 0.7f;
		private float look1CooldownFactorMax = 1.0f;
		private float look2CooldownFactorMin = 0.5f;
		private float look2CooldownFactorMax = 0.8f;
		private float jumpCooldownFactorMin = 2.0f;
		private float jumpCooldownFactorMax = 8.0f;
		/// <summary>
		/// Remembers what ChangeAnimation last applied, so looping animations are not restarted
		/// every frame and turning can step from the current facing.
		/// </summary>
		private PeopleController.Direction lastDirectionEnum;
		private Sprite3dAnimated.AnimationPrefixPart lastAnimationPrefixPart;
		/// <summary>
		/// With a value of 1, the modulo test in CheckMoveAnimationChange passes on every frame, so
		/// turning advances one step per frame.
		/// </summary>
		private int smoothTurningSkipFrames = 1;
		private bool shouldCheckSmoothTurningMove = false;
		private PeopleController.Direction wantedMoveDirection;
		private int smoothTurningFrameCounter = 0;	
		private int playbackFPSIdle = 10;
		private int playbackFPSLook0 = 15;
		private int playbackFPSLook1 = 15;
		private int playbackFPSLook2 = 15;
		private int playbackFPSPeck = 10;
		private int playbackFPSMove = 20;
		private int playbackFPSScaryMove = 40;
		private int playbackFPSFishJump = 20;
		private Transform part_01;
		private Transform wrapper;
		/// <summary>
		/// Butterfly wobble: Perlin noise sampled along noiseXValue picks a point between the two
		/// wrapper offsets.
		/// </summary>
		private float noiseLerpValue = 0.5f;
		private float noiseXValue = 0.0f;
		private float noiseSpeed = 8.0f;
		private Vector3 wrapperLocalPositionNoiseMin;
		private Vector3 wrapperLocalPositionNoiseMax;
		private float wrapperLocalPositionNoiseDistanceFactor = 1.2f;
		private GameObject fishJumpParticleSystemGameObject;
		private ProjectileController projectileController;
		/// <summary>
		/// Resolves the Part_01 sprite through the child path MovingPlane/Wrapper/Part_01; the
		/// fish-jump, touch and ShowCivilians code depends on it. In the switch, Butterfly matches
		/// its own case even though default comes before it; Chicken, Vulture and Fish take the
		/// default.
		/// </summary>
		public CivilianObject(GameObject civilianGameObject, CivilianType civilianType)
		{
			this.civilianGameObject = civilianGameObject;
			this.civilianType = civilianType;
			spriteScripts = this.civilianGameObject.GetComponentsInChildren<Sprite3dAnimated>();
			part_01 = this.civilianGameObject.transform.FindChild("MovingPlane/Wrapper/Part_01");
			if(part_01 != null){
				part01SpriteScript = part_01.GetComponent<Sprite3dAnimated>();
			}
			switch(this.civilianType){
			case CivilianType.Officer:
				moveSpeed = 40.0f;
				playbackFPSMove = 28;
				// A random first wait of 0.5–2 s keeps civilians spawned together from acting in
				// step.
				doSomethingCooldownCounter = Random.Range(doSomethingCooldown * 0.5f, doSomethingCooldown * 2.0f);
				break;
			default:
				moveSpeed = 60.0f;
				scaryMoveSpeed = 180.0f;
				playbackFPSMove = 25;
				playbackFPSScaryMove = 60;
				doSomethingCooldownCounter = Random.Range(doSomethingCooldown * 0.5f, doSomethingCooldown * 2.0f);
				break;
			case CivilianType.Butterfly:
				moveSpeed = 60.0f;
				playbackFPSMove = 40;
				noiseLerpValue = 0.5f;
				// Butterflies need a Wrapper child. The wobble endpoints lie 1.2 units either side
				// of its rest localPosition along the normalized (up − forward) vector.
				wrapper = this.civilianGameObject.transform.FindChild("MovingPlane/Wrapper");
				wrapperLocalPositionNoiseMin = wrapper.localPosition;
				wrapperLocalPositionNoiseMin += -(wrapper.up - wrapper.forward).normalized * wrapperLocalPositionNoiseDistanceFactor;
				wrapperLocalPositionNoiseMax = wrapper.localPosition;
				wrapperLocalPositionNoiseMax += (wrapper.up - wrapper.forward).normalized * wrapperLocalPositionNoiseDistanceFactor;
				break;
			}
			// The first peck target is drawn here for every type, though only chickens read it.
			peckCount = Random.Range(peckCountMin, peckCountMax + 1);
			// Together these scale speeds by 0.05: officers move at 2 units per second, the other
			// types at 3, and a scared chicken at 9.
			moveSpeed *= 0.5f;
			scaryMoveSpeed *= 0.5f;
			moveSpeed *= 0.1f;
			scaryMoveSpeed *= 0.1f;
		}
		
		/// <summary>
		/// Dispatches on type, then on state, once per frame; each state both plays its animation
		/// and counts down doSomethingCooldownCounter by the frame's deltaTime.
		/// </summary>
		public void Update()
		{
			switch(civilianType){
			case CivilianType.Chicken:
				switch(civilianState){
				// After each idle wait the chicken pecks again until peckCounter reaches
				// peckCount, then walks to a random nearby target and draws a new peck count.
				// Example: with peckCount 3 it goes Idle, Peck, Idle, Peck, Idle, Peck, Idle, then
				// Move.
				case CivilianState.Idle:
					ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, true, playbackFPSIdle, lastDirectionEnum);
					doSomethingCooldownCounter -= Time.deltaTime;
					if(doSomethingCooldownCounter <= 0.0f){
						if(peckCounter >= peckCount){
							doSomethingCooldownCounter = Random.Range(doSomethingCooldown * idleCooldownFactorMin, doSomethingCooldown * idleCooldownFactorMax);
							Vector2i pathPosition = Positioner.GetPathPosFromWorldCoordinate(civilianGameObject.transform.position);
							AStar.Point3D start = new AStar.Point3D(pathPosition.x, pathPosition.y, 0);
							Vector3 randomDestination = GetRandomPosition(pathPosition);
							Vector2i destination =  Positioner.GetPathPosFromWorldCoordinate(randomDestination);
							AStar.Point3D end = new AStar.Point3D(destination.x, destination.y, 0);
							StartNewPath(start, end);
							peckCount = Random.Range(peckCountMin, peckCountMax + 1);
							peckCounter = 0;
							civilianState = CivilianState.Move;
							lastCivilianState = CivilianState.Idle;
						}else{
							doSomethingCooldownCounter = Random.Range(doSomethingCooldown * peckCooldownFactorMin, doSomethingCooldown * peckCooldownFactorMax);
							civilianState = CivilianState.Peck;
							lastCivilianState = CivilianState.Idle;
						}
					}
					break;
				case CivilianState.Move:
					bool animationChanged = false;
					// CheckMoveAnimationChange returns false in every branch, so movement
					// continues on the same frame that the turning animation is stepped.
					animationChanged = CheckMoveAnimationChange(false);
					if(animationChanged == false){
						// A segment counts as finished once progress passes 0.95. If the path has
						// another node, the chicken takes one more step and starts the next
						// segment; otherwise it goes back to Idle.
						if(progress > 0.95f){
							if(pathNode != null && pathNode.next != null){
								Move(false);
								SetNewDestination();
							}else{
								civilianState = CivilianState.Idle;
								lastCivilianState = CivilianState.Move;
							}
						}else{
							Move(false);
						}
					}
					break;
				case CivilianState.Peck:
					ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Peck, true, playbackFPSPeck, lastDirectionEnum);
					doSomethingCooldownCounter -= Time.deltaTime;
					if(doSomethingCooldownCounter <= 0.0f){
						doSomethingCooldownCounter = Random.Range(doSomethingCooldown * idleCooldownFactorMin, doSomethingCooldown * idleCooldownFactorMax);
						peckCounter++;
						civilianState = CivilianState.Idle;
						lastCivilianState = CivilianState.Peck;
					}
					break;
				// Set for a single frame by TouchCivilian: the chicken picks a fresh random
				// target, resets its peck cycle and flees in ScaryMove.
				case CivilianState.Scary:
					doSomethingCooldownCounter = Random.Range(doSomethingCooldown * idleCooldownFactorMin, doSomethingCooldown * idleCooldownFactorMax);
					Vector2i pathPosition1 = Positioner.GetPathPosFromWorldCoordinate(civilianGameObject.transform.position);
					AStar.Point3D start1 = new AStar.Point3D(pathPosition1.x, pathPosition1.y, 0);
					Vector3 randomDestination1 = GetRandomPosition(pathPosition1);
					Vector2i destination1 =  Positioner.GetPathPosFromWorldCoordinate(randomDestination1);
					AStar.Point3D end1 = new AStar.Point3D(destination1.x, destination1.y, 0);
					StartNewPath(start1, end1);
					peckCount = Random.Range(peckCountMin, peckCountMax + 1);
					peckCounter = 0;
					civilianState = CivilianState.ScaryMove;
					lastCivilianState = CivilianState.Scary;
					break;
				// Same as Move but using scaryMoveSpeed and the faster scary playback rate.
				case CivilianState.ScaryMove:
					bool animationChanged1 = false;
					animationChanged1 = CheckMoveAnimationChange(true);
					if(animationChanged1 == false){
						if(progress > 0.95f){
							if(pathNode != null && pathNode.next != null){
								Move(true);
								SetNewDestination();
							}else{
								civilianState = CivilianState.Idle;
								lastCivilianState = CivilianState.ScaryMove;
							}
						}else{
							Move(true);
						}
					}
					break;
				}
				break;
			case CivilianType.Officer:
				// Officer loop: Idle0 → Look0 → Idle1 → Look1 → Idle2 → Look2 → Idle0, and an
				// Idle0 entered from Look2 walks instead of looking, after which Move returns to
				// Idle0. These animations use loop false, so ChangeAnimation's check passes and
				// ChangeDictionaryIndex is called on every frame of these states.
				switch(civilianState){
				// Plain Idle, set by InitAnimationDirection, only hands over to Idle0.
				case CivilianState.Idle:
					civilianState = CivilianState.Idle0;
					break;
				case CivilianState.Idle0:
					ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle0, false, playbackFPSIdle, lastDirectionEnum);
					doSomethingCooldownCounter -= Time.deltaTime;
					if(doSomethingCooldownCounter <= 0.0f){
						if(lastCivilianState == CivilianState.Look2){
							doSomethingCooldownCounter = Random.Range(doSomethingCooldown * idle0CooldownFactorMin, doSomethingCooldown * idle0CooldownFactorMax);
							Vector2i pathPosition = Positioner.GetPathPosFromWorldCoordinate(civilianGameObject.transform.position);
							AStar.Point3D start = new AStar.Point3D(pathPosition.x, pathPosition.y, 0);
							Vector3 randomDestination = GetRandomPosition(pathPosition);
							Vector2i destination =  Positioner.GetPathPosFromWorldCoordinate(randomDestination);
							AStar.Point3D end = new AStar.Point3D(destination.x, destination.y, 0);
							StartNewPath(start, end);
							civilianState = CivilianState.Move;
							lastCivilianState = CivilianState.Idle0;
						}else{
							doSomethingCooldownCounter = Random.Range(doSomethingCooldown * look0CooldownFactorMin, doSomethingCooldown * look0CooldownFactorMax);
							civilianState = CivilianState.Look0;
							lastCivilianState = CivilianState.Idle0;
						}
					}
					break;
				case CivilianState.Idle1:
					ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle1, false, playbackFPSIdle, lastDirectionEnum);
					doSomethingCooldownCounter -= Time.deltaTime;
					if(doSomethingCooldownCounter <= 0.0f){
						doSomethingCooldownCounter = Random.Range(doSomethingCooldown * look1CooldownFactorMin, doSomethingCooldown * look1CooldownFactorMax);
						civilianState = CivilianState.Look1;
						lastCivilianState = CivilianState.Idle1;
					}
					break;
				case CivilianState.Idle2:
					ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle2, false, playbackFPSIdle, lastDirectionEnum);
					doSomethingCooldownCounter -= Time.deltaTime;
					if(doSomethingCooldownCounter <= 0.0f){
						doSomethingCooldownCounter = Random.Range(doSomethingCooldown * look2CooldownFactorMin, doSomethingCooldown * look2CooldownFactorMax);
						civilianState = CivilianState.Look2;
						lastCivilianState = CivilianState.Idle2;
					}
					break;
				case CivilianState.Look0:
					ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Look0, false, playbackFPSLook0, lastDirectionEnum);
					doSomethingCooldownCounter -= Time.deltaTime;
					if(doSomethingCooldownCounter <= 0.0f){
						doSomethingCooldownCounter = Random.Range(doSomethingCooldown * idle1CooldownFactorMin, doSomethingCooldown * idle1CooldownFactorMax);
						civilianState = CivilianState.Idle1;
						lastCivilianState = CivilianState.Look0;
					}
					break;
				case CivilianState.Look1:
					ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Look1, false, playbackFPSLook1, lastDirectionEnum);
					doSomethingCooldownCounter -= Time.deltaTime;
					if(doSomethingCooldownCounter <= 0.0f){
						doSomethingCooldownCounter = Random.Range(doSomethingCooldown * idle2CooldownFactorMin, doSomethingCooldown * idle2CooldownFactorMax);
						civilianState = CivilianState.Idle2;
						lastCivilianState = CivilianState.Look1;
					}
					break;
				case CivilianState.Look2:
					ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Look2, false, playbackFPSLook2, lastDirectionEnum);
					doSomethingCooldownCounter -= Time.deltaTime;
					if(doSomethingCooldownCounter <= 0.0f){
						doSomethingCooldownCounter = Random.Range(doSomethingCooldown * idle0CooldownFactorMin, doSomethingCooldown * idle0CooldownFactorMax);
						civilianState = CivilianState.Idle0;
						lastCivilianState = CivilianState.Look2;
					}
					break;
				case CivilianState.Move:
					bool animationChanged = false;
					animationChanged = CheckMoveAnimationChange(false);
					if(animationChanged == false){
						// Officers use a 0.96 threshold to finish a segment, compared with 0.95
						// for the other walkers.
						if(progress > 0.96f){
							if(pathNode != null && pathNode.next != null){
								Move(false);
								SetNewDestination();
							}else{
								civilianState = CivilianState.Idle0;
								lastCivilianState = CivilianState.Move;
							}
						}else{
							Move(false);
						}
					}
					break;
				}
				break;
			// Fliers are not driven here.
			case CivilianType.Vulture:
				break;
			case CivilianType.Butterfly:
				// Butterflies never idle: at the end of a path they start a new one at once. While
				// moving, the wobble advances the noise x at 8 units per second.
				switch(civilianState){
				case CivilianState.Move:
					bool animationChanged = false;
					animationChanged = CheckMoveAnimationChange(false);
					if(animationChanged == false){
						if(progress > 0.95f){
							if(pathNode != null && pathNode.next != null){
								noiseXValue += Time.deltaTime * noiseSpeed;
								noiseLerpValue = Mathf.PerlinNoise(noiseXValue, 0.0f);
								wrapper.localPosition = Vector3.Lerp(wrapperLocalPositionNoiseMin, wrapperLocalPositionNoiseMax, noiseLerpValue);
								Move(false);
								SetNewDestination();
							}else{
								Vector2i pathPosition = Positioner.GetPathPosFromWorldCoordinate(civilianGameObject.transform.position);
								AStar.Point3D start = new AStar.Point3D(pathPosition.x, pathPosition.y, 0);
								Vector3 randomDestination = GetRandomPosition(pathPosition);
								Vector2i destination =  Positioner.GetPathPosFromWorldCoordinate(randomDestination);
								AStar.Point3D end = new AStar.Point3D(destination.x, destination.y, 0);
								StartNewPath(start, end);
								civilianState = CivilianState.Move;
							}
						}else{
							noiseXValue += Time.deltaTime * noiseSpeed;
							noiseLerpValue = Mathf.PerlinNoise(noiseXValue, 0.0f);
							wrapper.localPosition = Vector3.Lerp(wrapperLocalPositionNoiseMin, wrapperLocalPositionNoiseMax, noiseLerpValue);
							Move(false);
						}
					}
					break;
				}
				break;
			case CivilianType.Fish:
				// Fish timers run only while the fish is active, so HideCivilians also pauses
				// their countdown.
				if(civilianGameObject.activeSelf){
					switch(civilianState){
					case CivilianState.Hide:
						doSomethingCooldownCounter -= Time.deltaTime;
						if(doSomethingCooldownCounter <= 0.0f){
							// When the ground offers jump positions, the fish moves to a random
							// one and plays its Idle prefix once in that spot's direction. With
							// none available, the wait is set to 100000000 seconds so it does not
							// try again.
							if(ControllerHelper.generateGround.IsThereFishJumpPositions()){
								GenerateGround.FishJumpPosition fishJumpPosition = ControllerHelper.generateGround.GetFishRandomJumpPosition();
								civilianGameObject.transform.position = fishJumpPosition.GetJumpPosition();
								PeopleController.Direction direction = fishJumpPosition.GetDirection();
								if(part01SpriteScript != null){
									part01SpriteScript.Reset();
									if(part01SpriteScript.ChangeDictionaryIndex(Sprite3dAnimated.AnimationPrefixPart.Idle, Sprite3dAnimated.AnimationLevelPart.NONE, direction, playbackFPSFishJump, false, (int)direction)){
										part01SpriteScript.playbackLoop = false;
									}
								}
								if(fishJumpParticleSystemGameObject != null){
									fishJumpParticleSystemGameObject.SetActive(false);
									// The particle gets one local rotation and offset for NNE and
									// another for every other direction; it is turned off before
									// being moved and on afterwards.
									if(direction == PeopleController.Direction.NNE){
										fishJumpParticleSystemGameObject.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, -90.0f, 0.0f));
										fishJumpParticleSystemGameObject.transform.localPosition = new Vector3(0.26f, 0.0f, 1.97f);
									}else{
										fishJumpParticleSystemGameObject.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, 180.0f, 0.0f));
										fishJumpParticleSystemGameObject.transform.localPosition = new Vector3(-1.27f, 0.0f, 0.55f);
									}
									fishJumpParticleSystemGameObject.SetActive(true);
								}
								civilianState = CivilianState.Jump;
							}else{
								doSomethingCooldownCounter = 100000000.0f;
							}
						}
						break;
					case CivilianState.Jump:
						// The jump ends when the Part_01 sprite reports it is no longer active,
						// and the fish returns to Hide with a new 2–8 s wait. A fish without a
						// Part_01 sprite stays in Jump.
						if(part01SpriteScript != null){
							if(part01SpriteScript.IsActive() == false){
								doSomethingCooldownCounter = Random.Range(doSomethingCooldown * jumpCooldownFactorMin, doSomethingCooldown * jumpCooldownFactorMax);
								civilianState = CivilianState.Hide;
							}
						}
						break;
					}
				}
				break;
			}
		}
		
		public GameObject GetCivilianGameObject()
		{
			return civilianGameObject;
		}
		public Sprite3dAnimated GetPart01SpriteScript()
		{
			return part01SpriteScript;
		}
		public GameObject GetFishJumpParticleSystemGameObject()
		{
			return fishJumpParticleSystemGameObject;
		}
		
		/// <summary>
		/// Replaces only the GameObject reference; spriteScripts, part_01 and wrapper still refer
		/// to the components found at construction.
		/// </summary>
		public void SetCivilianGameObject(GameObject newGameObject)
		{
			civilianGameObject = newGameObject;
		}

		public CivilianType GetCivilianType()
		{
			return civilianType;
		}
		
		public void SetProgress(float newValue)
		{
			progress = newValue;
		}
		
		public void IncreaseProgress(float addValue)
		{
			progress += addValue;
		}
		
		public void SetStart(Vector2 newValue)
		{
			start = newValue;
		}
		
		public void SetDestination(Vector2 newValue)
		{
			destination = newValue;
		}
		
		/// <summary>
		/// Resets progress, clamps the target to grid cells 0..95, and asks A* for a path. On
		/// success, the segment runs from the current world position to the first node after the
		/// path head, and pathNode moves to that node. On failure, the civilian is snapped to the
		/// first border cell returned for the building under it, with start equal to destination,
		/// and pathNode is left unchanged. If no border cells come back, only progress changes.
		/// </summary>
		public void StartNewPath(AStar.Point3D startPos, AStar.Point3D destPos)
		{
			progress = 0.0f;
			if(destPos.X < 0){
				destPos.X = 0;
			}
			if(destPos.Y < 0){
				destPos.Y = 0;
			}
			if(destPos.X >= 96){
				destPos.X = 95;
			}
			if(destPos.Y >= 96){
				destPos.Y = 95;
			}
			AStar.SearchNode path = AStar.PathFinder.FindPath(HqMap.world, startPos, destPos, false, false, false);
			if(path == null){
				Vector2i startPosOnMap = Positioner.GetMapPositionFromPath(new Vector2i(startPos.X, startPos.Y));
				int buildingId = GVar.Instance.playerMap.GetCurrentMap().GetBuildingIdAt(startPosOnMap);
				Vector3[] positionArray = ControllerHelper.buildingController.GetBuildingBorderArea(buildingId, new Vector2i(startPos.X, startPos.Y));
				if(positionArray != null){
					if(positionArray.Length > 0){
						Vector3 pos = positionArray[0];
						// Border entries carry path coordinates in their x and y components,
						// truncated to ints here.
						Vector3 worldPos = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i((int)pos.x, (int)pos.y));
						civilianGameObject.transform.position = new Vector3(worldPos.x, civilianGameObject.transform.position.y, worldPos.z);
						start = new Vector2(worldPos.x, worldPos.z);
						destination = new Vector2(worldPos.x, worldPos.z);
						shouldCheckSmoothTurningMove = true;
						wantedMoveDirection = PeopleController.CalculateNewDirection(start, destination);
					}
				}
			}else{
				pathNode = path;
				start = new Vector2(civilianGameObject.transform.position.x, civilianGameObject.transform.position.z);
				Vector3 destPosition = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(path.next.position.X, path.next.position.Y));
				destination = new Vector2(destPosition.x, destPosition.z);
				pathNode = pathNode.next;
				shouldCheckSmoothTurningMove = true;
				wantedMoveDirection = PeopleController.CalculateNewDirection(start, destination);
			}
		}
		
		/// <summary>
		/// While the facing or prefix differs from a Move in the wanted direction, each frame
		/// rotates the shown direction one step toward it via Functions.GetNewRotatedDirection;
		/// once they match, checking stops until a new segment sets the flag again.
		/// </summary>
		private bool CheckMoveAnimationChange(bool isScaryMove)
		{
			bool animationChanged = false;
			if(shouldCheckSmoothTurningMove){
				if(lastDirectionEnum != wantedMoveDirection || lastAnimationPrefixPart != Sprite3dAnimated.AnimationPrefixPart.Move){
					smoothTurningFrameCounter++;
					if(smoothTurningFrameCounter % smoothTurningSkipFrames == 0){
						PeopleController.Direction animationDirection = lastDirectionEnum;
						animationDirection = Functions.GetNewRotatedDirection(wantedMoveDirection, lastDirectionEnum);
						ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Move, true, (isScaryMove == true ? playbackFPSScaryMove : playbackFPSMove), animationDirection);
					}					
					animationChanged = false;
				}else{
					shouldCheckSmoothTurningMove = false;
				}
			}
			return animationChanged;
		}
		
		/// <summary>
		/// Starts with one of 16 random directions and a 50% chance of walking at once instead of
		/// idling; both branches use the idle playback rate for this first animation.
		/// </summary>
		public void InitAnimationDirection()
		{
			PeopleController.Direction animationDirection = (PeopleController.Direction)Random.Range(0, 16);
			Sprite3dAnimated.AnimationPrefixPart newAnimationPrefixPart = Sprite3dAnimated.AnimationPrefixPart.Idle;
			if(Random.value <= 0.5f){
				Vector2i pathPosition = Positioner.GetPathPosFromWorldCoordinate(civilianGameObject.transform.position);
				AStar.Point3D start = new AStar.Point3D(pathPosition.x, pathPosition.y, 0);
				Vector3 randomDestination = GetRandomPosition(pathPosition);
				Vector2i destination =  Positioner.GetPathPosFromWorldCoordinate(randomDestination);
				AStar.Point3D end = new AStar.Point3D(destination.x, destination.y, 0);
				StartNewPath(start, end);
				newAnimationPrefixPart = Sprite3dAnimated.AnimationPrefixPart.Move;
				civilianState = CivilianState.Move;
			}else{
				newAnimationPrefixPart = Sprite3dAnimated.AnimationPrefixPart.Idle;
				civilianState = CivilianState.Idle;
			}
			ChangeAnimation(newAnimationPrefixPart, true, playbackFPSIdle, animationDirection);
		}
		
		public void InitMoveAnimationDirection()
		{
			PeopleController.Direction animationDirection = (PeopleController.Direction)Random.Range(0, 16);
			Sprite3dAnimated.AnimationPrefixPart newAnimationPrefixPart = Sprite3dAnimated.AnimationPrefixPart.Move;
			Vector2i pathPosition = Positioner.GetPathPosFromWorldCoordinate(civilianGameObject.transform.position);
			AStar.Point3D start = new AStar.Point3D(pathPosition.x, pathPosition.y, 0);
			Vector3 randomDestination = GetRandomPosition(pathPosition);
			Vector2i destination =  Positioner.GetPathPosFromWorldCoordinate(randomDestination);
			AStar.Point3D end = new AStar.Point3D(destination.x, destination.y, 0);
			StartNewPath(start, end);
			civilianState = CivilianState.Move;
			ChangeAnimation(newAnimationPrefixPart, true, playbackFPSIdle, animationDirection);
		}
		
		/// <summary>
		/// Fish start hidden and jump for the first time after 2–8 s.
		/// </summary>
		public void InitFish(GameObject fishJump)
		{
			fishJumpParticleSystemGameObject = fishJump;
			doSomethingCooldownCounter = Random.Range(doSomethingCooldown * jumpCooldownFactorMin, doSomethingCooldown * jumpCooldownFactorMax);
			civilianState = CivilianState.Hide;
		}
		
		/// <summary>
		/// Dividing by the segment length makes speed world units per second. Example: speed 3,
		/// length 6, deltaTime 0.02 adds 0.01 per frame, so about 95 frames reach 0.95. A
		/// zero-length segment from the snap case in StartNewPath gives an infinite increment,
		/// which Vector2.Lerp clamps to the destination.
		/// </summary>
		private void Move(bool isScaryMove)
		{
			IncreaseProgress(Time.deltaTime * (isScaryMove == true ? scaryMoveSpeed : moveSpeed) / Mathf.Sqrt((destination - start).SqrMagnitude()));
			Vector2 newPos = Vector2.Lerp(start, destination, progress);
			civilianGameObject.transform.position = new Vector3(newPos.x, civilianGameObject.transform.position.y, newPos.y);
		}

		/// <summary>
		/// The new segment starts at the old destination rather than the actual position, which is
		/// about 5% short of it. When available it jumps two nodes ahead, so every other path node
		/// becomes a waypoint, and the target is jittered up to ±0.2 on x and z. Callers check that
		/// pathNode.next exists before calling.
		/// </summary>
		private void SetNewDestination()
		{
			SetProgress(0.0f);
			// The Vector2-to-Vector3 cast and back keeps x and y (world x and z) and drops nothing
			// that SetStart needs.
			Vector3 startV = (Vector3)destination;
			SetStart(startV);
			float randomRange = 0.2f;
			if(pathNode.next.next != null){
				Vector3 newDestWorld = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(pathNode.next.next.position.X, pathNode.next.next.position.Y));
				destination = new Vector2(newDestWorld.x + Random.Range(-randomRange, randomRange), newDestWorld.z + Random.Range(-randomRange, randomRange));
				pathNode = pathNode.next.next;
			}else{
				Vector3 newDestWorld = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(pathNode.next.position.X, pathNode.next.position.Y));
				destination = new Vector2(newDestWorld.x + Random.Range(-randomRange, randomRange), newDestWorld.z + Random.Range(-randomRange, randomRange));
				pathNode = pathNode.next;
			}
			shouldCheckSmoothTurningMove = true;
			wantedMoveDirection = PeopleController.CalculateNewDirection(startV, destination);
		}
		
		private bool ContainsAnimation(GameObject troop, Sprite3dAnimated.AnimationPrefixPart animationPrefixPart, Sprite3dAnimated.AnimationLevelPart animationLevelPart, PeopleController.Direction animationDirection)
		{
			bool animationPrefixPartFound = false;
			if(spriteScripts != null){
				for(int i = 0; i < spriteScripts.Length; i++){
					if(spriteScripts[i].ContainsDictionaryIndex(animationPrefixPart, animationLevelPart, animationDirection)){
						animationPrefixPartFound = true;
					}
				}
			}
			return animationPrefixPartFound;
		}

		/// <summary>
		/// Applies the clip to every sprite script. For looping clips it acts only when the
		/// direction or prefix changes; non-looping clips are reapplied on every call. The last
		/// direction and prefix are recorded even if no script accepts the change, and the return
		/// value reports whether any script did.
		/// </summary>
		private bool ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart animationPrefixPart, bool loop, int animationPlaybackFPS, PeopleController.Direction direction)
		{
			bool changed = false;
			if((loop == false) || (lastDirectionEnum != direction) || (lastAnimationPrefixPart != animationPrefixPart)){
				lastDirectionEnum = direction;
				lastAnimationPrefixPart = animationPrefixPart;
				if(spriteScripts != null){
					for(int i = 0; i < spriteScripts.Length; i++){
						if(spriteScripts[i].ChangeDictionaryIndex(animationPrefixPart, Sprite3dAnimated.AnimationLevelPart.NONE, direction, animationPlaybackFPS, false, (int)direction)){
							spriteScripts[i].playbackLoop = loop;
							changed = true;
						}
					}
				}
			}
			return changed;
		}
		
		/// <summary>
		/// Fliers defer to their Vulture component, and fish return to Hide with a new 2–8 s wait.
		/// All other types, butterflies included, jump to a random free tile and start walking, and
		/// chickens also get a fresh peck cycle.
		/// </summary>
		public void Reposition()
		{
            if (civilianType == CivilianType.Vulture){
                Vulture vulture = civilianGameObject.GetComponent<Vulture>();
                if(vulture != null){
                    vulture.Reposition();
                }
            }else if(civilianType == CivilianType.Fish){
				doSomethingCooldownCounter = Random.Range(doSomethingCooldown * jumpCooldownFactorMin, doSomethingCooldown * jumpCooldownFactorMax);
				civilianState = CivilianState.Hide;
			}else{
				civilianGameObject.transform.position = GetRandomFreePosition();
				doSomethingCooldownCounter = Random.Range(doSomethingCooldown * idleCooldownFactorMin, doSomethingCooldown * idleCooldownFactorMax);
				Vector2i pathPosition = Positioner.GetPathPosFromWorldCoordinate(civilianGameObject.transform.position);
				AStar.Point3D start = new AStar.Point3D(pathPosition.x, pathPosition.y, 0);
				Vector3 randomDestination = GetRandomPosition(pathPosition);
				Vector2i destination =  Positioner.GetPathPosFromWorldCoordinate(randomDestination);
				AStar.Point3D end = new AStar.Point3D(destination.x, destination.y, 0);
				StartNewPath(start, end);
				if(civilianType == CivilianType.Chicken){
	                peckCount = Random.Range(peckCountMin, peckCountMax + 1);
	                peckCounter = 0;
	                civilianState = CivilianState.Move;
	                lastCivilianState = CivilianState.Idle;
	            }else{
	                civilianState = CivilianState.Move;
	                lastCivilianState = CivilianState.Idle0;
	            }
			}
        }

        /// <summary>
        /// Hit test uses map coordinates from -1 to +2 around the civilian's cell, a 4×4 area: at
        /// map cell (10,20) it accepts x 9..12 and y 19..22. Only the Chicken type reacts, so
        /// penguins count too; the sound is chosen by terrain.
        /// </summary>
        public void TouchCivilian(Vector2i touchMapPosition)
        {
            Vector2i pathPosition = Positioner.GetMapPositionFromWorldCoordinate(civilianGameObject.transform.position);
            if(touchMapPosition.x >= (pathPosition.x - 1) && touchMapPosition.x <= (pathPosition.x + 2) && touchMapPosition.y >= (pathPosition.y - 1) && touchMapPosition.y <= (pathPosition.y + 2) ){
                switch(civilianType){
                case CivilianType.Chicken:
					if(GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow){
						ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.ScarePenguin, -1);
					}else{
						ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.ScareChicken, -1);
					}
					// The scare effect spawns at Part_01, so a scared chicken needs that child.
					GameObject particlePrefab = Resources.Load(ParticleManager.scareChicken) as GameObject;
					if(particlePrefab != null){
						Instantiate(particlePrefab, part_01.position, particlePrefab.transform.rotation);
					}
					// The Scary state starts the flee on the next Update; the tap also counts
					// toward an achievement and a daily task, and is sent to the server when
					// loadFromNet is set.
					lastCivilianState = civilianState;
					civilianState = CivilianState.Scary;
					GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.ChickenHIDDEN);
					GVar.Instance.dailyMissionAgent.RemoveOneCounterFromTask(DailyMissionType.TapChickens, false);
					if(GVar.Instance.loadFromNet){
						NetClient.SendCommand("ChickenTap", 0);
					}
                    break;
                }
            }
        }
	}
}
