/*
 * Holds one scheduled game event: its type, when it finishes, and an optional building id, which
 * is -1 when the event is not tied to a building.
 */
using UnityEngine;
using System;

public struct GameEvent
{
    public GameEventType eventType;

    public DateTime completionTime;

    public int buildingId; //For buildings, we need the building ID

    public GameEvent(GameEventType gameEventType, DateTime endTime)
    {
        eventType = gameEventType;
        completionTime = endTime;
        buildingId = -1;
    }
    public GameEvent(GameEventType gameEventType, DateTime endTime, int id)
    {
        eventType = gameEventType;
        completionTime = endTime;
        buildingId = id;
    }
    /// <summary>
    /// Copies all three fields. GameEventSystem uses this to rebuild an event with a new completion
    /// time.
    /// </summary>
    public GameEvent(GameEvent oldEvent)
    {
        eventType = oldEvent.eventType;
        completionTime = oldEvent.completionTime;
        buildingId = oldEvent.buildingId;
    }
}
