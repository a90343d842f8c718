// Stands in for the game's server: what the stand-in holds for one player.
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GameServerStandIn {

	public class PlayerRecord {
		public long userId;
		public long additionalId;
		public string name = string.Empty;

		/// <summary>The save-file bytes returned at login; empty until the player has one.</summary>
		public byte[] saveData = new byte[0];

		// The values of the player's last sync.
		public int coins;
		public int supplies;
		public int medals;
		public int unitCount;
		public DateTime lastActivityTime;

		public int battleRank;
		public int level;
		public long allianceId;
		public byte allianceStatus;
		public int allianceChatSeen;
		public long boardMessageSeen;
		public string gameCenterId;
		public string facebookId;
		public string pushNotificationId;
		public int announcementsSeen;

		// The last wars of the player's alliance whose start and end the player was told of.
		public int warStartedSeen;
		public int warEndedSeen;

		/// <summary>When the player gets new daily missions: at once for a new player, after the cooldown the client starts.</summary>
		public DateTime dailyMissionsDue;

		/// <summary>Every message the client sent, but the syncs.</summary>
		public List<StoredMessage> actions = new List<StoredMessage>();

		/// <summary>Messages for this player that go out with its next reply (e.g. a troop donation).</summary>
		public List<StoredMessage> pending = new List<StoredMessage>();

		/// <summary>The order numbers handled in the client's current session; a reconnect keeps them.</summary>
		[JsonIgnore]
		public HashSet<int> seenOrderNumbers;
	}
}
