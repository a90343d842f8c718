/*
 * Holds one chat message with its player id, alliance id and timestamp; the constructor leaves
 * donateButtonDisabled false.
 */
using System;
using UnityEngine;

public class ChatMessageContents
{
	public long playerId;
	public long allianceId;
	public ChatMessage message;
	public DateTime timeStamp;
	public bool donateButtonDisabled;

	public ChatMessageContents (long playerId, long allianceId, ChatMessage message, DateTime timeStamp)
	{
		this.playerId = playerId;
		this.allianceId = allianceId;
		this.message = message;
		this.timeStamp = timeStamp;
	}
}
