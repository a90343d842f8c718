/*
 * Records battle commands against a physics-step counter and later replays them at the same steps.
 * For recording, StartRecording stores the ReplayObject, FixedUpdate advances
 * fixedUpdateFrameCounter every step, and TakeCommand stamps each command with the current count.
 * For playback, StartReplay sorts the commands by id. FixedUpdate then centres the camera on the
 * first Deploy or BattleCard, runs every earlier command at once, waits out a short start delay,
 * and hands each command to DoCommand when the counter reaches its frame. Periodic ValidityCheck
 * commands carry the destroyed percentage, so IsReplayOk can report whether playback stayed close
 * to the recording.
 */
using System.Collections.Generic;
using UnityEngine;


public class Replay : MonoBehaviour{
	/// <summary>
	/// Recording and playback are exclusive in FixedUpdate: when both flags are set, only recording
	/// advances the counter.
	/// </summary>
	private bool isRecordActive = false;
	private bool isPlayerActive = false;
	/// <summary>
	/// The first flag is set once the leading commands have been run in one step. The camera flag
	/// below it makes the camera centring happen only for the first Deploy or BattleCard found.
	/// </summary>
	private bool isPlayerStartFastForwardDone = false;
	private bool isPlayerStartFastForwardForceCameraDone = false;
	/// <summary>
	/// Both delays count down together in FixedUpdate game time from the first playback step. The
	/// fast-forward runs after 0.2 s. Until 2.0 s the frame counter stays at the frame of the first
	/// Deploy or BattleCard.
	/// </summary>
	private float cooldownToStartReplayPlayerFastForward = 0.2f;
	private float cooldownToStartReplayPlayer = 2.0f;
	
	/// <summary>
	/// Physics steps since recording began, or the replay position during playback; commands are
	/// matched against it by exact equality.
	/// </summary>
	private int fixedUpdateFrameCounter = 0;
	private ReplayObject replayObject = null;
	/// <summary>
	/// Position in replayCommands of the next command to play.
	/// </summary>
	private int commandIndex = 0;

	private List<string> tempReplayDebuggerItemList = null;
	private bool isTempReplayDebuggerItemListSaved = false;
	public static bool useReplayDebug = false;
	
	/// <summary>
	/// A check is recorded whenever the counter is a multiple of this value, e.g. at steps 0, 250,
	/// 500 with the default.
	/// </summary>
	public int validityCheckFixedUpdateFrame = 250;

	/// <summary>
	/// Time.timeScale values that ChangeReplaySpeed cycles through.
	/// </summary>
	private int replaySpeedNormal = 1;
	private int replaySpeedMedium = 2;
	private int replaySpeedFast = 4;
	
	/// <summary>
	/// Result of the most recent validity comparison during playback; it stays true until a check
	/// drifts too far.
	/// </summary>
	private bool isReplayOkFlag = true;
	
	// Use this for initialization
	void Awake () {
		isReplayOkFlag = true;
		
		// Removes the component unless some kind of battle is starting or the map is in replay
		// mode, so no recording or playback happens elsewhere.
		if(!GVar.Instance.goingToBattle && !GVar.Instance.goingToWarBattle && !GVar.Instance.goingToRevengeBattle && GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
		{
			Destroy(base.gameObject.GetComponent<Replay>());
			return;
		}
	}
	
	void FixedUpdate(){
		//Record only active when battling and mode == enemy
		if(ControllerHelper.replay.GetFixedUpdateFrameCounter()%ControllerHelper.replay.GetValidityCheckFixedUpdateFrame() == 0){
			if(GVar.Instance.battleController.currentBattleState == BattleController.BattleState.Started && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq){
				// Stored as the destroyed percentage times 100, truncated to an int.
				int test = (int)(GVar.Instance.battleController.buildingsDestroyedPercentage*100);
				ReplayObject.ReplayCommandParameters replayCommandParameters = new ReplayObject.ReplayCommandParameters(test);
				ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.ValidityCheck, replayCommandParameters);
			}
		}
		
		if(isRecordActive){
			fixedUpdateFrameCounter ++;
		}else if(isPlayerActive){
			if(!isPlayerStartFastForwardDone){
				// Scans for the first Deploy or BattleCard and centres the camera there, so the
				// view starts where the first action happens. The flag is set even when the camera
				// component is missing, so a successful search happens once.
				if(!isPlayerStartFastForwardForceCameraDone){
					//foce camera pre setting
					for(int i = 0; i < replayObject.replayCommands.Count - 1; i ++){
						if(replayObject.replayCommands[i].commandType == ReplayObject.ReplayCommandType.Deploy ||
						   replayObject.replayCommands[i].commandType == ReplayObject.ReplayCommandType.BattleCard)
						{
							isPlayerStartFastForwardForceCameraDone = true;
							IsometricCameraJalvovik cameraDestinationObject = ControllerHelper.mainCamera.transform.parent.GetComponent<IsometricCameraJalvovik>() as IsometricCameraJalvovik;
							if(cameraDestinationObject != null){
								if(replayObject.replayCommands[i].commandType == ReplayObject.ReplayCommandType.Deploy){
									cameraDestinationObject.ForceCentralizeToPosition(
										Positioner.GetWorldCoordinateFromMapPosition(
											replayObject.replayCommands[i].commandParameters.GetDeployMapposition()),
											0.0f,
											false);
								}else if(replayObject.replayCommands[i].commandType == ReplayObject.ReplayCommandType.BattleCard){
									cameraDestinationObject.ForceCentralizeToPosition(
										new Vector3(
											replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionX(),
											replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionY(),
											replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionZ()),
										0.0f,
										false);
								}
							}
							break;
						}
					}
				}
				
				// Fast-forward: commands before the first Deploy or BattleCard are executed in a
				// single step. E.g. with commands A@0, B@0, C@5, Deploy@40, Move@60, A to C run
				// here and commandIndex ends at the Deploy's id. The counter ends at 40, so the
				// Deploy waits for normal playback.
				cooldownToStartReplayPlayerFastForward -= Time.deltaTime;
				if(cooldownToStartReplayPlayerFastForward <= 0.0f){
					//fast forwarding
					for(int i = 0; i < replayObject.replayCommands.Count - 1; i ++){
						if(replayObject.replayCommands[i].commandType == ReplayObject.ReplayCommandType.Deploy ||
						   replayObject.replayCommands[i].commandType == ReplayObject.ReplayCommandType.BattleCard)
						{
							// Uses the command id as the list index, so ids are expected to run 0,
							// 1, 2, … in the order StartReplay sorts them.
							commandIndex = replayObject.replayCommands[i].commandId;
							fixedUpdateFrameCounter = replayObject.replayCommands[i].fixedFrameNumber;
							
							isPlayerStartFastForwardDone = true;
							break;
						}
						DoCommand(i);
						commandIndex ++;
						// Moving the counter to the next command's frame keeps the counter and
						// commandIndex in step for when normal playback takes over.
						fixedUpdateFrameCounter = replayObject.replayCommands[i+1].fixedFrameNumber;
					}
					// Marked done even when no Deploy or BattleCard exists, so the fast-forward
					// runs at most once.
					isPlayerStartFastForwardDone = true;
				}
			}
			
			// Normal playback: when the next command's frame equals the counter, every following
			// command with that same frame runs in this step. E.g. frames 40, 40, 41 with counter
			// 40 run the first two, leave commandIndex at the third and move the counter to 41.
			cooldownToStartReplayPlayer -= Time.deltaTime;
			if(cooldownToStartReplayPlayer <= 0.0f){
				if(replayObject.replayCommands.Count > commandIndex){
					if(replayObject.replayCommands[commandIndex].fixedFrameNumber == fixedUpdateFrameCounter){
						for(int i = commandIndex; i < replayObject.replayCommands.Count; i ++){
							if(replayObject.replayCommands[i].fixedFrameNumber == fixedUpdateFrameCounter){
								DoCommand(i);
								commandIndex ++;
							}else{
								break;
							}
						}
					}
				}
				
				// Advances only after the start delay, so the counter holds at the fast-forward
				// frame until then.
				fixedUpdateFrameCounter ++;
			}
		}
	}
	
	/// <summary>
	/// Dispatches one command to the controller that reproduces it. Several cases read
	/// touch-clicker state restored by earlier Set commands, so commands must run in their recorded
	/// order.
	/// </summary>
	private void DoCommand(int i){
		int targetEnemyId;
		PeopleController.UnitObject unitObject;
		int targetEnemyBuildingId;
		
		switch(replayObject.replayCommands[i].commandType){
			case ReplayObject.ReplayCommandType.InitBuildingControllerRandomSeed:
				ControllerHelper.buildingController.InitBattleRandom(replayObject.replayCommands[i].commandParameters.GetBattleRandomSeed());
				break;
			case ReplayObject.ReplayCommandType.InitBuildingControllerBuildingObjectsRandomSeed:
				ControllerHelper.buildingController.InitBuildingObjectsBattleRandom();
				break;
			case ReplayObject.ReplayCommandType.InitPeopleControllerRandomSeed:
				ControllerHelper.peopleController.InitBattleRandom(replayObject.replayCommands[i].commandParameters.GetBattleRandomSeed());
				break;
			case ReplayObject.ReplayCommandType.InitPeopleControllerEnemyUnitsBattleRandomForSeedRandom:
				PeopleController.InitEnemyUnitsBattleRandomForSeedRandom(replayObject.replayCommands[i].commandParameters.GetBattleRandomSeed());
				break;
			case ReplayObject.ReplayCommandType.InitProjectileControllerRandomSeed:
				ControllerHelper.projectileController.InitBattleRandom(replayObject.replayCommands[i].commandParameters.GetBattleRandomSeed());
				break;
			case ReplayObject.ReplayCommandType.Deploy:
				ControllerHelper.peopleController.DeployUnitSlot(
					replayObject.replayCommands[i].commandParameters.GetDeploySlotNumber(),
					replayObject.replayCommands[i].commandParameters.GetDeployMapposition());
				break;
			case ReplayObject.ReplayCommandType.SetUnitSlotDeployed:
				GVar.Instance.replayPlayerBase.SetUnitSlotDeployed(
					replayObject.replayCommands[i].commandParameters.GetUnitSlotDeployed());
				break;
			case ReplayObject.ReplayCommandType.SetRequestUnitSlotDeployed:
				GVar.Instance.replayPlayerBase.SetRequestUnitSlotDeployed();
				break;
			case ReplayObject.ReplayCommandType.SetCurrentUnitSlotNumber:
				ControllerHelper.touchClicker.SetCurrentUnitSlotNumber(
					replayObject.replayCommands[i].commandParameters.GetCurrentUnitSlotNumber());
				break;
			case ReplayObject.ReplayCommandType.ResetCurrentUnitSlotNumbers:
				ControllerHelper.touchClicker.ResetCurrentUnitSlotNumbers();
				break;
			case ReplayObject.ReplayCommandType.SetCurrentUnitSlotNumbers:
				ControllerHelper.touchClicker.SetCurrentUnitSlotNumbers(
					replayObject.replayCommands[i].commandParameters.GetCurrentUnitSlotNumbers());
				break;
			case ReplayObject.ReplayCommandType.SetIsUnitSlotSelectedByDoubleClick:
				ControllerHelper.touchClicker.SetIsUnitSlotSelectedByDoubleClick(
					replayObject.replayCommands[i].commandParameters.GetIsUnitSelectedByDoubleClick());
				break;
			case ReplayObject.ReplayCommandType.SetIsUnitSlotSelectedByMultiSelect:
				ControllerHelper.touchClicker.SetIsUnitSlotSelectedByMultiSelecting(
					replayObject.replayCommands[i].commandParameters.GetIsUnitSelectedByMultiSelecting());
				break;
			case ReplayObject.ReplayCommandType.NewUnitTypesAtBattleStart:
				ControllerHelper.touchClicker.NewUnitTypesAtBattleStart();
				break;
			case ReplayObject.ReplayCommandType.AddUnitTypeToUnitTypesAtBattleStart:
				ControllerHelper.touchClicker.AddUnitTypeToUnitTypesAtBattleStart(
					replayObject.replayCommands[i].commandParameters.GetUnitTypeAtBattleStart());
				break;
			case ReplayObject.ReplayCommandType.Move:
				ControllerHelper.touchClicker.MoveUnits(
					replayObject.replayCommands[i].commandParameters.GetMoveMapPosition());
				break;
			case ReplayObject.ReplayCommandType.AttackToUnit:
				// A target unit that no longer exists is skipped without effect.
				targetEnemyId = replayObject.replayCommands[i].commandParameters.GetEnemyUnitId();
				unitObject = ControllerHelper.peopleController.GetEnemyUnitObject(targetEnemyId);
				if(unitObject != null){
					// The fourth argument is true when units were selected by multi-select or by
					// double click; the fifth is true only for multi-select.
					ControllerHelper.peopleController.SetNewShootingTargetUnit(
						unitObject.GetUnitGameObject(),
						unitObject,
						ControllerHelper.touchClicker.GetCurrentUnitSlotNumber(),
						ControllerHelper.touchClicker.IsUnitSelectedByMultiSelecting()?
							true:
							ControllerHelper.touchClicker.IsUnitSlotSelectedByDoubleClick()?
								true:
								false,
						ControllerHelper.touchClicker.IsUnitSelectedByMultiSelecting()?
							true:
							false);
				}
				break;
			case ReplayObject.ReplayCommandType.AttackToBuilding:
				targetEnemyBuildingId = replayObject.replayCommands[i].commandParameters.GetEnemyBuildingId();
				ControllerHelper.peopleController.SetNewShootingTarget(
					ControllerHelper.buildingController.GetBuildingGameObject(targetEnemyBuildingId),
					ControllerHelper.buildingController.GetBuildingBase(targetEnemyBuildingId),
					ControllerHelper.touchClicker.GetCurrentUnitSlotNumber(),
					replayObject.replayCommands[i].commandParameters.GetEnemyBuildingMapPosition(),
					ControllerHelper.touchClicker.IsUnitSelectedByMultiSelecting()?
						true:
						ControllerHelper.touchClicker.IsUnitSlotSelectedByDoubleClick()?
							true:
							false,
					ControllerHelper.touchClicker.IsUnitSelectedByMultiSelecting()?
						true:
						false);
				break;
			case ReplayObject.ReplayCommandType.BattleCard:
				// Each card type calls its building-controller method with the recorded hit
				// position. Assault, Medic, Armour and Speed also pass the recorded effect
				// position. Other card types do nothing.
				switch(replayObject.replayCommands[i].commandParameters.GetBattleCardType()){
					case BattleCardBase.CardType.ArtilleryStrike:
						ControllerHelper.buildingController.BattleCardArtilleryStrike(
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionZ()));
						break;
					case BattleCardBase.CardType.Assault:
						ControllerHelper.buildingController.BattleCardAssault(
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionZ()),
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionZ()));
						break;
					case BattleCardBase.CardType.Medic:
						ControllerHelper.buildingController.BattleCardMedic(
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionZ()),
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionZ()));
						break;
					case BattleCardBase.CardType.EMP:
						ControllerHelper.buildingController.BattleCardEMP(
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionZ()));
						break;
					case BattleCardBase.CardType.Armour:
						ControllerHelper.buildingController.BattleCardArmour(
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionZ()),
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionZ()));
						break;
					case BattleCardBase.CardType.Speed:
						ControllerHelper.buildingController.BattleCardSpeed(
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionZ()),
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardEffectPositionZ()));
						break;
					case BattleCardBase.CardType.Nuke:
						ControllerHelper.buildingController.BattleCardNuke(
							new Vector3(
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionX(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionY(),
								replayObject.replayCommands[i].commandParameters.GetBattleCardHitPositionZ()));
						break;
				}
				break;
			// Ends both controllers and marks the battle state as ended.
			case ReplayObject.ReplayCommandType.EndReplay:
				ControllerHelper.peopleController.EndBattle();
				ControllerHelper.buildingController.EndBattle();
				GVar.Instance.battleController.currentBattleState = BattleController.BattleState.Ended;
				break;
			// Compares the recorded destroyed percentage with the current one; see
			// ValidityCheckForReplay.
			case ReplayObject.ReplayCommandType.ValidityCheck:
				ControllerHelper.replay.ValidityCheckForReplay(
							replayObject.replayCommands[i].commandParameters.GetDestroyedAmount());
				break;
		}
	}
	
	/// <summary>
	/// Counting continues from the current counter value, and later TakeCommand calls go into this
	/// ReplayObject; a null argument changes nothing. With useReplayDebug on, a fresh debug list is
	/// attached for SetNewReplayDebuggerItem.
	/// </summary>
	public void StartRecording(ReplayObject replayObject){
		if(replayObject != null){
			isRecordActive = true;
			
			this.replayObject = replayObject;
			
			if(useReplayDebug){
				this.replayObject.replayDebugger = new ReplayDebugger();
				this.replayObject.replayDebugger.debugList = new List<ReplayDebugger.ReplayDebugItem>();
			}
		}
	}
	/// <summary>
	/// Does nothing until StartRecording or StartReplay has set a ReplayObject; otherwise the
	/// command is stored with the current step count.
	/// </summary>
	public void TakeCommand(ReplayObject.ReplayCommandType commandType, ReplayObject.ReplayCommandParameters commandParameters){
		if(replayObject != null){
			replayObject.NewCommand(fixedUpdateFrameCounter, commandType, commandParameters);
		}
	}
	
	/// <summary>
	/// Sorting by commandId restores the recorded order before FixedUpdate walks the list by index;
	/// a null argument changes nothing.
	/// </summary>
	public void StartReplay(ReplayObject replayObject){
		if(replayObject != null){
			isPlayerActive = true;
			
			this.replayObject = replayObject;
			this.replayObject.replayCommands.Sort((a, b) => a.commandId.CompareTo(b.commandId));
			
			if(useReplayDebug){
				this.replayObject.replayDebuggerForPlayReplay = new ReplayDebugger();
				this.replayObject.replayDebuggerForPlayReplay.debugList = new List<ReplayDebugger.ReplayDebugItem>();
			}
		}
	}
	
	public int GetFixedUpdateFrameCounter(){
		return fixedUpdateFrameCounter;
	}
	
	public int GetValidityCheckFixedUpdateFrame(){
		return validityCheckFixedUpdateFrame;
	}
	
	/// <summary>
	/// On an enemy base, items go to the recording debugger and are also sent over the network when
	/// loadFromNet is set. In replay mode they go to the playback debugger. Either way, the
	/// matching Start call must have run with useReplayDebug on, so that the debugger exists.
	/// </summary>
	public void SetNewReplayDebuggerItem(string item){
		
		if(useReplayDebug){
			if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq){
				replayObject.replayDebugger.NewDebugItem(item);
				
				if(GVar.Instance.loadFromNet){
					NetClient.sendReplayDebugMessage(item);
				}
				
			}else if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq){
				replayObject.replayDebuggerForPlayReplay.NewDebugItem(item);
			}
		}
	}
	
	private void TempReplayDebuggerListHelper(string item){
		if(tempReplayDebuggerItemList == null){
			tempReplayDebuggerItemList = new List<string>();
		}
		tempReplayDebuggerItemList.Add(item);
	}
	
	public bool IsPlayerActive(){
		return isPlayerActive;
	}
	
	/// <summary>
	/// Cycles the time scale 1, 2, 4, then back to 1, only in replay mode; any other current scale
	/// resets to 1.
	/// </summary>
	public void ChangeReplaySpeed(){
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq){
			if(Time.timeScale == replaySpeedNormal){
				Time.timeScale = replaySpeedMedium;
			}else if(Time.timeScale == replaySpeedMedium){
				Time.timeScale = replaySpeedFast;
			}else{
				Time.timeScale = replaySpeedNormal;
			}
		}
	}
	
	public void ResetSpeed(){
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Scales the current destroyed percentage the same way as the recording and allows a drift of
	/// up to 5 in that unit. E.g. recorded 4230 against 4236 differs by 6 and marks the replay bad,
	/// while 4234 would mark it good again, since each check overwrites the flag.
	/// </summary>
	public void ValidityCheckForReplay(int originalDestroyedPercentage){
		int test = (int)(GVar.Instance.battleController.buildingsDestroyedPercentage*100);
		
		if(Mathf.Abs(originalDestroyedPercentage - test) > 5){
			isReplayOkFlag = false;
		}else{
			isReplayOkFlag = true;
		}
	}
	
	public bool IsReplayOk(){
		return isReplayOkFlag;
	}
}
