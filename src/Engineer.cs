using UnityEngine;

[AddComponentMenu("Jalvovik/Civilians/Engineer")]
public class Engineer : MonoBehaviour
{
    //------------
    // Variable
    //------------
    # region _ Const Variable _
    private float checkToPositionCooldown = 1f;
    # endregion

    # region _ Basic Variable _
    // Structs
    private PeopleController.UnitObject.UnitState unitState = PeopleController.UnitObject.UnitState.Move;

    // Normal
    private Transform myTransform = null;
    #endregion basic variable

    #region normal - Movement variable

    //is at current the destination
	private float moveSpeed = 5f;
    public Vector2 destination;
    //Start Position
    public Vector2 start;
    //"time", or rather pros/cons of position between start and destination
    public float progress;

    //stores the next node, if there is one returned from the pathfinding algorithm.
    public AStar.SearchNode pathNode;
    #endregion


    #region normal - Idle variable

    private int lastRandomIndex = -1;

    private float idleMoveCooldown = 10f;
    private float idleMoveCooldownCounter;

    private float idleRandomPositionMaxDistance = 0.15f;
    private Vector3 idleStartPosition;

    private string lastDirection = "N"; // Last Success Direction

    #endregion normal - Idle variable

    #region normal - Animation variable

    // Move object
    private Transform part01 = null;
    private Transform shadow = null;

    private int playbackFPSIdle = 20;
    private int playbackFPSMove = 50;

    // PrefabSpriteAnimatedScripts(Clone)
    private Sprite3dAnimated[] spriteScripts;

    // Particle Systems
    private ParticleSystem drillParticleSystem;
    #endregion normal - Animation variable    

    # region _ Animation change variable, because of smooth turning _
    private PeopleController.Direction lastDirectionEnum;
    private Sprite3dAnimated.AnimationPrefixPart lastAnimationPrefixPart;

    private bool shouldCheckSmoothTurningMove = false;
    private PeopleController.Direction wantedMoveDirection;
    private int smoothTurningFrameCounter = 0;
    private int smoothTurningSkipFrames = 1; // Frame jump (1 mean one skip frame)
    # endregion

    #region normal - Misc variable

    private bool isStarted = false;
    private BuildingBase buildingSiteBuildingBase; // nullable
    private DestroyableBase buildingSiteDestroyableBase; // nullable
    private GameObject buildingSiteBuildingGameObject; // nullable

    private ConstructionYard constructionYard;
    private GameObject constructionYardGameObject;

    // Only for checking purposes
    private bool buildingResurrectionIsNotActive = false;
    private Vector2i buildingSiteCheckToPosition;
    private Vector2i constructionYardCheckToPosition;
    private float checkToPositionCooldownCounter;
    #endregion normal - Misc variable

    #region normal - Multi Task variable

    private bool isEngineerFree = true;
    #endregion

    #region Initialize and Activation functions

    private void Awake()
    {
        //-- Cache the gameobject's transform component
        myTransform = transform;
    }

    public bool IsStarted()
    {
        return this.isStarted;
    }

    //---
    public bool IsEngineerFree()
    {
        return this.isEngineerFree;
    }
    #endregion

    //------------
    // Method
    //------------
    //---
    // init or start function used later
    //---
    # region Start Function - it used like mini-constructor through awake or start methods
    private void MyStart()
    {
        if (!isStarted)
        {
            //--
            spriteScripts = myTransform.GetComponentsInChildren<Sprite3dAnimated>();

            //-- 
            part01 = myTransform.FindChild("MovingPlane/Wrapper/Part_01");// Need some optimization, because if we need this away often and more
            shadow = myTransform.FindChild("Shadow"); // Need some optimization, because if we need this away often and more

            //-- Prepare DrillParticleSystem
            Transform drillParticleSystemTransform = base.transform.FindChild("MovingPlane/Wrapper/Part_Drill_ParticleSystem");

            if (drillParticleSystemTransform != null)
            {
                // Get particleSystem from drillParticleSystemTransform
                drillParticleSystem = drillParticleSystemTransform.GetComponent<ParticleSystem>();
            }            

            //--
            idleMoveCooldownCounter = Random.Range(idleMoveCooldown * 0.75f, idleMoveCooldown * 1.75f);

            //--
            isStarted = true;
        }
    }
    # endregion

    private void Update()
    {
        if (isStarted)
        {
            # region Check to position part

            checkToPositionCooldownCounter -= Time.deltaTime;
            if (Pointer.Count() > 0)
            {
                checkToPositionCooldownCounter = checkToPositionCooldown;
            }

            #endregion Check to position part

            if (isEngineerFree)
            {
                # region Check to position part

                if (drillParticleSystem != null)
                {
                    if (drillParticleSystem.isPlaying)
                    {
                        // Force to stop
                        drillParticleSystem.Stop();
                    }
                }

                if (checkToPositionCooldownCounter <= 0f)
                {
                    checkToPositionCooldownCounter = checkToPositionCooldown;
                    if (Positioner.GetMapPositionFromWorldCoordinate(constructionYardGameObject.transform.position) != constructionYardCheckToPosition)
                    {
                        // Change directon and and take new random target
                        constructionYardCheckToPosition = Positioner.GetMapPositionFromWorldCoordinate(constructionYardGameObject.transform.position);
                        BackToBase();
                    }
                }

                #endregion Check to position part

                #region AnimationChange

                // Problem is same as just before at TakeRandomTarget method
                bool animationChangeResult;
                animationChangeResult = CheckMoveAnimationChange();

                if (!animationChangeResult)
                {
                    // 1% reserve for cover Move function starting
                    // This control system need for Idle state where below calcualtion about destination not triggered
                    if (progress > 0.95f)
                    {
                        if (pathNode != null && pathNode.next != null)
                        {
                            Move();
                            SetNewDestination();
                        }
                        else
                        {
                            // Back to base
                            // Disable part Engineer from constructionYardGameObject
                            SetConstructionYardEngineerPart(true);

                            // Destroy Engineer gameobject
                            GameObject.Destroy(this.gameObject);
                        }
                    }
                    else
                    {
                        Move();
                    }
                }
                #endregion
            }
            else
            {
                if (buildingSiteBuildingGameObject == null)
                {
                    isEngineerFree = true;
                    BackToBase();
                }
                else if ((buildingSiteBuildingBase != null && (!buildingSiteBuildingBase.IsBuildingUnderWork() && !buildingSiteBuildingBase.IsUpgradeUnderWork())) || (buildingSiteDestroyableBase != null && (!buildingSiteDestroyableBase.IsDestructionUnderWork())))
                {
                    // if Building or Destroayble progress is Complete or Cancelled or Pause the safe start is to check final position
                    isEngineerFree = true;
                    BackToBase();
                }
                else
                {
                    #region One time code after resurrection to building state

                    if (!buildingResurrectionIsNotActive)
                    {
                        if (buildingSiteBuildingBase != null && ControllerHelper.buildingController.IsBuildingHidingInResurrection(buildingSiteBuildingBase.id))
                        {
                            // Disable gameobject
                            if (part01 != null)
                            {
                                if (part01.gameObject.activeSelf)
                                {
                                    part01.gameObject.SetActive(false);
                                }
                            }

                            if (shadow != null)
                            {
                                if (shadow.gameObject.activeSelf)
                                {
                                    shadow.gameObject.SetActive(false);
                                }
                            }

                            if (drillParticleSystem != null)
                            {
                                if (drillParticleSystem.gameObject.activeSelf)
                                {
                                    drillParticleSystem.gameObject.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            // Enable gameobject
                            if (part01 != null)
                            {
                                if (!part01.gameObject.activeSelf)
                                {
                                    part01.gameObject.SetActive(true);
                                }
                            }

                            if (shadow != null)
                            {
                                if (!shadow.gameObject.activeSelf)
                                {
                                    shadow.gameObject.SetActive(true);
                                }
                            }

                            if (drillParticleSystem != null)
                            {
                                if (!drillParticleSystem.gameObject.activeSelf)
                                {
                                    drillParticleSystem.gameObject.SetActive(true);
                                }
                            }

                            buildingResurrectionIsNotActive = true;
                        }
                    }

                    #endregion
                    
                    //--
                    switch (unitState)
                    {
                        
                        case PeopleController.UnitObject.UnitState.Idle:
                            {
                                #region Animation
                                // Check all animation part
                                ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, lastDirection, true, playbackFPSIdle, PeopleController.DirectionStringToInt(lastDirection));

                                if (drillParticleSystem != null)
                                {
                                    if (!drillParticleSystem.isPlaying)
                                    {
                                        drillParticleSystem.Play();
                                    }
                                }
                                #endregion

                                #region Random position Generator

                                Vector3 oldPosition = myTransform.position;
                                myTransform.Translate(new Vector3(Random.Range(-0.01f, 0.01f), 0f, Random.Range(-0.01f, 0.01f)));

                                if (Vector3.Distance(myTransform.position, idleStartPosition) > idleRandomPositionMaxDistance)
                                {
                                    // Distance out of max distance so back to good position
                                    myTransform.position = oldPosition;
                                }
                                #endregion

                                idleMoveCooldownCounter -= Time.deltaTime;
                                if (idleMoveCooldownCounter <= 0f)
                                {
                                    idleMoveCooldownCounter = Random.Range(idleMoveCooldown * 0.75f, idleMoveCooldown * 1.75f);
                                    TakeRandomTarget();
                                }

                                #region Check to position part

                                if (checkToPositionCooldownCounter <= 0f && Pointer.Count() == 0)
                                {
                                    checkToPositionCooldownCounter = checkToPositionCooldown;
                                    if (Positioner.GetMapPositionFromWorldCoordinate(buildingSiteBuildingGameObject.transform.position) != buildingSiteCheckToPosition)
                                    {
                                        // Change directon and and take new random target
                                        buildingSiteCheckToPosition = Positioner.GetMapPositionFromWorldCoordinate(buildingSiteBuildingGameObject.transform.position);
                                        TakeRandomTarget();
                                    }
                                }

                                #endregion Check to position part
                            }
                            break;
                        case PeopleController.UnitObject.UnitState.Move:
                            {
                                #region Extra check

                                if (drillParticleSystem != null)
                                {
                                    if (drillParticleSystem.isPlaying)
                                    {
                                        // Force to stop
                                        drillParticleSystem.Stop();
                                    }
                                }



                                #endregion


                                #region Check to position part

                                if (checkToPositionCooldownCounter <= 0f)
                                {
                                    checkToPositionCooldownCounter = checkToPositionCooldown;
                                    if (Positioner.GetMapPositionFromWorldCoordinate(buildingSiteBuildingGameObject.transform.position) != buildingSiteCheckToPosition)
                                    {
                                        // Change directon and and take new random target
                                        buildingSiteCheckToPosition = Positioner.GetMapPositionFromWorldCoordinate(buildingSiteBuildingGameObject.transform.position);
                                        TakeRandomTarget();
                                    }
                                }

                                #endregion Check to position part

                                #region AnimationChange

                                // Problem where I see sense of this variable below is existence of concurency situation same as
                                // first Animation problem. This change animation and check progress and next node calcualtion
                                bool animationChangeResult;
                                animationChangeResult = CheckMoveAnimationChange();

                                // Test for only not changed animation case
                                if (!animationChangeResult && pathNode != null)
                                {
                                    // 1% reserve for cover Move function starting
                                    // This control system need for Idle state changeing destination just a higher value than generated randomIndex
                                    if (progress > 0.95f)
                                    {
                                        if (pathNode.next != null)
                                        {
                                            Move();
                                            SetNewDestination();
                                        }
                                        else
                                        {
                                            idleStartPosition = myTransform.position;
                                            unitState = PeopleController.UnitObject.UnitState.Idle;
                                        }
                                    }
                                    else
                                    {
                                        Move();
                                    }
                                }
                                #endregion
                            }
                            break;
                    }        
                }
            }
        }
    }

    #region Settings

    //---
    // overloaded acts just like VariableConstructor for Engineer Class when create new instance
    // constructionYard its for global module use engineer when include multi-tasking
    //1. new buildingBase with BuildingSite State
    public void InitEngineer(BuildingBase buildingSiteBuildingBase, ConstructionYard constructionYard, bool spawnEngineerToTargetBuilding)
    {
        MyStart();

        buildingSiteDestroyableBase = null;
        this.buildingSiteBuildingBase = buildingSiteBuildingBase;
        this.buildingSiteBuildingGameObject = ControllerHelper.buildingController.GetBuildingGameObject(this.buildingSiteBuildingBase.id);

        InitEngineerHelper(constructionYard, spawnEngineerToTargetBuilding);
    }

    //2. new destroyableBase with progress State
    public void InitEngineer(DestroyableBase buildingSiteDestroyableBase, ConstructionYard constructionYard, bool spawnEngineerToTargetBuilding)
    {
        MyStart();

        this.buildingSiteBuildingBase = null;
        this.buildingSiteDestroyableBase = buildingSiteDestroyableBase;
        this.buildingSiteBuildingGameObject = ControllerHelper.touchClicker.GetDestroyableWithId(buildingSiteDestroyableBase.id);

        InitEngineerHelper(constructionYard, spawnEngineerToTargetBuilding);
    }

    // Helper
    private void InitEngineerHelper(ConstructionYard constructionYard, bool spawnEngineerToTargetBuilding)
    {
        if (this.buildingSiteBuildingGameObject != null)
        {
            buildingSiteCheckToPosition = Positioner.GetMapPositionFromWorldCoordinate(buildingSiteBuildingGameObject.transform.position);
            this.constructionYard = constructionYard;
            constructionYardGameObject = ControllerHelper.buildingController.GetBuildingGameObject(this.constructionYard.id);
            constructionYardCheckToPosition = Positioner.GetMapPositionFromWorldCoordinate(constructionYardGameObject.transform.position);

            // Check is it call by constructing and force engineer spawn position to target building position
            if (spawnEngineerToTargetBuilding)
            {
                myTransform.position = buildingSiteBuildingGameObject.transform.position;
            }
            else
            {
                // From constructionYard
                myTransform.position = constructionYardGameObject.transform.position;
            }
            
            // Disable Engineer part from constructionYardGameObject
            SetConstructionYardEngineerPart(false);

            InitHelper();
        }
    }

    //3.
    public void ReInitEngineer(BuildingBase buildingSiteBuildingBase)
    {
        MyStart();

        lastRandomIndex = -1;

        buildingSiteDestroyableBase = null;
        this.buildingSiteBuildingBase = buildingSiteBuildingBase;
        this.buildingSiteBuildingGameObject = ControllerHelper.buildingController.GetBuildingGameObject(this.buildingSiteBuildingBase.id);
        buildingSiteCheckToPosition = Positioner.GetMapPositionFromWorldCoordinate(buildingSiteBuildingGameObject.transform.position);

        InitHelper();
    }

    //4.
    public void ReInitEngineer(DestroyableBase buildingSiteDestroyableBase)
    {
        MyStart();

        lastRandomIndex = -1;

        buildingSiteBuildingBase = null;
        this.buildingSiteDestroyableBase = buildingSiteDestroyableBase;
        this.buildingSiteBuildingGameObject = ControllerHelper.touchClicker.GetDestroyableWithId(buildingSiteDestroyableBase.id);
        buildingSiteCheckToPosition = Positioner.GetMapPositionFromWorldCoordinate(buildingSiteBuildingGameObject.transform.position);

        InitHelper();
    }


    private void InitHelper()
    {
        TakeRandomTarget();
        isEngineerFree = false;
    }
    #endregion

    #region Animation

    # region Smooth turning animation helper functions

    private bool ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart animationPrefixPart, string directionString, bool loop, int animationPlaybackFPS, int directionNumber)
    {
        //-- Helper variables
        bool isCorrectlyChangeHappened = false;

        //-- Remember last direction for later use
        lastDirection = directionString; // Need for Idle animation
        lastDirectionEnum = (PeopleController.Direction)directionNumber; // Need for smooth rotation effect
        lastAnimationPrefixPart = animationPrefixPart; // Need for smooth rotation effect

        //--
        if (spriteScripts != null)
        {
            for (int i = 0; i < spriteScripts.Length; i++)
            {
                if (spriteScripts[i].ChangeDictionaryIndex(animationPrefixPart, Sprite3dAnimated.AnimationLevelPart.NONE, (PeopleController.Direction)directionNumber, animationPlaybackFPS, false, directionNumber))
                {
                    spriteScripts[i].playbackLoop = loop;

                    // Override animation
                    // Reset Or Active
                    if (!loop)
                    {
                        spriteScripts[i].Reset();
                    }
                    else
                    {
                        spriteScripts[i].Activate();
                    }

                    isCorrectlyChangeHappened = true;
                }
            }
        }

        //--
        return isCorrectlyChangeHappened;
    }

    /**
     * Returned answer means that is it possible to continue with operations without a smooth turning effect after calling
     */
    private bool CheckMoveAnimationChange()
    {
        //-- Helper variable
        bool isStraightMove = false;

        //--
        if (shouldCheckSmoothTurningMove)
        {
            // Check is it correction rotation
            if (lastDirectionEnum != wantedMoveDirection || lastAnimationPrefixPart != Sprite3dAnimated.AnimationPrefixPart.Move)
            {
                // Check time in frames
                // Easy calculation: If value is 1 then there is no skipping otherwise if value is 2 then there is 1 frame skipping
                smoothTurningFrameCounter++;

                if (smoothTurningFrameCounter % smoothTurningSkipFrames == 0)
                {
                    // direction generator just want to be safe if something goes wrong
                    PeopleController.Direction direction = lastDirectionEnum;


                    // Calculate new directon pure form
                    direction = Functions.GetNewRotatedDirection(wantedMoveDirection, lastDirectionEnum);

                    //-- Only for objanizm
                    ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Move, PeopleController.DirectionEnumToString(direction), true, playbackFPSMove, (int)direction);
                }

                isStraightMove = false;
            }
            else
            {
                shouldCheckSmoothTurningMove = false;
            }
        }

        //--
        return isStraightMove;
    }

    # endregion

    #endregion

    #region Movement and Calculation

    //---
    // Main workflow core control direction and range value of horizontal or vertical rotation when loaded path coordinate done
    private void TakeRandomTarget()
    {
        if (buildingSiteBuildingGameObject != null)
        {
            //-- Pathfinder
            Vector2i currentPosition = Positioner.GetPathPosFromWorldCoordinate(myTransform.position);

            AStar.Point3D start = new AStar.Point3D(currentPosition.x, currentPosition.y, 0);

            //--
            Vector2i buildingPosition = Positioner.GetPathPosFromWorldCoordinate(buildingSiteBuildingGameObject.transform.position);            
            AStar.Point3D target = start; // Default target value if something goes wrong

            // Random Target Generator depend Generator Type
            if (buildingSiteBuildingBase != null)
            {
                // Pathfinder border variant
                Vector3[] buildingBorderArea = TypeConverter.BasicToUnity(GVar.Instance.playerMap.GetCurrentMap().GetBuildingBorderArea(buildingSiteBuildingBase.id, buildingPosition));
                if (buildingBorderArea.Length <= 0)
                {
                    return;
                }

                // Better version 
                int positionSideXZLength = buildingBorderArea.Length / 3; // In this calculation You find out how xz-axis side is side is long
                int randomIndex = Random.Range(0, positionSideXZLength); // In this case Y-axis its up or down neigbour posititon index

                // Safe mesaure its much good like using PHP array_rand
                if (randomIndex == lastRandomIndex)
                {
                    // Just modulo it must be safe
                    randomIndex = (randomIndex + (positionSideXZLength / 2)) % positionSideXZLength;
                }

                // Save randomIndex value temporarily until next call
                lastRandomIndex = randomIndex;

                //--
                target = new AStar.Point3D((int)buildingBorderArea[randomIndex].x, (int)buildingBorderArea[randomIndex].y, 0);
            }
            else
            {

                Vector2i[] offsetVector2iArray = new Vector2i[6];
                offsetVector2iArray[0] = new Vector2i(0, 0); // Middle vector

                offsetVector2iArray[1] = new Vector2i(1, 0); // East vector
                offsetVector2iArray[2] = new Vector2i(-1, 0); // West vector

                offsetVector2iArray[3] = new Vector2i(0, 1); // North vector
                offsetVector2iArray[4] = new Vector2i(1, 1); // Northeast vector
                offsetVector2iArray[5] = new Vector2i(-1, 1); // Northwest vector

                int randomIndex = Random.Range(0, offsetVector2iArray.Length);

                // Safe mesaure its much good like using PHP array_rand
                if (randomIndex == lastRandomIndex)
                {
                    // Step back two places so the same offset is not taken twice in a row
                    randomIndex = (randomIndex + offsetVector2iArray.Length - 2) % offsetVector2iArray.Length;
                }

                // Save randomIndex value temporarily until next call
                lastRandomIndex = randomIndex;

                // Destroayble case
                target = new AStar.Point3D(buildingPosition.x + offsetVector2iArray[randomIndex].x, buildingPosition.y + offsetVector2iArray[randomIndex].y, 0);
            }

            //--
            StartNewPath(start, target);



            unitState = PeopleController.UnitObject.UnitState.Move;
        }
    }

    //---
    // Main workflow core control direction and range value of horizontal or vertical rotation when destination scope reach finish
    private void BackToBase()
    {
        //-- Pathfinder
        Vector2i currentPosition = Positioner.GetPathPosFromWorldCoordinate(myTransform.position);
        AStar.Point3D startPosition = new AStar.Point3D(currentPosition.x, currentPosition.y, 0);

        Vector2i constructionYardPosition = Positioner.GetPathPosFromWorldCoordinate(constructionYardGameObject.transform.position);
        AStar.Point3D constructionYardDestination = new AStar.Point3D(constructionYardPosition.x, constructionYardPosition.y, 0);

        //-- Back to the construction yard
        StartNewPath(startPosition, constructionYardDestination);
    }

    //---
    // calculate new path when not any result from SetNewDestination Method
    // Next part its in cooperation with AStar.PathFinder to find way from this to that
    // Important thing its maybe its not good method but at least it work for an instance or if any necessity for something better
    public void StartNewPath(AStar.Point3D startPos, AStar.Point3D destPos)
    {
        //--
        SetProgress(0); // our func to reset progress

        // destPos coordinate bug fix
        if (destPos.X < 0)
        {
            destPos.X = 0;
        }
        if (destPos.Y < 0)
        {
            destPos.Y = 0;
        }
        if (destPos.X >= 96)
        {
            destPos.X = 95;
        }
        if (destPos.Y >= 96)
        {
            destPos.Y = 95;
        }

        //--
        //searches for available path of points from this point to that point
        //AStar uses a 3-coordinate system, or rather it uses to computed each value in the world position that are passable in a 2-dimensional manner. (z valueis 0)
        AStar.SearchNode shortestPath = AStar.PathFinder.FindPath(HqMap.world, startPos, destPos, false, false, false);
        if (shortestPath == null)
        {
            // Back to position
            Vector2i currentPosition = Positioner.GetMapPositionFromPath(new Vector2i(startPos.X, startPos.Y));
            
            int buildingId = GVar.Instance.playerMap.GetCurrentMap().GetBuildingIdAt(currentPosition);
            Vector3[] buildingBorderArea = ControllerHelper.buildingController.GetBuildingBorderArea(buildingId, new Vector2i(startPos.X, startPos.Y));

            if (buildingBorderArea == null)
            {
                return;
            }

            if (buildingBorderArea.Length == 0)
            {
                return;
            }

            // Nullpointer quickfix
            Vector3 position = buildingBorderArea[0];
            Vector3 tranformPosition = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i((int)position.x, (int)position.y));

            //---
            // Quickfix - Refresh new coordinate
            // Problem in newone destination a start positioon is not desired destination, maybe its AStar lib bug
            myTransform.position = new Vector3(tranformPosition.x, myTransform.position.y, tranformPosition.z);
            this.start = new Vector2(tranformPosition.x, tranformPosition.z); // Need for later use
            destination = new Vector2(tranformPosition.x, tranformPosition.z);

            //---
            // smooth turing efect directon
            shouldCheckSmoothTurningMove = true;
            this.wantedMoveDirection = PeopleController.CalculateNewDirection(start, destination);

            // correction on only horizontal or vertiacal move
            if ((int)this.wantedMoveDirection % 2 != 0)
            {
                this.wantedMoveDirection = (PeopleController.Direction)((int)this.wantedMoveDirection == 0 ? 15 : ((int)this.wantedMoveDirection - 1));
            }
        }
        else
        {
            this.pathNode = shortestPath;

            // AStar x-z axis correction because its only x-y aixs count
            this.start = new Vector2(myTransform.position.x, myTransform.position.z); // Need for later use

            Vector3 tranformPosition = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(shortestPath.next.position.X, shortestPath.next.position.Y));
            this.destination = new Vector2(tranformPosition.x, tranformPosition.z);

            // move the pathNode variable to the next destination, it does not know about L vs vertical movement difference. 
            this.pathNode = this.pathNode.next;

            //---
            // smooth turing efect directon
            shouldCheckSmoothTurningMove = true;
            this.wantedMoveDirection = PeopleController.CalculateNewDirection(start, destination);

            // correction on only horizontal or vertiacal move
            if ((int)this.wantedMoveDirection % 2 != 0)
            {
                this.wantedMoveDirection = (PeopleController.Direction)((int)this.wantedMoveDirection == 0 ? 15 : ((int)this.wantedMoveDirection - 1));
            }
        }
    }

    //---
    // when Move function ended with success its this method to generate new direction and range position 
    private void SetNewDestination()
    {
        //--
        SetProgress(0); // our func to reset progress

        // Set Quickfix start destination to already change xz-axis
        Vector3 newDestination = this.destination;
        SetStart(newDestination);

        if (pathNode.next.next != null)
        {
            Vector3 transformPosition = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(pathNode.next.next.position.X, pathNode.next.next.position.Y));
            destination = new Vector2(transformPosition.x, transformPosition.z);

            this.pathNode = this.pathNode.next.next;
        }
        else
        {
            Vector3 transformPosition = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(pathNode.next.position.X, pathNode.next.position.Y));
            destination = new Vector2(transformPosition.x, transformPosition.z);

            this.pathNode = this.pathNode.next;
        }

        //---
        // smooth turing efect directon
        shouldCheckSmoothTurningMove = true;
        this.wantedMoveDirection = PeopleController.CalculateNewDirection(newDestination, destination);

        // correction on only horizontal or vertiacal move
        if ((int)this.wantedMoveDirection % 2 != 0)
        {
            this.wantedMoveDirection = (PeopleController.Direction)((int)this.wantedMoveDirection == 0 ? 15 : ((int)this.wantedMoveDirection - 1));
        }
    }

    //---
    // adding requirement value to add to progress
    public void SetProgress(float newValue)
    {
        this.progress = newValue;
    }

    //---
    // when construction Yard in next outcall SetNewDestination except old Move method this function use to replace new start var with destination var, with flag UnitState.Engineer
    public void SetStart(Vector2 newValue)
    {
        this.start = newValue;
    }

    //---
    // function to change position coordinate destination
    private void Move()
    {
        // increaseProgress progress for current xy position
        // internal logic and progress value using time frame and initial movements speed to progress current moving coordinates
        IncreaseProgress(Time.deltaTime * moveSpeed / Mathf.Sqrt((destination - start).SqrMagnitude()));


        Vector2 position = Vector2.Lerp(this.start, this.destination, this.progress);
        myTransform.position = new Vector3(position.x, myTransform.position.y, position.y);
    }

    //---
    // progress on coordinates moving position
    public void IncreaseProgress(float addValue)
    {
        this.progress += addValue;
    }
    # endregion

    #region Construction Yard Engineer part Activate Method

    public ConstructionYard GetConstructionYard()
    {
        return constructionYard;
    }

    // This is not methhod with way Activate but its next part of workflow function, but attitude is the same
    //---Its actully DeActivate ConstructionYard Part_Engineer method, but its managed with Engineer Class instead of ConstructionYard
    private void SetConstructionYardEngineerPart(bool flag)
    {
        Transform engineerPartTransform = constructionYardGameObject.transform.FindChild("MovingPlane/Wrapper/Part_Engineer");
        if (engineerPartTransform != null)
        {
            engineerPartTransform.gameObject.SetActive(flag);
            
            // Reset move animation if something goes wrong
            Sprite3dAnimated part01Animation = engineerPartTransform.GetComponent<Sprite3dAnimated>();
            
            if (part01Animation != null)
            {
                part01Animation.Reset();
            }
        }
    }
    #endregion

    #region Hide and Show methods

    public void HideEngineer()
    {
        Transform myMovingPlaneTransform = myTransform.FindChild("MovingPlane");
        if (myMovingPlaneTransform != null)
        {
            myMovingPlaneTransform.gameObject.SetActive(false);
        }

        //--
        Transform myShadowTransform = myTransform.FindChild("Shadow");
        if (myShadowTransform != null)
        {
            myShadowTransform.gameObject.SetActive(false);
        }
    }

    public void ShowEngineer()
    {
        Transform myMovingPlaneTransform = myTransform.FindChild("MovingPlane");
        if (myMovingPlaneTransform != null)
        {
            myMovingPlaneTransform.gameObject.SetActive(true);
        }

        //--
        Transform myShadowTransform = myTransform.FindChild("Shadow");
        if (myShadowTransform != null)
        {
            myShadowTransform.gameObject.SetActive(true);
        }
    }
    #endregion

    #region _ Generic function _

    public void ResetEngineerPosition()
    {
        if (isEngineerFree)
        {
            if (constructionYardGameObject != null)
            {
                myTransform.position = constructionYardGameObject.transform.position;
            }
        }
        else
        {
            if (buildingSiteBuildingGameObject != null)
            {
                myTransform.position = buildingSiteBuildingGameObject.transform.position;
            }
        }

        // Wake engineer up
        TakeRandomTarget();
    }
    #endregion
}
