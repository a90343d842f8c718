/*
 * Queues timed events in an unordered list and caches the index of the one that finishes first,
 * which is -1 when the list is empty. Every method that changes the list recomputes that index, so
 * writing to the public eventList directly leaves it out of date. Callers call
 * CheckListAndProcessHappenedEvents with the current time. It fires overdue events earliest first,
 * removes them, and notifies subscribers through private events. Building and removal notices skip
 * the queue and go through DoInstantEvent. ClearListenersOnInGameGUIDestroy drops every subscriber
 * at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameEventSystem
{
    public List<GameEvent> eventList = new List<GameEvent>();
    public int firstEventToCompleteIndex = -1;

    //Listeners subscribe to the system and get called when the matching event triggers.

    #region System Events
    private event BuildingLevelIncreaseHandler buildingLevelIncreaseHandler;
    private event BuildingBuildHandler buildingBuildHandler;
    private event BoostEndedHandler boostEndedHandler;
    private event DestroyableRemovedHandler destroyableRemovedHandler;
    private event UnitTrainingCompletedHandler unitTrainingCompletedHandler;
    private event CardDevelopCompletedHandler cardDevelopCompletedHandler;
    #endregion

    public void AddEvent(GameEvent newEvent)
    {
        eventList.Add(newEvent);

        //New events can have a lower completion time. We need to update the index of the first event to complete.
        UpdateFirstEventToCompleteIndex();
    }

    /// <summary>
    /// Handles one overdue event per call and then recurses, so every event whose completion time
    /// is strictly earlier than currentTime fires, earliest first. An event ending exactly at
    /// currentTime waits for a later call. The callback runs before the event is removed.
    /// </summary>
    public void CheckListAndProcessHappenedEvents(DateTime currentTime)
    {
        //Make sure list is not empty. In that case, don't waste time.
        if (firstEventToCompleteIndex < 0)
        {
            return;
        }

        if (eventList[firstEventToCompleteIndex].completionTime < currentTime)
        {
            DoCallbackFor(eventList[firstEventToCompleteIndex].eventType, currentTime, eventList[firstEventToCompleteIndex].buildingId);

            eventList.RemoveAt(firstEventToCompleteIndex);
            UpdateFirstEventToCompleteIndex();

            CheckListAndProcessHappenedEvents(currentTime);
        }
    }

    public void RemoveEvent(GameEvent eventToRemove)
    {
		RemoveEvent(eventToRemove.eventType, eventToRemove.completionTime);
    }
    
    /// <summary>
    /// Only the type and completion time are matched, so buildingId is ignored. Only the first
    /// match is removed.
    /// </summary>
    public void RemoveEvent(GameEventType typeToRemove, DateTime endTime) {
		
		int indexToRemove = -1;
        for (int i = 0; i < eventList.Count; i++)
        {
            if (eventList[i].eventType == typeToRemove) {
				if (eventList[i].completionTime == endTime) {
					indexToRemove = i;
					break;
				}
			}
		}
		
		if (indexToRemove > -1) {
			eventList.RemoveAt(indexToRemove);
            UpdateFirstEventToCompleteIndex();
        }
	}
		

    /// <summary>
    /// Every Training event ending at oldEndTime is moved to newEndTime. List&lt;T&gt; returns
    /// struct copies, so each event is rebuilt and written back.
    /// </summary>
    public void ResetTrainingCompleteTime(DateTime oldEndTime, DateTime newEndTime)
    {
		for (int i = 0; i < eventList.Count; i++) {
			if (eventList[i].eventType == GameEventType.Training) {
				if (eventList[i].completionTime == oldEndTime) {
					GameEvent newEvent = new GameEvent(eventList[i]);
					newEvent.completionTime = newEndTime;
					eventList[i] = newEvent;
				}
			}
		}
		UpdateFirstEventToCompleteIndex();
    }

    public void ResetDevelopCompleteTime(DateTime oldEndTime, DateTime newEndTime)
    {
        for (int i = 0; i < eventList.Count; i++)
        {
            if (eventList[i].eventType == GameEventType.Development)
            {
                if (eventList[i].completionTime == oldEndTime)
                {
                    GameEvent newEvent = new GameEvent(eventList[i]);
                    newEvent.completionTime = newEndTime;
                    eventList[i] = newEvent;
                }
            }
        }
        UpdateFirstEventToCompleteIndex();
    }

    /// <summary>
    /// Runs a linear scan for the minimum completion time. Because the comparison is strict, ties
    /// go to the lowest index.
    /// </summary>
    private void UpdateFirstEventToCompleteIndex()
    {
        if (eventList.Count < 1)
        {
            firstEventToCompleteIndex = -1;
            return;
        }

        DateTime firstEventEndTimeCandidate = eventList[0].completionTime;
        firstEventToCompleteIndex = 0;

        for (int i = 1; i < eventList.Count; i++)
        {
            if (eventList[i].completionTime < firstEventEndTimeCandidate)
            {
                firstEventEndTimeCandidate = eventList[i].completionTime;
                firstEventToCompleteIndex = i;
            }
        }
    }

    #region Do Events
	
    /// <summary>
    /// For Training and Development, the current base first updates its own state, and then
    /// listeners get the event's buildingId. Other event types are ignored here.
    /// </summary>
    private void DoCallbackFor(GameEventType eventType, DateTime currenTime, int id)
    {
        switch (eventType)
        {
            case GameEventType.Training:
                GVar.Instance.GetCurrentBase().CheckIfTrainingIsDoneAndUpdateIfNeeded(currenTime);
                if (unitTrainingCompletedHandler != null) {
                    unitTrainingCompletedHandler(id);
                }
                break;
            case GameEventType.Development:
                GVar.Instance.GetCurrentBase().CheckIfDevelopmentIsDoneAndUpdateIfNeeded(currenTime);
                if (cardDevelopCompletedHandler != null) {
                    cardDevelopCompletedHandler(id);
                }
                break;
			case GameEventType.BoostEnded:
                if (boostEndedHandler != null) {
                    boostEndedHandler(id);
                }
				break;
        }
    }

    /// <summary>
    /// Notifies the matching listeners at once with additionalParameter. Nothing is queued.
    /// </summary>
    public void DoInstantEvent(GameEventType eventType, int additionalParameter)
    {
        switch (eventType)
        {
            case GameEventType.BuildingUpgrade:
                if (buildingLevelIncreaseHandler != null) {
                    buildingLevelIncreaseHandler(additionalParameter);
                }
                break;
            case GameEventType.BuildingBuild:
                if (buildingBuildHandler != null) {
                    buildingBuildHandler(additionalParameter);
                }
				break;
			case GameEventType.DestroyableRemoved:
                if (destroyableRemovedHandler != null) {
    				destroyableRemovedHandler(additionalParameter);
                }
                break;
        }
    }
    #endregion

    #region System Listener List
    public void AddListenerForBuildingLevelIncrease(BuildingLevelIncreaseHandler addedBuildingLevelIncreaseHandler)
    {
        buildingLevelIncreaseHandler += addedBuildingLevelIncreaseHandler;
    }

    public void RemoveListenerFromBuildingLevelIncrease(BuildingLevelIncreaseHandler removedBuildingLevelIncreaseHandler)
    {
        buildingLevelIncreaseHandler -= removedBuildingLevelIncreaseHandler;
    }

    public void AddListenerForBuildingBuilt(BuildingBuildHandler addedBuildingBuildHandler)
    {
        buildingBuildHandler += addedBuildingBuildHandler;
    }

    public void RemoveListenerFromBuildingBuilt(BuildingBuildHandler removedBuildingBuildHandler)
    {
        buildingBuildHandler -= removedBuildingBuildHandler;
    }

    public void AddListenerForBoostEnded(BoostEndedHandler addedBoostEndedHandler)
    {
        boostEndedHandler += addedBoostEndedHandler;
    }

    public void RemoveListenerFromBoostEnded(BoostEndedHandler removedBoostEndedHandler)
    {
        boostEndedHandler -= removedBoostEndedHandler;
    }

    public void AddListenerForDestroyableRemoved(DestroyableRemovedHandler addedDestroyableRemovedHandler)
    {
        destroyableRemovedHandler += addedDestroyableRemovedHandler;
    }

    public void RemoveListenerFromDestroyableRemoved(DestroyableRemovedHandler removedDestroyableRemovedHandler)
    {
        destroyableRemovedHandler -= removedDestroyableRemovedHandler;
    }
	
	public void AddListenerForUnitTrainingCompleted(UnitTrainingCompletedHandler addedUnitTrainingCompletedHandler) {
		unitTrainingCompletedHandler += addedUnitTrainingCompletedHandler;
	}

	public void RemoveListenerFromUnitTrainingCompleted(UnitTrainingCompletedHandler removedUnitTrainingCompletedHandler) {
		unitTrainingCompletedHandler -= removedUnitTrainingCompletedHandler;
	}
	
    public void AddListenerForCardDevelopCompletedHandler(CardDevelopCompletedHandler addedCardDevelopCompletedHandler)
    {
    	cardDevelopCompletedHandler += addedCardDevelopCompletedHandler;
    }
    
    public void RemoveListenerFromCardDevelopCompletedHandler(CardDevelopCompletedHandler removedCardDevelopCompletedHandler)
    {
        cardDevelopCompletedHandler -= removedCardDevelopCompletedHandler;
    }

	public void ClearListenersOnInGameGUIDestroy() {
		buildingLevelIncreaseHandler = null;
        buildingBuildHandler = null;
        boostEndedHandler = null;
        destroyableRemovedHandler = null;
        unitTrainingCompletedHandler = null;
        cardDevelopCompletedHandler = null;
	}
    #endregion
}
