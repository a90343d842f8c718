using System;
using ProtoBuf;

/// <summary>
/// An alliance war: the alliances with their scores and flags, the league, the war's times, the
/// last attacks ("allianceId,ticks") and the player scores ("userId,allianceId,ticks,score,...").
/// Sent as a request with only the war id set.
/// </summary>
[ProtoContract]
public class GetWarInfo {
	[ProtoMember(1)]
	public int warId;
	[ProtoMember(2)]
	public long[] allianceIds;
	[ProtoMember(3)]
	public string[] allianceNames;
	[ProtoMember(4)]
	public int[] allianceScores;
	[ProtoMember(5)]
	public int league;
	[ProtoMember(6)]
	public short[] allianceFlagBanners;
	[ProtoMember(7)]
	public short[] allianceFlagFrames;
	[ProtoMember(8)]
	public DateTime currentWarEndTime;
	[ProtoMember(9)]
	public DateTime nextWarStartTime;
	[ProtoMember(10)]
	public string[] lastAttacks = new string[0];
	[ProtoMember(11)]
	public string[] playerScores = new string[0];
	[ProtoMember(12)]
	public int[] allianceMemberCounts;
	[ProtoMember(13)]
	public long[] warMasterIds;

	public GetWarInfo() {
	}

	public GetWarInfo(int warId, long[] allianceIds, string[] allianceNames, int[] allianceScores, int league, short[] allianceFlagBanners, short[] allianceFlagFrames,
	                  DateTime currentWarEndTime, DateTime nextWarStartTime, string[] lastAttacks, string[] playerScores, int[] allianceMemberCounts, long[] warMasterIds) {
		this.warId = warId;
		this.allianceIds = allianceIds;
		this.allianceNames = allianceNames;
		this.allianceScores = allianceScores;
		this.league = league;
		this.allianceFlagBanners = allianceFlagBanners;
		this.allianceFlagFrames = allianceFlagFrames;
		this.currentWarEndTime = currentWarEndTime;
		this.nextWarStartTime = nextWarStartTime;
		this.lastAttacks = lastAttacks;
		this.playerScores = playerScores;
		this.allianceMemberCounts = allianceMemberCounts;
		this.warMasterIds = warMasterIds;
	}
}
