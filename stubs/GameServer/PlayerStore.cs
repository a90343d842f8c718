// Stands in for the game's server: the players, alliances and chat, kept in a folder
// (players/<userId>.json, alliances.json, chat.json; the news and the wars are read from news.json and wars.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn {

	public class PlayerStore {

		private static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

		public readonly List<PlayerRecord> players = new List<PlayerRecord>();
		public readonly List<AllianceRecord> alliances = new List<AllianceRecord>();
		public readonly List<ChatMessage> chat = new List<ChatMessage>();

		/// <summary>The news, oldest first: each new one is announced once to every player at login.</summary>
		public readonly List<NewsItem> news = new List<NewsItem>();

		public readonly List<WarRecord> wars = new List<WarRecord>();

		private readonly string folder;
		private readonly Random random = new Random();

		public PlayerStore(string folder) {
			this.folder = folder;
			Directory.CreateDirectory(Path.Combine(folder, "players"));
			foreach(string file in Directory.GetFiles(Path.Combine(folder, "players"), "*.json")) {
				players.Add(JsonSerializer.Deserialize<PlayerRecord>(File.ReadAllText(file), json));
			}
			if(File.Exists(Path.Combine(folder, "alliances.json"))) {
				alliances.AddRange(JsonSerializer.Deserialize<List<AllianceRecord>>(File.ReadAllText(Path.Combine(folder, "alliances.json")), json));
			}
			if(File.Exists(Path.Combine(folder, "chat.json"))) {
				chat.AddRange(JsonSerializer.Deserialize<List<ChatMessage>>(File.ReadAllText(Path.Combine(folder, "chat.json")), json));
			}
			if(File.Exists(Path.Combine(folder, "news.json"))) {
				news.AddRange(JsonSerializer.Deserialize<List<NewsItem>>(File.ReadAllText(Path.Combine(folder, "news.json")), json));
			}
			if(File.Exists(Path.Combine(folder, "wars.json"))) {
				wars.AddRange(JsonSerializer.Deserialize<List<WarRecord>>(File.ReadAllText(Path.Combine(folder, "wars.json")), json));
			}
		}

		public PlayerRecord Find(long userId) {
			return players.FirstOrDefault(p => p.userId == userId);
		}

		public PlayerRecord FindByName(string name) {
			return players.FirstOrDefault(p => p.name == name);
		}

		/// <summary>
		/// A new player under the given ids, or, with userId 0, under the next free user id and a
		/// new random additional id.
		/// </summary>
		public PlayerRecord Create(long userId, long additionalId, string name) {
			PlayerRecord player = new PlayerRecord();
			player.userId = userId != 0 ? userId : players.Select(p => p.userId).DefaultIfEmpty(0).Max() + 1;
			player.additionalId = userId != 0 ? additionalId : random.NextInt64(1, long.MaxValue);
			player.name = name ?? string.Empty;
			players.Add(player);
			return player;
		}

		/// <summary>Another player to attack, picked at random; null when there is none.</summary>
		public PlayerRecord RandomOpponent(PlayerRecord player) {
			List<PlayerRecord> others = players.Where(p => p != player).ToList();
			return others.Count == 0 ? null : others[random.Next(others.Count)];
		}

		public AllianceRecord FindAlliance(long id) {
			return alliances.FirstOrDefault(a => a.id == id);
		}

		public AllianceRecord CreateAlliance() {
			AllianceRecord alliance = new AllianceRecord();
			alliance.id = alliances.Select(a => a.id).DefaultIfEmpty(0).Max() + 1;
			alliances.Add(alliance);
			return alliance;
		}

		public List<PlayerRecord> Members(long allianceId) {
			return players.Where(p => p.allianceId == allianceId).ToList();
		}

		/// <summary>The news from the given one on, as the game reads them.</summary>
		public AnnouncementsMessage News(int from) {
			List<NewsItem> items = news.Skip(from).ToList();
			AnnouncementsMessage message = new AnnouncementsMessage();
			message.mainTopics = items.Select(n => n.topic).ToArray();
			message.mainContents = items.Select(n => n.content).ToArray();
			message.secondaryContents = items.Select(n => n.secondaryContent).ToArray();
			message.iconIds = items.Select(n => n.iconId).ToArray();
			return message;
		}

		public void Save() {
			foreach(PlayerRecord player in players) {
				File.WriteAllText(Path.Combine(folder, "players", player.userId + ".json"), JsonSerializer.Serialize(player, json));
			}
			File.WriteAllText(Path.Combine(folder, "alliances.json"), JsonSerializer.Serialize(alliances, json));
			File.WriteAllText(Path.Combine(folder, "chat.json"), JsonSerializer.Serialize(chat, json));
		}
	}
}
