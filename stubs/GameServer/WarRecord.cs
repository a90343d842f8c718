// Stands in for the game's server: one alliance war that the stand-in holds (wars.json): its
// alliances with their scores, the players' scores ("userId,allianceId,ticks,score,") and its times.
using System;

namespace GameServerStandIn {

	public class WarRecord {
		public int id;
		public int league;
		public long[] allianceIds = new long[0];
		public int[] allianceScores = new int[0];
		public string[] playerScores = new string[0];
		public DateTime startTime;
		public DateTime endTime;
	}
}
