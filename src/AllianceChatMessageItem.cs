using System;

/// <summary>
/// One alliance chat message with the time the server stamped on it.
/// </summary>
public class AllianceChatMessageItem {
	public ChatMessage message;
	public DateTime timeStamp;

	public AllianceChatMessageItem(ChatMessage message, DateTime timeStamp) {
		this.message = message;
		this.timeStamp = timeStamp;
	}
}
