// Stands in for the game's server: what the stand-in holds for one alliance (its members are the players whose allianceId is its id).
using System.Collections.Generic;

namespace GameServerStandIn {

	public class AllianceRecord {
		public long id;
		public string name = string.Empty;
		public string description = string.Empty;
		public byte lockType;
		public int minBattleRank;
		public short flagFrame;
		public short flagBanner;

		/// <summary>Chat lines "timestamp,name,id,allianceName,allianceId,message", as ChatMessage(string) reads them.</summary>
		public List<string> chat = new List<string>();

		public string boardTopic = string.Empty;
		public List<AllianceBoardMessageItem> board = new List<AllianceBoardMessageItem>();
	}
}
