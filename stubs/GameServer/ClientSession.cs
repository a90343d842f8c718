// Stands in for the game's server: one client connection. Reads the client's frames (Int32 length,
// a Container, then the zero padding that NetClient's send buffer adds), answers each frame with
// exactly one frame in one write, "sync" last, and keeps what the client sends in the PlayerStore.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace GameServerStandIn {

	public class ClientSession {

		private const string Version = "2.3.0.0";

		/// <summary>A frame with nothing but a sync is answered after this pause, so the ping-pong doesn't spin.</summary>
		private const int IdleReplyDelayMs = 500;

		private readonly PlayerStore store;
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly MyProtoBuffer protoBuffer = new MyProtoBuffer();

		private PlayerRecord player;
		private HashSet<int> seenOrderNumbers = new HashSet<int>();
		private int chatCursor;
		/// <summary>The player's base is in: the client syncs only while it plays, after its base has loaded.</summary>
		private bool baseLoaded;
		private int replyOrderNumber;
		private bool closeRequested;

		private List<string> replyNames;
		private List<byte[]> replyDatas;

		public ClientSession(PlayerStore store, TcpClient client) {
			this.store = store;
			this.client = client;
			this.stream = client.GetStream();
		}

		public void Run() {
			try {
				while(!closeRequested) {
					Container frame = ReadFrame();
					if(frame == null) {
						break;
					}
					replyNames = new List<string>();
					replyDatas = new List<byte[]>();
					List<int> receipts = new List<int>();
					bool handledAny;
					lock(store) {
						handledAny = Handle(frame, receipts);
						if(handledAny) {
							store.Save();
						}
					}
					if(!handledAny) {
						Thread.Sleep(IdleReplyDelayMs);
					}
					lock(store) {
						AddDeliveries();
						Reply("sync", new SyncConnection(0, player != null ? player.coins : 0, player != null ? player.supplies : 0, player != null ? player.medals : 0,
						                                 player != null ? player.unitCount : 0, receipts.ToArray(), DateTime.UtcNow, player != null ? player.lastActivityTime : DateTime.MinValue));
					}
					WriteFrame();
				}
			} catch(IOException) {
			} catch(ObjectDisposedException) {
			} finally {
				lock(store) {
					store.Save();
				}
				client.Close();
			}
		}

		private Container ReadFrame() {
			byte[] head = ReadExactly(4);
			if(head == null) {
				return null;
			}
			int length = BitConverter.ToInt32(head, 0);
			if(length < 0 || length > 1048571) {
				return null;
			}
			byte[] body = ReadExactly(length);
			// NetClient sends its MemoryStream's whole buffer: 256 bytes, or max(4+L, 512) when 4+L > 256.
			int sent = 4 + length <= 256 ? 256 : Math.Max(4 + length, 512);
			if(body == null || ReadExactly(sent - 4 - length) == null) {
				return null;
			}
			return Read<Container>(body);
		}

		private byte[] ReadExactly(int count) {
			byte[] buffer = new byte[count];
			int done = 0;
			while(done < count) {
				int read = stream.Read(buffer, done, count - done);
				if(read == 0) {
					return null;
				}
				done += read;
			}
			return buffer;
		}

		private void WriteFrame() {
			Container container = new Container(replyNames.ToArray(), replyDatas.ToArray(), replyNames.Select(n => replyOrderNumber++).ToArray());
			byte[] body = Serialize(container);
			byte[] frame = new byte[4 + body.Length];
			BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
			body.CopyTo(frame, 4);
			stream.Write(frame, 0, frame.Length);
		}

		/// <summary>
		/// Handles each message of the frame once: a resent order number is acknowledged again but not
		/// handled twice. Returns whether anything but a sync was handled.
		/// </summary>
		private bool Handle(Container frame, List<int> receipts) {
			bool handledAny = false;
			int count = frame.name == null ? 0 : frame.name.Length;
			for(int i = 0; i < count; i++) {
				string name = frame.name[i];
				byte[] data = frame.data[i] ?? new byte[0];
				if(name == "ReconnectWithId") {
					// Sent alone with order number 0, which is not one of the client's numbers.
					Reconnect(Read<ReconnectWithId>(data));
					handledAny = true;
					continue;
				}
				int orderNumber = frame.orderNumbers[i];
				receipts.Add(orderNumber);
				if(!seenOrderNumbers.Add(orderNumber)) {
					continue;
				}
				if(name == "sync") {
					Sync(Read<SyncConnection>(data));
					continue;
				}
				handledAny = true;
				Dispatch(name, data);
				if(player != null) {
					player.actions.Add(new StoredMessage { name = name, orderNumber = orderNumber, received = DateTime.UtcNow, data = data });
				}
			}
			return handledAny;
		}

		private void Dispatch(string name, byte[] data) {
			switch(name) {
			case "LoadWithUserId":
				LoadWithUserId(Read<ProtoSaveFileWithUserId>(data));
				return;
			case "load":
				Load(Read<ProtoSaveFile>(data));
				return;
			case "CSVDataUpdate":
				// The game has its tables built in: they are current.
				Reply("CSVFilesSync", new CSVFilesSync());
				return;
			case "loadSinglePlayer":
				ProtoSaveFile level = Read<ProtoSaveFile>(data);
				Reply("load", new ProtoSaveFile(level.user, level.saveFileUser, new byte[0], Version, DateTime.UtcNow));
				return;
			}
			if(player == null) {
				return;
			}
			switch(name) {
			case "UserInfo":
				UserInfo(Read<ListByID>(data));
				break;
			case "Command":
				Command(Read<Command>(data));
				break;
			case "EnterNameAction":
				player.name = Read<EnterNameAction>(data).name;
				break;
			case "ChatMessage":
				ChatMessage chat = Read<ChatMessage>(data);
				AllianceRecord chatAlliance = store.FindAlliance(player.allianceId);
				chat.allianceName = chatAlliance != null ? chatAlliance.name : string.Empty;
				store.chat.Add(chat);
				break;
			case "AllianceChatMessage":
				AllianceChat(Read<AllianceChatMessage>(data));
				break;
			case "GetAllianceChatMessages":
				GetAllianceChatMessages(Read<GetAllianceChatMessages>(data));
				break;
			case "AllianceBoardMessageItem":
				BoardMessage(Read<AllianceBoardMessageItem>(data));
				break;
			case "GetAllianceBoardMessages":
				Reply("GetAllianceBoardMessages", BoardOf(store.FindAlliance(player.allianceId)));
				break;
			case "AllianceBoardMessageSeen":
				player.boardMessageSeen = Read<AllianceBoardMessageSeen>(data).timeStamp;
				break;
			case "ListAlliances":
				Reply("ListAlliances", AllianceList(store.alliances));
				break;
			case "SearchAllianceAction":
				string search = Read<SearchAllianceAction>(data).searchString ?? string.Empty;
				Reply("SearchAllianceAction", AllianceList(store.alliances.Where(a => a.name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)));
				break;
			case "ListAllianceUsers":
				Reply("ListAllianceUsers", AllianceUsers(Read<ListByID>(data).id));
				break;
			case "GetAllianceData":
				long allianceId = Read<GetAllianceData>(data).allianceId;
				AllianceRecord asked = store.FindAlliance(allianceId);
				Reply("GetAllianceData", asked != null ? AllianceData(asked) : new GetAllianceData { allianceId = allianceId });
				break;
			case "JoinAlliance":
				JoinAlliance(store.FindAlliance(Read<JoinAllianceAction>(data).allianceId));
				break;
			case "CreateAlliance":
				CreateAlliance(Read<CreateAlliance>(data));
				break;
			case "EditAlliance":
				EditAlliance(Read<EditAlliance>(data));
				break;
			case "AllianceAction":
				AllianceAction(Read<AllianceAction>(data));
				break;
			case "RequestTopList":
				TopList();
				break;
			case "GetWarInfo":
			case "GetPreviousWarInfo":
				int warId = Read<GetWarInfo>(data).warId;
				WarRecord war = store.wars.FirstOrDefault(w => w.id == warId);
				Reply(name, war != null ? WarInfoOf(war) : new GetWarInfo { warId = warId });
				break;
			case "DonateTroops":
				DonateTroops(Read<DonateTroopsAction>(data));
				break;
			case "GameCenterIDMessage":
				GameCenterId(Read<GameCenterIDMessage>(data).identifier);
				break;
			case "FacebookIDMessage":
				player.facebookId = Read<FacebookIDMessage>(data).identifier;
				break;
			case "PushNotificationIDMessage":
			case "AndroidPushNotificationIDMessage":
				player.pushNotificationId = Read<PushNotificationIDMessage>(data).identifier;
				break;
			case "FriendsData":
				Friends(Read<FriendsData>(data));
				break;
			case "InAppPurchase":
				// No purchase is ever paid here.
				InAppPurchasMessage purchase = Read<InAppPurchasMessage>(data);
				purchase.success = false;
				Reply("InAppPurchase", purchase);
				break;
			case "InAppPurchaseMessageGooglePlay":
				InAppPurchaseMessageGooglePlay googlePurchase = Read<InAppPurchaseMessageGooglePlay>(data);
				googlePurchase.success = false;
				Reply("GooglePlayPurchase", googlePurchase);
				break;
			}
			// The game's actions (buildings, units, battles, research...) are kept in the player's actions.
		}

		private void LoadWithUserId(ProtoSaveFileWithUserId load) {
			if(load.userName == "Visit") {
				PlayerRecord visited = store.Find(load.userId);
				Reply("LoadWithUserId", new ProtoSaveFileWithUserId(load.userId, visited != null ? visited.name : string.Empty, visited != null ? SaveOf(visited) : new byte[0], Version, DateTime.UtcNow, 0));
				if(visited != null) {
					Reply("UserInfo", UserInfoOf(visited));
				}
				return;
			}
			if(load.userName == "Revenge") {
				// The client reads enemy bases from "load".
				PlayerRecord enemy = store.Find(load.userId);
				Reply("load", new ProtoSaveFile(player != null ? player.name : string.Empty, enemy != null ? enemy.name : "revenge_enemy_not_available",
				                                enemy != null ? SaveOf(enemy) : new byte[0], Version, DateTime.UtcNow));
				Reply("InitEnemySync", new InitEnemySync { initEnemyTime = DateTime.UtcNow });
				return;
			}
			PlayerRecord own = load.userId != 0 ? store.Find(load.userId) : null;
			if(own == null) {
				own = store.Create(load.userId, load.additionalId, load.userName);
			}
			if(!string.IsNullOrEmpty(load.userName)) {
				own.name = load.userName;
			}
			Login(own);
			Welcome();
			Reply("LoadWithUserId", new ProtoSaveFileWithUserId(own.userId, own.name, own.saveData, Version, DateTime.UtcNow, own.additionalId));
			// The player's alliance: the save that the stand-in hands out holds none.
			UserInfo(new ListByID(0));
		}

		private void Load(ProtoSaveFile load) {
			if(player == null) {
				// The older login by name.
				PlayerRecord own = store.FindByName(load.user) ?? store.Create(0, 0, load.user);
				Login(own);
				Welcome();
				Reply("load", new ProtoSaveFile(own.name, own.name, own.saveData, Version, DateTime.UtcNow));
				return;
			}
			// An opponent: another player's base, or with none a base of the new-player layout.
			PlayerRecord enemy = load.saveFileUser == "random" || load.saveFileUser == "randomWar" ? store.RandomOpponent(player) : store.FindByName(load.saveFileUser);
			if(enemy == player) {
				enemy = null;
			}
			Reply("load", new ProtoSaveFile(player.name, enemy != null ? enemy.name : string.Empty, SaveOf(enemy), Version, DateTime.UtcNow));
			Reply("InitEnemySync", new InitEnemySync { initEnemyTime = DateTime.UtcNow });
			if(enemy != null) {
				Reply("UserInfo", UserInfoOf(enemy));
			}
		}

		/// <summary>
		/// The base the stand-in holds for a player; for one with no save yet (or no player) the base a
		/// new player starts with, built by the game's own GVar.InitNewGame in that player's name.
		/// </summary>
		private byte[] SaveOf(PlayerRecord p) {
			if(p != null && p.saveData.Length > 0) {
				return p.saveData;
			}
			GVar newGame = new GVar();
			newGame.LoadCsvAndForceInit();
			newGame.InitNewGame();
			newGame.user.name = p != null ? p.name : string.Empty;
			newGame.user.userID = p != null ? p.userId : 0;
			AllianceRecord alliance = p != null ? store.FindAlliance(p.allianceId) : null;
			if(alliance != null) {
				newGame.user.allianceId = alliance.id;
				newGame.user.allianceName = alliance.name;
			}
			return SaveSystem.ToBytes(newGame.user, newGame.playerBase);
		}

		private void Login(PlayerRecord own) {
			player = own;
			player.seenOrderNumbers = seenOrderNumbers;
			chatCursor = store.chat.Count;
			baseLoaded = false;
		}

		/// <summary>A player who starts the game gets the recent global chat (as many lines as the chat shows) and the news not yet announced.</summary>
		private void Welcome() {
			chatCursor = Math.Max(0, store.chat.Count - ChatSubMenu.shownMessageCount);
			if(player.announcementsSeen < store.news.Count) {
				Reply("AnnouncementsMessage", store.News(player.announcementsSeen));
				player.announcementsSeen = store.news.Count;
			}
		}

		private void Reconnect(ReconnectWithId reconnect) {
			PlayerRecord own = store.Find(reconnect.userId);
			if(own == null) {
				return;
			}
			// The client goes on with its order numbers and resends what was not acknowledged.
			if(own.seenOrderNumbers != null) {
				seenOrderNumbers = own.seenOrderNumbers;
			}
			Login(own);
		}

		private void Sync(SyncConnection sync) {
			if(player == null) {
				return;
			}
			player.coins = sync.coins;
			player.supplies = sync.supplies;
			player.medals = sync.medals;
			player.unitCount = sync.unitCount;
			player.lastActivityTime = sync.lastActivityTime;
			baseLoaded = true;
		}

		private void Command(Command command) {
			switch(command.name) {
			case "LeaveAlliance":
				long left = player.allianceId;
				player.allianceId = 0;
				player.allianceStatus = 0;
				if(store.Members(left).Count == 0) {
					store.alliances.RemoveAll(a => a.id == left);
				}
				Reply("LeaveAlliance", new byte[0]);
				break;
			case "RequestAllianceTopList":
				Reply(command.name, AllianceList(store.alliances.OrderByDescending(a => AllianceRank(a))));
				break;
			case "RequestWarTopList":
				// One war league (0 lowest .. 12 top, from the alliance rank by the game's league table); -1 is the player's own.
				AllianceRecord own = store.FindAlliance(player.allianceId);
				int league = command.parameter >= 0 ? command.parameter : own != null ? LeagueOf(own) : 0;
				AllianceListMessage warList = AllianceList(store.alliances.Where(a => LeagueOf(a) == league).OrderByDescending(a => AllianceRank(a)));
				warList.warLeague = league;
				Reply(command.name, warList);
				break;
			case "GetFreeEnemies":
				Reply("UserList", new UserList { users = string.Join(",", store.players.Where(p => p != player).Select(p => p.name)) });
				break;
			case "GetLatestAnnouncements":
				Reply("LatestAnnouncements", store.News(0));
				break;
			case "StartDailyMissionsCooldown":
			case "StartDailyMissionsCooldownWithTimeCheck":
				player.dailyMissionsDue = DateTime.UtcNow.AddHours(GVar.Instance.dailyMissionsCooldownHours);
				break;
			case "CheckGooglePlayServerConnection":
				// There is no purchase server behind the stand-in.
				Reply("IapServerNotAvailable", new byte[0]);
				break;
			case "Close":
				closeRequested = true;
				break;
			}
		}

		private void UserInfo(ListByID request) {
			PlayerRecord target = request.id == 0 ? player : store.Find(request.id);
			if(target == null) {
				return;
			}
			Reply("UserInfo", UserInfoOf(target));
			AllianceRecord alliance = store.FindAlliance(player.allianceId);
			if(target == player && alliance != null) {
				Reply("MyAllianceData", AllianceData(alliance));
			}
		}

		private UserInfo UserInfoOf(PlayerRecord p) {
			AllianceRecord alliance = store.FindAlliance(p.allianceId);
			UserInfo info = new UserInfo();
			info.id = p.userId;
			info.allianceID = p.allianceId;
			info.allianceName = alliance != null ? alliance.name : string.Empty;
			info.allianceStatus = p.allianceStatus;
			return info;
		}

		private void AllianceChat(AllianceChatMessage message) {
			AllianceRecord alliance = store.FindAlliance(player.allianceId);
			if(alliance == null) {
				return;
			}
			alliance.chat.Add(DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) + "," + player.name.Replace(",", " ") + "," + player.userId + ","
			                  + alliance.name.Replace(",", " ") + "," + alliance.id + "," + message.message);
		}

		private void GetAllianceChatMessages(GetAllianceChatMessages request) {
			AllianceRecord alliance = store.FindAlliance(request.allianceId);
			List<string> lines = alliance != null ? alliance.chat : new List<string>();
			int newMessages = player.allianceId == request.allianceId ? Math.Max(0, lines.Count - player.allianceChatSeen) : 0;
			if(player.allianceId == request.allianceId) {
				player.allianceChatSeen = lines.Count;
			}
			Reply("GetAllianceChatMessages", new GetAllianceChatMessages(request.allianceId, lines.ToArray(), newMessages));
		}

		private void BoardMessage(AllianceBoardMessageItem item) {
			AllianceRecord alliance = store.FindAlliance(player.allianceId);
			if(alliance == null) {
				return;
			}
			switch(item.actionType) {
			case 0:
				alliance.board.Add(new AllianceBoardMessageItem(player.userId, player.allianceStatus, player.name, item.messageTopic, item.messageContent, DateTime.UtcNow.Ticks, 0));
				break;
			case 1:
				foreach(AllianceBoardMessageItem old in alliance.board.Where(b => b.timeStamp == item.timeStamp)) {
					old.messageTopic = item.messageTopic;
					old.messageContent = item.messageContent;
				}
				break;
			case 2:
				alliance.board.RemoveAll(b => b.timeStamp == item.timeStamp);
				break;
			case 3:
				alliance.boardTopic = item.messageContent;
				break;
			}
		}

		private AllianceBoardMessages BoardOf(AllianceRecord alliance) {
			AllianceBoardMessages messages = new AllianceBoardMessages();
			if(alliance == null) {
				return messages;
			}
			messages.posterIds = alliance.board.Select(b => b.posterId).ToArray();
			messages.posterAllianceStatuss = alliance.board.Select(b => b.posterAllianceStatus).ToArray();
			messages.posterNames = alliance.board.Select(b => b.posterName).ToArray();
			messages.messageTopics = alliance.board.Select(b => b.messageTopic).ToArray();
			messages.messageContents = alliance.board.Select(b => b.messageContent).ToArray();
			messages.timeStamps = alliance.board.Select(b => b.timeStamp).ToArray();
			messages.mainTopic = alliance.boardTopic;
			return messages;
		}

		private int AllianceRank(AllianceRecord alliance) {
			return store.Members(alliance.id).Sum(p => p.battleRank);
		}

		private int LeagueOf(AllianceRecord alliance) {
			return GVar.Instance.CalculateLeagueLevelFromAllianceRank(AllianceRank(alliance));
		}

		private AllianceListMessage AllianceList(IEnumerable<AllianceRecord> alliances) {
			List<AllianceRecord> list = alliances.ToList();
			AllianceListMessage message = new AllianceListMessage();
			message.ids = list.Select(a => a.id).ToArray();
			message.names = list.Select(a => a.name).ToArray();
			message.battleRanks = list.Select(a => AllianceRank(a)).ToArray();
			message.playerCounts = list.Select(a => store.Members(a.id).Count).ToArray();
			message.types = list.Select(a => a.lockType).ToArray();
			message.flagBanners = list.Select(a => a.flagBanner).ToArray();
			message.flagFrames = list.Select(a => a.flagFrame).ToArray();
			return message;
		}

		/// <summary>A war as the game reads it; an alliance that has not been attacked has its last attack at 0 ticks.</summary>
		private GetWarInfo WarInfoOf(WarRecord war) {
			AllianceRecord[] alliances = war.allianceIds.Select(id => store.FindAlliance(id) ?? new AllianceRecord { id = id }).ToArray();
			DateTime nextStart = store.wars.Where(w => w.startTime > DateTime.UtcNow).Select(w => w.startTime).DefaultIfEmpty(DateTime.MinValue).Min();
			return new GetWarInfo(war.id, war.allianceIds, alliances.Select(a => a.name).ToArray(), war.allianceScores, war.league,
			                      alliances.Select(a => a.flagBanner).ToArray(), alliances.Select(a => a.flagFrame).ToArray(), war.endTime, nextStart,
			                      war.allianceIds.Select(id => id + ",0").ToArray(), war.playerScores, alliances.Select(a => store.Members(a.id).Count).ToArray(), new long[0]);
		}

		private AllianceUsersUpdate7 AllianceUsers(long allianceId) {
			List<PlayerRecord> members = store.Members(allianceId);
			AllianceUsersUpdate7 message = new AllianceUsersUpdate7();
			message.allianceId = allianceId;
			message.ids = members.Select(p => p.userId).ToArray();
			message.names = members.Select(p => p.name).ToArray();
			message.battleRanks = members.Select(p => p.battleRank).ToArray();
			message.levels = members.Select(p => p.level).ToArray();
			message.allianceStatuses = members.Select(p => p.allianceStatus).ToArray();
			message.warMasters = members.Select(p => false).ToArray();
			return message;
		}

		private GetAllianceData AllianceData(AllianceRecord alliance) {
			GetAllianceData message = new GetAllianceData();
			message.allianceId = alliance.id;
			message.name = alliance.name;
			message.memberCount = store.Members(alliance.id).Count;
			message.flagBanner = alliance.flagBanner;
			message.flagFrame = alliance.flagFrame;
			message.description = alliance.description;
			message.lockType = alliance.lockType;
			message.minBattleRank = alliance.minBattleRank;
			return message;
		}

		private void JoinAlliance(AllianceRecord alliance) {
			if(alliance == null) {
				return;
			}
			if(store.wars.Any(w => w.allianceIds.Contains(alliance.id) && w.startTime <= DateTime.UtcNow && DateTime.UtcNow < w.endTime)) {
				Reply("CannotJoinAllianceDuringWar", new Command("CannotJoinAllianceDuringWar", 0, DateTime.UtcNow));
				return;
			}
			player.allianceId = alliance.id;
			player.allianceStatus = (byte)global::AllianceAction.PromotionStatusType.Member;
			Reply("JoinAlliance", new ListByID(alliance.id));
			Reply("MyAllianceData", AllianceData(alliance));
		}

		private void CreateAlliance(CreateAlliance create) {
			AllianceRecord alliance = store.CreateAlliance();
			alliance.name = create.name ?? string.Empty;
			alliance.lockType = create.lockType;
			alliance.minBattleRank = create.minBattleRank;
			alliance.flagFrame = create.flagFrame;
			alliance.flagBanner = create.flagBanner;
			alliance.description = create.description ?? string.Empty;
			player.allianceId = alliance.id;
			player.allianceStatus = (byte)global::AllianceAction.PromotionStatusType.Leader;
			Reply("CreateAlliance", new ListByID(alliance.id));
			Reply("MyAllianceData", AllianceData(alliance));
		}

		private void EditAlliance(EditAlliance edit) {
			AllianceRecord alliance = store.FindAlliance(player.allianceId);
			if(alliance == null) {
				return;
			}
			alliance.name = edit.name ?? string.Empty;
			alliance.lockType = edit.lockType;
			alliance.minBattleRank = edit.minBattleRank;
			alliance.flagFrame = edit.flagFrame;
			alliance.flagBanner = edit.flagBanner;
			alliance.description = edit.description ?? string.Empty;
			Reply("MyAllianceData", AllianceData(alliance));
		}

		private void AllianceAction(AllianceAction action) {
			PlayerRecord target = store.Find(action.targetUserId);
			if(action.actionType == global::AllianceAction.ACTION_TYPE_ALLIANCE_PROMOTION && target != null && target.allianceId == player.allianceId) {
				target.allianceStatus = action.newStatus;
			}
		}

		private void TopList() {
			List<PlayerRecord> list = store.players.OrderByDescending(p => p.battleRank).ThenBy(p => p.userId).ToList();
			TopListAction message = new TopListAction();
			message.ids = list.Select(p => p.userId).ToArray();
			message.names = list.Select(p => p.name).ToArray();
			message.battleRanks = list.Select(p => p.battleRank).ToArray();
			message.allianceIds = list.Select(p => p.allianceId).ToArray();
			message.levels = list.Select(p => p.level).ToArray();
			message.warMasters = list.Select(p => false).ToArray();
			message.allianceNames = list.Select(p => store.FindAlliance(p.allianceId) != null ? store.FindAlliance(p.allianceId).name : string.Empty).ToArray();
			message.allianceStatuses = list.Select(p => p.allianceStatus).ToArray();
			message.allianceFrames = list.Select(p => store.FindAlliance(p.allianceId) != null ? store.FindAlliance(p.allianceId).flagFrame : (short)0).ToArray();
			message.allianceBanners = list.Select(p => store.FindAlliance(p.allianceId) != null ? store.FindAlliance(p.allianceId).flagBanner : (short)0).ToArray();
			Reply("TopListAction", message);
			Reply("OwnRankInToplist", new Command("OwnRankInToplist", list.IndexOf(player) + 1, DateTime.UtcNow));
		}

		private void DonateTroops(DonateTroopsAction donation) {
			PlayerRecord receiver = store.Find(donation.receiverUserId);
			donation.donatorName = player.name;
			// The client sends no unit levels; the stand-in keeps no base, so the donor's are those of a new
			// player's base (the game's own Base, as its FirstTimeInit makes it for a new game).
			Base donorBase = new Base();
			UnitBase.UnitType unitType = (UnitBase.UnitType)donation.unitType;
			donation.sizeLevel = donorBase.GetUnitSizeLevelOfUnit(unitType, 0);
			donation.damageLevel = donorBase.GetDamageLevelOfUnit(unitType, 0);
			donation.healthLevel = donorBase.GetHealthLevelOfUnit(unitType, 0);
			if(receiver == null) {
				donation.receiverUserId = -1;
			} else {
				receiver.pending.Add(new StoredMessage { name = "TroopDonationReceived", received = DateTime.UtcNow, data = Serialize(donation) });
			}
			Reply("DonateTroopsResults", donation);
		}

		private void GameCenterId(string identifier) {
			PlayerRecord other = store.players.FirstOrDefault(p => p != player && p.gameCenterId == identifier);
			player.gameCenterId = identifier;
			if(other != null) {
				GameCenterIDMessage message = new GameCenterIDMessage(identifier);
				message.newUserId = other.userId;
				message.newAdditionalId = other.additionalId;
				Reply("DifferentGameFoundWithGameCenterID", message);
			}
		}

		private void Friends(FriendsData request) {
			string[] gameCenterIds = request.gameCenterIds ?? new string[0];
			string[] facebookIds = request.facebookIds ?? new string[0];
			List<PlayerRecord> friends = store.players.Where(p => (p.gameCenterId != null && gameCenterIds.Contains(p.gameCenterId))
			                                                 || (p.facebookId != null && facebookIds.Contains(p.facebookId))).ToList();
			request.userIds = friends.Select(p => p.userId).ToArray();
			request.names = friends.Select(p => p.name).ToArray();
			Reply("FriendsData", request);
		}

		/// <summary>What waits for this player: the chat since the last reply, its pending messages and its daily missions when due.</summary>
		private void AddDeliveries() {
			if(player == null) {
				return;
			}
			foreach(WarRecord war in store.wars.Where(w => player.allianceId != 0 && w.allianceIds.Contains(player.allianceId) && w.startTime <= DateTime.UtcNow)) {
				if(DateTime.UtcNow < war.endTime && war.id > player.warStartedSeen) {
					Reply("WarStarted", WarInfoOf(war));
					player.warStartedSeen = war.id;
				} else if(DateTime.UtcNow >= war.endTime && war.id > player.warEndedSeen) {
					Reply("WarEnded", WarInfoOf(war));
					player.warEndedSeen = war.id;
					player.warStartedSeen = Math.Max(player.warStartedSeen, war.id);
				}
			}
			if(player.dailyMissionsDue <= DateTime.UtcNow) {
				Reply("NewDailyMissions", NewDailyMissions());
				player.dailyMissionsDue = DateTime.MaxValue;
			}
			for(; chatCursor < store.chat.Count; chatCursor++) {
				Reply("ChatMessage", store.chat[chatCursor]);
			}
			// What waits for the player goes into its base: once the base has loaded (a donation handed over
			// before that would be wiped with the base that the login makes).
			if(!baseLoaded) {
				return;
			}
			foreach(StoredMessage message in player.pending) {
				Reply(message.name, message.data);
			}
			player.pending.Clear();
		}

		/// <summary>
		/// Three different missions at random, each with the limit of the game's mission table, and a
		/// random blueprint for finishing them all. The stand-in holds no bases: they are made for HQ level 1.
		/// </summary>
		private DailyMissionsMessage NewDailyMissions() {
			Random random = new Random();
			DailyMissionType[] types = ((DailyMissionType[])Enum.GetValues(typeof(DailyMissionType))).OrderBy(t => random.Next()).Take(3).ToArray();
			DailyMissionsMessage message = new DailyMissionsMessage();
			message.taskTypes = types.Select(t => (int)t).ToArray();
			message.taskCounters = types.Select(t => DailyMissionLimit(t)).ToArray();
			message.hqLevel = 1;
			message.allCompletedRewardBlueprintType = random.Next(Enum.GetValues(typeof(BlueprintType)).Length);
			return message;
		}

		/// <summary>A mission's limit: its row in the first ("Mission type,Limit") table of the game's mission table.</summary>
		private static int DailyMissionLimit(DailyMissionType type) {
			string row = CSVDefaultValues.dailyMissionsCSV.Split('\n').First(line => line.StartsWith(type + ","));
			return int.Parse(row.Split(',')[1].Trim());
		}

		private void Reply(string name, object message) {
			replyNames.Add(name);
			replyDatas.Add(message as byte[] ?? Serialize(message));
		}

		private byte[] Serialize(object message) {
			using(MemoryStream ms = new MemoryStream()) {
				protoBuffer.Serialize(ms, message);
				return ms.ToArray();
			}
		}

		private T Read<T>(byte[] data) where T : new() {
			using(MemoryStream ms = new MemoryStream(data)) {
				return (T)protoBuffer.Deserialize(ms, new T(), typeof(T));
			}
		}
	}
}
