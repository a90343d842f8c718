using System;
using ProtoBuf;

/// <summary>
/// An alliance leader's action on a member; a promotion carries the member's new status.
/// </summary>
[ProtoContract]
public class AllianceAction {

	public const byte ACTION_TYPE_ALLIANCE_PROMOTION = 1;

	/// <summary>
	/// A member's alliance status, as the user's allianceStatus byte holds it.
	/// </summary>
	public enum PromotionStatusType : byte {
		Member,
		Officer,
		Leader
	}

	[ProtoMember(1)]
	public long targetUserId;
	[ProtoMember(2)]
	public byte actionType;
	[ProtoMember(3)]
	public byte newStatus;
	[ProtoMember(4)]
	public DateTime timestamp;

	public AllianceAction() {
	}

	public AllianceAction(long targetUserId, byte actionType, DateTime timestamp) {
		this.targetUserId = targetUserId;
		this.actionType = actionType;
		this.timestamp = timestamp;
	}

	public AllianceAction(long targetUserId, byte actionType, byte newStatus, DateTime timestamp) {
		this.targetUserId = targetUserId;
		this.actionType = actionType;
		this.newStatus = newStatus;
		this.timestamp = timestamp;
	}
}
