/*
 * Keeps the game's TCP connection to the server, queues outgoing actions and hands incoming server
 * messages to game and GUI state. The Send and Request methods serialize a protobuf message and
 * AddContainer appends it to three parallel queue lists under netClientLock, with a new order
 * number. SendContainer bundles the whole queue, plus a sync message while playing, into one
 * Container written as a 4-byte length prefix and a body, then moves each entry to backup lists
 * until a sync reply's receipts confirm it. Connect starts a 4-byte read; OnBeginRead reads the
 * rest of the frame into data, ProcessIncomingData dispatches each entry by name, and then
 * SendContainer runs and the next read starts, so queued actions go out once per frame received
 * unless a caller flushes early. IsConnected watches lastSyncTime and reconnects through Reset,
 * Connect(true) and SendReconnectMessage.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Net.Sockets;
using ProtoBuf;

public static class NetClient {

	/// <summary>
	/// Default host that Connect uses when the GAME_SERVER environment variable is unset or empty;
	/// GetConnectiomUrl returns this value as well.
	/// </summary>
	private static string url = "android2.gameserver.example";
	/// <summary>
	/// Default port; Connect also uses it for the host received in PublicDnsMessage when
	/// reconnecting without GAME_SERVER.
	/// </summary>
	private static int port = 10001;
	
	/// <summary>
	/// Created by Connect and replaced on each call; Reset closes it and sets it to null, and
	/// SocketConnected, Disconnect and IsConnected read it to judge the link.
	/// </summary>
	private static TcpClient client;
	/// <summary>
	/// Stream of the current client. SendStream returns without sending while it is null, so
	/// between Reset and a successful Connect nothing is written.
	/// </summary>
	private static NetworkStream networkStream = null;
	/// <summary>
	/// Chunk size in bytes for socket writes and for each body read in OnBeginRead.
	/// </summary>
	private static int BUFFER_SIZE = 1024;
	/// <summary>
	/// Receive scratch buffer: each read cycle fills its first 4 bytes with the length prefix, then
	/// body chunks are read into it and copied into data. Reset gives it a fresh array.
	/// </summary>
	private static byte[] received = new byte[BUFFER_SIZE];
	private static bool needToRead = false;

	/// <summary>
	/// Protobuf serializer shared by every outgoing message and every incoming container.
	/// </summary>
	private static MyProtoBuffer protoBuffer = new MyProtoBuffer();
	/// <summary>
	/// Stream currently being written. SendStream sets it, OnBeginWrite sets it again from the
	/// async state, and WriteDataToServer reads its buffer, so it must be set before any write
	/// starts.
	/// </summary>
	private static MemoryStream sendStream;

	/// <summary>
	/// These three lists form one outgoing queue kept in parallel: index i in names, datas and
	/// order numbers describes the same message. AddContainer appends to all three,
	/// ProcessIncomingData inserts into all three and SendContainer clears all three, so any other
	/// change must keep their lengths equal.
	/// </summary>
	public static List<string> containerNames = new List<string>();
	public static ArrayList containerDatas = new ArrayList();
	public static List<int> containerOrderNumbers = new List<int>();
	
	/// <summary>
	/// Copies of messages already sent but not yet confirmed by the server, kept parallel like the
	/// queue. SendContainer adds to them, receipts in a sync reply remove entries, and what is left
	/// is put back into the queue to be sent again. Reset does not touch them, so they survive a
	/// reconnect.
	/// </summary>
	public static List<string> backupContainerNames = new List<string>();
	public static ArrayList backupContainerDatas = new ArrayList();
	public static List<int> backupContainerOrderNumbers = new List<int>();
	
	/// <summary>
	/// Next order number that AddContainer hands out; AddContainer only increments it, so each
	/// queued message gets its own number, which the server's receipts refer back to.
	/// </summary>
	public static int currentOrderNumber = 0;
	/// <summary>
	/// Switch checked by many Send methods and by most incoming handlers; while false those methods
	/// queue nothing and those handlers skip their entries.
	/// </summary>
	public static bool sendActionsToServer = true;

	/// <summary>
	/// Receipts from the last sync reply; SendContainer puts them in the next sync message it
	/// builds, echoing them back to the server.
	/// </summary>
	public static int[] returnReceipts;
	/// <summary>
	/// Set together with outOfSyncMessageText when an out-of-sync message carries text other than
	/// the known keywords; Reset clears the flag but not the text.
	/// </summary>
	public static bool outOfSyncMessageReceived = false;
	public static string outOfSyncMessageText = string.Empty;

	/// <summary>
	/// Assembly buffer for one incoming frame: 4-byte length prefix followed by the body. Its
	/// 1048575 bytes bound the largest accepted body at 1048571 bytes; Reset allocates a new one.
	/// </summary>
	public static byte[] data = new byte[1048575];

	/// <summary>
	/// Time of the last send or sync reply. IsConnected measures the gap from this value to decide
	/// whether the link is alive and whether to reconnect.
	/// </summary>
	public static DateTime lastSyncTime = DateTime.UtcNow;
	/// <summary>
	/// One lock guards all static state here. C# lock is reentrant on the thread that holds it,
	/// which the nested calls rely on, for example SendContainer holding it while AddContainer,
	/// SerializeContainer and SendStream take it again.
	/// </summary>
	public static object netClientLock = new object();
	/// <summary>
	/// Set when IsConnected starts a reconnect and cleared only when Connect succeeds, so after a
	/// failed attempt it stays true.
	/// </summary>
	public static bool tryingToReconnect = false;
	/// <summary>
	/// True from a reconnect until the first sync reply after it. While it is true and
	/// justReconnected is false, SendContainer keeps the queue instead of sending.
	/// </summary>
	public static bool reconnecting = false;
	/// <summary>
	/// Set by the first sync reply after a reconnect, which lets SendContainer send again; in the
	/// code shown only Reset clears it.
	/// </summary>
	public static bool justReconnected = false;
	/// <summary>
	/// Set by Disconnect after the close command is flushed; SendContainer sends nothing while it
	/// is true. Reset clears it.
	/// </summary>
	public static bool disconnected = false;
	/// <summary>
	/// Chat messages appended by the ChatMessage handler; nothing here removes them.
	/// </summary>
	public static List<ChatMessage> newChatMessages = new List<ChatMessage>();
	/// <summary>
	/// Replaced as a whole by each alliance chat reply, cleared when leaving an alliance and
	/// renewed by Reset.
	/// </summary>
	public static List<AllianceChatMessageItem> allianceChatMessagesList = new List<AllianceChatMessageItem>();
	public static int newAllianceChatMessagesAmount = 0;

	/// <summary>
	/// Set true when a troop donation for this player arrives; nothing here sets it back.
	/// </summary>
	public static bool troopDonateReceived = false;
	/// <summary>
	/// Amount added to the GreatAlly achievement when a donation this player sent is confirmed.
	/// </summary>
	public static int donatedTroopValue;

	/// <summary>
	/// While above zero, IsConnected does not start a reconnect; IsConnected sets it to 1 when it
	/// starts one, and battle end, joining and leaving an alliance set it to 10 to allow longer
	/// silences.
	/// </summary>
	public static volatile float reconnectTimer = 0;
	/// <summary>
	/// Host sent by the server in PublicDnsMessage; Connect(true) dials it instead of the default
	/// host when it is longer than one character.
	/// </summary>
	public static string reconnectDns = null;
	/// <summary>
	/// True from a load request until its reply is handled; IsConnected then allows 30 seconds
	/// instead of 7 without a sync before reconnecting.
	/// </summary>
	private static bool loadingMode = false;

	/// <summary>
	/// While true, IsConnected reports connected without any time check; this flag and the purchase
	/// flag below also turn on the timestamp adjustment in OnBeginRead's Android branch.
	/// </summary>
	public static bool waitingForGameCenterAuthenticate = false;
	public static bool waitingForInAppPurchase = false;

	/// <summary>
	/// Text from the latest EnemyBuildingInfo entry.
	/// </summary>
	public static string enemyBuildingResourcesServer = string.Empty;

	/// <summary>
	/// Latest positions stored by SetUnitPositions; the three arrays are meant to be read as one
	/// set.
	/// </summary>
	private static int[] unitIds = null;
	private static short[] unitXs = null;
	private static short[] unitYs = null;

	/// <summary>
	/// Replaces all three arrays under the lock, so anyone holding the lock sees them from a single
	/// call.
	/// </summary>
	public static void SetUnitPositions(int[] ids, short[] xs, short[] ys) {
		lock(netClientLock) {
			unitIds = ids;
			unitXs = xs;
			unitYs = ys;
		}
	}

	/// <summary>
	/// Writes the send stream's backing buffer to net on the calling thread in chunks of
	/// BUFFER_SIZE, from offset doneWriting to the buffer's end. For a 2500-byte buffer from 0 it
	/// writes 1024, 1024 and 452 bytes; from 1024 it writes 1024 and 452. Exceptions are logged and
	/// not rethrown, so callers cannot tell that a write failed.
	/// </summary>
	public static void WriteDataToServer(NetworkStream net, int doneWriting) {
		lock(netClientLock) {
			try {
				// When doneWriting is already at or past the end, the amount is zero or negative
				// and the loop writes nothing.
				int writeAmount = Math.Min(BUFFER_SIZE, sendStream.GetBuffer().Length - doneWriting);
				while(writeAmount > 0) {
					net.Write(sendStream.GetBuffer(), doneWriting, writeAmount);
					doneWriting += writeAmount;
					writeAmount = Math.Min(BUFFER_SIZE, sendStream.GetBuffer().Length - doneWriting);
				}
			} catch(Exception e) {
				Debug.Log("Exception writing data to server: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Only queues the serialized message under the next order number; it goes out when
	/// SendContainer next runs.
	/// </summary>
	private static void AddContainer(string name, byte[] data) {
		lock(netClientLock) {
			containerNames.Add(name);
			containerDatas.Add(data);
			containerOrderNumbers.Add(currentOrderNumber);
			currentOrderNumber++;
		}
	}

	/// <summary>
	/// Completion callback for the asynchronous write that SendStream starts, which covered only
	/// the first BUFFER_SIZE bytes. It writes the remainder synchronously from that offset, then
	/// completes the async write; it runs on a pool thread and so takes the lock.
	/// </summary>
	public static void OnBeginWrite(IAsyncResult ar) {
		lock(netClientLock) {
			object[] state = (object[])ar.AsyncState;
			NetworkStream net = (NetworkStream)state[0];
			// The stream comes from this call's own state, so the rest of the write uses the
			// buffer this write began with even if another send replaced sendStream meanwhile.
			sendStream = (MemoryStream)state[1];

			try {
				WriteDataToServer(net, BUFFER_SIZE);
				net.EndWrite(ar);
			} catch (Exception e) {
				Debug.Log("Exception trying to write to server:");
				Debug.Log(e.Message);
			}

			// Updated even when the write threw, since the exception is caught above.
			lastSyncTime = DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Sends one already framed stream. With blocking, the whole buffer is written on the calling
	/// thread; otherwise only the first chunk goes to BeginWrite and OnBeginWrite writes the rest.
	/// Returns quietly when there is no connection or no stream.
	/// </summary>
	public static void SendStream(MemoryStream memoryStream, bool read, bool blocking) {
		lock(netClientLock) {
			if (networkStream == null || memoryStream == null) {
				return;
			}
			try {
				NetworkStream networkStream2 = networkStream;
				sendStream = memoryStream;
				needToRead = read;

				// A 300-byte buffer goes out as one 300-byte async write; a 5000-byte buffer
				// starts with 1024 bytes and the callback writes the other 3976.
				int writeAmount = Math.Min(BUFFER_SIZE, memoryStream.GetBuffer().Length);

				if (blocking) {
					WriteDataToServer(networkStream2, 0);
				} else {
					networkStream2.BeginWrite (memoryStream.GetBuffer (), 0, writeAmount, new AsyncCallback (OnBeginWrite), new object[] { networkStream2, memoryStream });
				}
			} catch (ArgumentNullException e) {
				Debug.Log ("ArgumentNullException: {0}" + e);
			} catch (SocketException e) {
				Debug.Log ("SocketException: {0}" + e);
			}
			// Refreshing the sync time on every send keeps IsConnected from treating the link as
			// stale while the client is sending.
			lastSyncTime = DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Read-loop callback for one incoming frame, invoked when a 4-byte prefix read completes. It
	/// reads the rest of the body with blocking reads into data, runs ProcessIncomingData, sends
	/// the outgoing queue and starts the next prefix read. All of this holds the lock, so Send
	/// methods on other threads wait until the frame is read and handled.
	/// </summary>
	private static void OnBeginRead(IAsyncResult ar) { 
		lock(netClientLock) {

			// A closed socket returns without starting another read, which ends the loop until
			// Connect or SendReconnectMessage starts a new one.
			if(!SocketConnected(client)) {
				return;
			}

			try {	
				NetworkStream net = (NetworkStream)ar.AsyncState;

				if (net == null) {
					return;
				}

				// Each frame is written from the start of data, over the previous frame, which
				// ProcessIncomingData has already consumed.
				MemoryStream memoryStream = new MemoryStream(data);
				BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
				
				// The first read takes the message's length alone, so no read runs into the next message.
				int firstRead = net.EndRead(ar);
				binaryWriter.Write(received, 0, firstRead);
				
				// The prefix counts only the body bytes, not its own 4.
				int messageLeft = BitConverter.ToInt32(received, 0);
				// A negative or oversized length returns without starting another read, so no more
				// frames are read from this stream.
				if(messageLeft < 0 || messageLeft > data.Length - 4) {
					Debug.Log("Invalid message length received from server: " + messageLeft);
					return;
				}
				// After subtracting the prefix bytes, messageLeft + 4 equals the body bytes still
				// unread. For a 1500-byte body, messageLeft becomes 1496, the loop reads 1024 then
				// 476 bytes, and stops at -4.
				messageLeft -= firstRead;
				
				while(messageLeft + 4 > 0) {
					// Never asking for more than the rest of the body leaves the next frame's
					// prefix in the socket for the next BeginRead.
					int readAmount = net.Read(received, 0, Math.Min(received.Length, messageLeft + 4));
					messageLeft -= readAmount;
					binaryWriter.Write(received, 0, readAmount);
					
					if(!SocketConnected(client)) {
						return;
					}
				}
				// Closing the writer and its MemoryStream leaves the bytes in data, which backs
				// that stream and is read next.
				binaryWriter.Close();
				memoryStream.Close();

				ProcessIncomingData();
				
				// After processing data, wait if game is still in paused state.
				if(Application.platform == RuntimePlatform.Android) {
					// Only on Android: once the app has been paused for more than 3 seconds, this
					// waits in 250 ms steps until the pause ends, holding up the send and the next
					// read.
					while(applicationPaused && applicationPauseTime.AddSeconds(3) < DateTime.UtcNow) {
						System.Threading.Thread.Sleep(250);
					}
					if(waitingForGameCenterAuthenticate || waitingForInAppPurchase || FuseBindings.disableAndroidPause) {
						// While a sign-in or purchase wait is active, or the pause is disabled,
						// adds the wall time elapsed since lastTimestamp to the game timestamp and
						// moves lastTimestamp to now; skipped while the timestamp is still
						// MinValue.
						if(GVar.Instance.timestamp != DateTime.MinValue) {
							// This should "stop" time...
							GVar.Instance.timestamp += DateTime.Now - GVar.Instance.lastTimestamp;
							GVar.Instance.lastTimestamp = DateTime.Now;
						}
					}
				}

				// Sending only after a frame is handled makes traffic alternate with the server:
				// queued actions and a sync go out once per frame, after that frame's receipts
				// have been applied.
				SendContainer();
				// Starts the read of the next frame's 4-byte prefix; an exception anywhere above
				// lands in the catch and skips this, ending the loop.
				net.BeginRead(received, 0, 4, new AsyncCallback(OnBeginRead), net);
			} catch(Exception e) {
				Debug.Log("Exception in OnBeginRead: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Set when the server reports a failed cheat check, only in builds where
	/// BuildHelper.usingFuseBoxx is true; nothing here clears it.
	/// </summary>
	public static bool cheatCheckHasFailed = false;

	/// <summary>
	/// Pause state and its start time, read by the Android wait in OnBeginRead.
	/// </summary>
	public static bool applicationPaused = false;
  	public static DateTime applicationPauseTime = DateTime.MinValue;

	/// <summary>
	/// Decodes the frame in data: reads the length, copies the body, deserializes a Container whose
	/// name and data arrays are parallel, and handles each entry in order by name. Handlers write
	/// into GVar, the user, ServerGUIBridge or fields of this class, many only when
	/// sendActionsToServer is true. Unknown names are logged and skipped; an exception leaves the
	/// rest of the frame unprocessed and reaches OnBeginRead's catch.
	/// </summary>
	private static void ProcessIncomingData() {
		lock(netClientLock) {
			int messageLength = BitConverter.ToInt32(data, 0);
			// Same bounds check as in OnBeginRead, so the copy below stays inside data.
			if(messageLength < 0 || messageLength > data.Length - 4) {
				Debug.Log("Invalid message length received from server: " + messageLength);
				return;
			}
			byte[] msgData = new byte[messageLength];
			
			// The body starts right after the 4-byte prefix.
			System.Buffer.BlockCopy(data, 4, msgData, 0, messageLength);
			
			Container receivedContainer = new Container();
			using(System.IO.MemoryStream ms = new System.IO.MemoryStream(msgData)){
				protoBuffer.Deserialize(ms, receivedContainer, typeof(Container));
				// name[i] pairs with data[i]; the loop relies on data being at least as long as
				// name.
				for(int i=0; i < receivedContainer.name.Length; i++) {
					if(receivedContainer.name[i].Equals("CSVDataUpdate")) {
						Debug.Log("Received new CSV Data!");
						// The payload is passed to CSVCheckAndUpdateFiles.UpdateFiles; handled
						// whether or not sendActionsToServer is set.
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							CSVDataUpdateV2 proto = new CSVDataUpdateV2();
							proto = (CSVDataUpdateV2)protoBuffer.Deserialize(ms2, proto, typeof(CSVDataUpdateV2));
							CSVCheckAndUpdateFiles.UpdateFiles(proto);
						}
					} else if(receivedContainer.name[i].Equals("load")) {
						Debug.Log ("loading..");
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							ProtoSaveFile proto = new ProtoSaveFile();
							proto = (ProtoSaveFile)protoBuffer.Deserialize(ms2, proto, typeof(ProtoSaveFile));

							// A second own-base load after one has already succeeded is dropped
							// with continue; later entries of the container are still handled, and
							// loadingMode keeps its value.
							if(GVar.Instance.ownBaseLoadedFromNet && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq) {
								Debug.Log("TRYING TO LOAD OWN BASE AGAIN! ABORT! proto.user: " + proto.user + " proto.saveFileUser: " + proto.saveFileUser);
								continue;
							}

							// NO_ENEMIES_FOUND
							if(proto.saveFileUser == "no_possible_enemies") {
								GVar.Instance.noEnemiesFound = true;
								continue;
							}

							// Revenge enemy not available (he was found revenge-available on the server but 
							// then he is loaded and his data saved so he is no longer available for revenges, or 
							// something else changed and he could no longer be revenged)
							if(proto.saveFileUser == "revenge_enemy_not_available") {
								GVar.Instance.revengeEnemyNotAvailable = true;
								GVar.Instance.revengeBattle = false;
								continue;
							}

							// Init CSV data when loading own base
							if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && proto.user != "old_version") {
								Debug.Log("Init CSV");
								GVar.Instance.LoadCsvAndForceInit();
							}

							// Load the save file
							if(proto.data != null) {
								// Loads a copy of the save bytes; the second argument is true when
								// the map shows an enemy base.
								byte[] saveFileData = new byte[proto.data.Length];
								System.Buffer.BlockCopy(proto.data, 0, saveFileData, 0, saveFileData.Length);
								GVar.Instance.saveSystem.Load(saveFileData, GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq);
							}
							
							// After that load network wants to modify some things in app, do it here
							Debug.Log(proto.user);
							// In own-base mode the user field carries the login status. Each fixed
							// value sets its one flag and leaves netLoaded and isPlaying alone;
							// any other value is a normal login that clears all status flags and
							// starts play.
							if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq) {
								GVar.Instance.ownBaseLoadedFromNet = true;
								if(proto.user == "_locked_") {
									GVar.Instance.lockedUserConnecting = true;
								} else if(proto.user == "_attacked_") {
									GVar.Instance.attackedUserConnecting = true;
								} else if(proto.user == "_banned_") {
									GVar.Instance.bannedUserConnecting = true;
								} else if(proto.user == "_personalbreak_") {
									GVar.Instance.personalBreakActive = true;
								} else if(proto.user == "old_version") {
									GVar.Instance.olderVersionThanServer = true;
								} else {
									GVar.Instance.lockedUserConnecting = false;
									GVar.Instance.attackedUserConnecting = false;
							  	 	GVar.Instance.bannedUserConnecting = false;
									GVar.Instance.olderVersionThanServer = false;
									GVar.Instance.personalBreakActive = false;
									GVar.Instance.netLoaded = true;
									GVar.Instance.isPlaying = true;
								}
							}

							if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq) {
								GVar.Instance.enemyName = proto.saveFileUser;
								GVar.Instance.enemyLoadedFromServer = true;
								GVar.Instance.netLoaded = true;
							}

							// Set time to gvar when player loads own map
							GVar.Instance.SetTime(proto.timestamp);

							// Clears loadingMode, so IsConnected goes back to the shorter wait.
							loadingMode = false;
						}
					} else if(receivedContainer.name[i].Equals("LoadWithUserId")) {
						Debug.Log("loading player game..");
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							ProtoSaveFileWithUserId proto = new ProtoSaveFileWithUserId();
							proto = (ProtoSaveFileWithUserId)protoBuffer.Deserialize(ms2, proto, typeof(ProtoSaveFileWithUserId));

							if(GVar.Instance.ownBaseLoadedFromNet && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq) {
								Debug.Log("TRYING TO LOAD OWN BASE AGAIN! ABORT! proto.user: " + proto.userName + " proto.userId: " + proto.userId);
								continue;
							}
							
							// Init CSV data when loading own base
							if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && proto.userName != "old_version") {
								Debug.Log("Init CSV");
								GVar.Instance.LoadCsvAndForceInit();
							}

							// Visit mode clears all status flags, marks the load as done and loads
							// the save as a foreign base, like an enemy base.
							bool visitType = false;
							if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq) {
								Debug.Log("Loading other player for visiting");
								visitType = true;
								GVar.Instance.lockedUserConnecting = false;
								GVar.Instance.bannedUserConnecting = false;
								GVar.Instance.attackedUserConnecting = false;
								GVar.Instance.olderVersionThanServer = false;
								GVar.Instance.personalBreakActive = false;
								GVar.Instance.netLoaded = true;
							}

							// Load the save file
							if(proto.data != null) {
								byte[] saveFileData = new byte[proto.data.Length];
								System.Buffer.BlockCopy(proto.data, 0, saveFileData, 0, saveFileData.Length);
								GVar.Instance.saveSystem.Load(saveFileData, GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq || visitType);
							}
							
							// Get new user id
							if(GVar.Instance.userId == 0) {
								GVar.Instance.userId = proto.userId;
								GVar.Instance.user.userID = proto.userId;
								GVar.Instance.additionalId = proto.additionalId;
								Debug.Log("Set new UserId: " + GVar.Instance.userId);
								Debug.Log("Set new AdditionalId: " + GVar.Instance.additionalId);
							}

							// After that load network wants to modify some things in app, do it here
							if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq) {
								GVar.Instance.ownBaseLoadedFromNet = true;
								if(proto.userName == "old_version") {
									GVar.Instance.olderVersionThanServer = true;
								} else if(proto.userId == -1) {
									GVar.Instance.lockedUserConnecting = true;
								} else if(proto.userId == -2) {
									GVar.Instance.attackedUserConnecting = true;
								} else if(proto.userId == -3) {
									GVar.Instance.bannedUserConnecting = true;
								} else if(proto.userId == -4) {
									GVar.Instance.personalBreakActive = true;
								} else {
									GVar.Instance.lockedUserConnecting = false;
									GVar.Instance.attackedUserConnecting = false;
							  	 	GVar.Instance.bannedUserConnecting = false;
									GVar.Instance.olderVersionThanServer = false;
									GVar.Instance.personalBreakActive = false;
									GVar.Instance.netLoaded = true;
									GVar.Instance.isPlaying = true;
								}

								
								// Set time to gvar when player loads own map
								GVar.Instance.SetTime(proto.timestamp);
							}

							loadingMode = false;
						}
					} else if(receivedContainer.name[i].Equals("sync")) {
						// Before play starts, this returns from the whole method, so entries after
						// the sync in the same container are not handled.
						if(!GVar.Instance.isPlaying) {
							return;
						}
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							SyncConnection sync = new SyncConnection();
							sync = (SyncConnection)protoBuffer.Deserialize(ms2, sync, typeof(SyncConnection));

							// Each receipt is an order number the server has confirmed; the
							// matching backup is removed and is not sent again.
							if(sync.messageReceipts != null && sync.messageReceipts.Length > 0) {
								foreach(int receipt in sync.messageReceipts) {
									if(backupContainerOrderNumbers.Contains(receipt)) {
										int backupBuffIndex = backupContainerOrderNumbers.IndexOf(receipt);
										backupContainerOrderNumbers.RemoveAt(backupBuffIndex);
										backupContainerNames.RemoveAt(backupBuffIndex);
										backupContainerDatas.RemoveAt(backupBuffIndex);
									}
								}
							}

							// Unconfirmed backups not already in the queue go to its front.
							// Walking backwards and inserting at index 0 keeps their order:
							// backups [6, 7] with an empty queue insert 7, then 6, giving [6, 7].
							for(int j=backupContainerDatas.Count-1; j >= 0; j--) {
								if(!containerOrderNumbers.Contains(backupContainerOrderNumbers[j])) {
									containerDatas.Insert(0, backupContainerDatas[j]);
									containerNames.Insert(0, backupContainerNames[j]);
									containerOrderNumbers.Insert(0, backupContainerOrderNumbers[j]);
								}
							}
							// Stored so SendContainer echoes them in the next sync message.
							returnReceipts = sync.messageReceipts;
							lastSyncTime = DateTime.UtcNow;
						}

						// The first sync after a reconnect ends the reconnecting state, which lets
						// SendContainer send the queue again.
						if(reconnecting) {
							reconnecting = false;
							justReconnected = true;
						}
					} else if(receivedContainer.name[i].Equals("OutOfSyncMessage")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								OutOfSyncMessage message = new OutOfSyncMessage();
								message = (OutOfSyncMessage)protoBuffer.Deserialize(ms2, message, typeof(OutOfSyncMessage));
								// Three keywords get their own handling; any other text counts as
								// a sync error, is stored for display and, in release builds, logs
								// the player out once.
								if(message.message.CompareTo("KICKOUT") == 0) {
									if(!GVar.Instance.tooLongInactive) {
										Debug.Log("Got kicked out of server!");
				  	  					GVar.Instance.tooLongInactive = true;
									}
								} else if(message.message.CompareTo("PERSONALBREAK") == 0) {
									if(!GVar.Instance.personalBreakJustActivated) {
										Debug.Log("Got kicked out of server (Personal Break)!");
										GVar.Instance.personalBreakJustActivated = true;
									}
								} else if(message.message.CompareTo("MAINTENANCE") == 0) {
									Debug.Log("Maintenance");
				  	  			    ServerGUIBridge.maintenanceTriggered = true;
									// The message's timestamp is passed to the GUI as the
									// maintenance time.
									ServerGUIBridge.maintenanceTime = message.timestamp;
								} else {
									outOfSyncMessageReceived = true;
									outOfSyncMessageText = message.message;

									if(BuildHelper.isReleaseMode && !GVar.Instance.syncErrorLogOut) {
										Debug.Log("Sync error -> kick player out!");
										GVar.Instance.syncErrorLogOut = true;
									}
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("BuildingDestroyInfo")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								OutOfSyncMessage message = new OutOfSyncMessage();
								message = (OutOfSyncMessage)protoBuffer.Deserialize(ms2, message, typeof(OutOfSyncMessage));
								// The server's text is logged and sent as an analytics event; no
								// game state changes here.
								Debug.Log("Building destroyed on server (hp sync error). " + message.message);


								// Log send error to Flurry, because sometimes for some reason the error screen is not showing up!
								Dictionary<string, string> errorDict = new Dictionary<string, string>();
								errorDict.Add("message", message.message);
								FlurryAgent.LogEventWithParameters("BuildingDestroyedSyncFix", errorDict);
							}
						}
					} else if(receivedContainer.name[i].Equals("CheatCheckFailed")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								OutOfSyncMessage message = new OutOfSyncMessage();
								message = (OutOfSyncMessage)protoBuffer.Deserialize(ms2, message, typeof(OutOfSyncMessage));
								Debug.Log("Cheat check failed on server: " + message.message);
								

								// Log send error to Flurry, because sometimes for some reason the error screen is not showing up!
								Dictionary<string, string> errorDict = new Dictionary<string, string>();
								errorDict.Add("message", message.message);
								FlurryAgent.LogEventWithParameters("CheatCheckFailed", errorDict);

								// The flag is set only when BuildHelper.usingFuseBoxx is true; the
								// event is logged either way.
								if(BuildHelper.usingFuseBoxx) {
									cheatCheckHasFailed = true;
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("CSVFilesSync")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								CSVFilesSync csvSync = new CSVFilesSync();
								// The payload is deserialized but not used further here.
								csvSync = (CSVFilesSync)protoBuffer.Deserialize(ms2, csvSync, typeof(CSVFilesSync));
							}
						}
					} else if(receivedContainer.name[i].Equals("UserList")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								UserList list = new UserList();
								list = (UserList)protoBuffer.Deserialize(ms2, list, typeof(UserList));

								// The server sends comma-separated names; they are split and
								// sorted before being stored.
								string[] userArray = list.users.Split(',');
								Array.Sort(userArray);
								GVar.Instance.debugAvailableEnemies = new List<string>(userArray);
							}
						}
					} else if(receivedContainer.name[i].Equals("UserData") || receivedContainer.name[i].Equals("UserInfo")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								UserInfo info = new UserInfo();
								info = (UserInfo)protoBuffer.Deserialize(ms2, info, typeof(UserInfo));
								Debug.Log("Userdata received: " + GVar.Instance.user.userID + "," + info.id);

								// Data about this user applies only outside visit mode; data about
								// another user is stored for the visit or enemy view, and any
								// other combination is ignored.
								if(GVar.Instance.user.userID == info.id && GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.VisitHq) {
									GVar.Instance.user.allianceId = info.allianceID;
									GVar.Instance.user.allianceStatus = info.allianceStatus;
				 	 				// Alliance id 0 means no alliance: member count and name are
				 	 				// cleared, also on the info object handed to the GUI.
				 	 				if(GVar.Instance.user.allianceId == 0) {
										GVar.Instance.user.allianceMemberCount = 0;
										info.allianceName = string.Empty;
										GVar.Instance.user.allianceName = string.Empty;
									}

									// The popup is shown only when the server's scheduled war id
									// is newer than the stored one; storing it afterwards shows
									// the popup once per war.
									if(info.isWarMaster && GVar.Instance.user.previousScheduledWarId < info.previousScheduledWarId) {
										Debug.Log("Server says I am a new warmaster");
										Debug.Log(GVar.Instance.user.previousScheduledWarId + "   " + info.previousScheduledWarId);

										ServerGUIBridge.showWarMasterPopup = true;
									}
									GVar.Instance.user.previousScheduledWarId = info.previousScheduledWarId;

									// Callbacks
									ServerGUIBridge.playerAndAllianceInfo = info;
									ServerGUIBridge.CallPlayerAndAllianceInfoReceived();
								} else if(GVar.Instance.user.userID != info.id && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq) {
									ServerGUIBridge.enemyOrVisitPlayerInfo = info;
								} else if(GVar.Instance.user.userID != info.id && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq) {
									ServerGUIBridge.enemyOrVisitPlayerInfo = info;
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("LeaveAlliance")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								// The payload is not read; all alliance fields of the user are
								// reset and both war ids set to -1.
								GVar.Instance.user.allianceId = 0;
								GVar.Instance.user.allianceMemberCount = 0;
								GVar.Instance.user.allianceName = string.Empty;
								GVar.Instance.user.allianceBannerNumber = 0;
								GVar.Instance.user.allianceFrameNumber = 0;

								ServerGUIBridge.CallPlayerAllianceChanged();
								GVar.Instance.user.previousAllianceWarId = -1;
								GVar.Instance.user.allianceWarId = -1;

								// Clear local chat when you leave alliance to not view old chat even if you join another alliance...
								if(allianceChatMessagesList != null) {
									allianceChatMessagesList.Clear();
								}
								if(ChatSubMenu.allianceChatMessageContents != null) {
									ChatSubMenu.allianceChatMessageContents.Clear();
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("ListAlliances")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								AllianceListMessage message = new AllianceListMessage();
								message = (AllianceListMessage)protoBuffer.Deserialize(ms2, message, typeof(AllianceListMessage));
								ServerGUIBridge.allianceListMessage = message;
								ServerGUIBridge.CallJoinableAllianceListUpdated();
							}
						}
					} else if(receivedContainer.name [i].Equals ("ListAllianceUsers")) {
						if (sendActionsToServer) {
							using (System.IO.MemoryStream ms2 = new System.IO.MemoryStream (receivedContainer.data [i])) {
								AllianceUsersUpdate7 message = new AllianceUsersUpdate7 ();
								message = (AllianceUsersUpdate7)protoBuffer.Deserialize (ms2, message, typeof(AllianceUsersUpdate7));
								ServerGUIBridge.allianceUsers = message;
								ServerGUIBridge.CallAllianceListPlayersUpdated ();
							}
						}
					} else if(receivedContainer.name[i].Equals("JoinAlliance")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								ListByID message = new ListByID();
								message = (ListByID)protoBuffer.Deserialize(ms2, message, typeof(ListByID));
								Debug.Log("JOIN ALLIANCE: " + message.id);
								// Only the alliance id comes from the payload; war ids go back to
								// -1 before the GUI is told.
								GVar.Instance.user.allianceId = message.id;

								// Lets initialize war also here. Gets updated on next login after war starts, 
								// but called here this gets the right values.
								GVar.Instance.user.previousAllianceWarId = -1;
								GVar.Instance.user.allianceWarId = -1;

								ServerGUIBridge.CallPlayerAllianceChanged();
							}
						}
					} else if(receivedContainer.name[i].Equals("GetAllianceData")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								GetAllianceData message = new GetAllianceData();
								message = (GetAllianceData)protoBuffer.Deserialize(ms2, message, typeof(GetAllianceData));
								ServerGUIBridge.allianceData = message;
								ServerGUIBridge.CallPlayerAllianceDataUpdated();
							}
						}
					} else if(receivedContainer.name[i].Equals("MyAllianceData")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								GetAllianceData myAlliance = new GetAllianceData();
								myAlliance = (GetAllianceData)protoBuffer.Deserialize(ms2, myAlliance, typeof(GetAllianceData));
								Debug.Log("Set member count to: " + myAlliance.memberCount);
								GVar.Instance.user.allianceMemberCount = myAlliance.memberCount;
								GVar.Instance.user.allianceName = myAlliance.name;
								GVar.Instance.user.allianceBannerNumber = myAlliance.flagBanner;
								GVar.Instance.user.allianceFrameNumber = myAlliance.flagFrame;

								ServerGUIBridge.allianceData = myAlliance;
								ServerGUIBridge.CallPlayerAllianceDataUpdated();

								// Flags the join bonus each time own alliance data arrives while
								// the bonus has not yet been received.
								if(!GVar.Instance.user.allianceJoinBonusGot) {
									GVar.Instance.user.getAllianceJoinBonus = true;
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("CreateAlliance")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								ListByID message = new ListByID();
								message = (ListByID)protoBuffer.Deserialize(ms2, message, typeof(ListByID));
								Debug.Log("CREATE ALLIANCE: " + message.id);
								GVar.Instance.user.allianceId = message.id;
								ServerGUIBridge.CallPlayerAllianceChanged();
							}
						}
					} else if(receivedContainer.name[i].Equals("RequestAllianceTopList")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								AllianceListMessage message = new AllianceListMessage();
								message = (AllianceListMessage)protoBuffer.Deserialize(ms2, message, typeof(AllianceListMessage));
								ServerGUIBridge.allianceListMessage = message;
								ServerGUIBridge.CallAlliancesTopListUpdated();
							}
						}
					} else if(receivedContainer.name[i].Equals("RequestWarTopList")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								AllianceListMessage message = new AllianceListMessage();
								message = (AllianceListMessage)protoBuffer.Deserialize(ms2, message, typeof(AllianceListMessage));
								ServerGUIBridge.allianceListMessage = message;
								
								ServerGUIBridge.CallAlliancesTopListUpdated();
							}
						}
					} else if(receivedContainer.name[i].Equals("SearchAllianceAction")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								AllianceListMessage message = new AllianceListMessage();
								message = (AllianceListMessage)protoBuffer.Deserialize(ms2, message, typeof(AllianceListMessage));
								ServerGUIBridge.searchAllianceListMessage = message;
								ServerGUIBridge.CallSearchAllianceListUpdated();
							}
						}
					} else if(receivedContainer.name[i].Equals("InitEnemySync")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								InitEnemySync message = new InitEnemySync();
								message = (InitEnemySync)protoBuffer.Deserialize(ms2, message, typeof(InitEnemySync));
								GVar.Instance.initEnemyTime = message.initEnemyTime;
							}
						}
					} else if(receivedContainer.name[i].Equals("ChatMessage")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								ChatMessage message = new ChatMessage();
								message = (ChatMessage)protoBuffer.Deserialize(ms2, message, typeof(ChatMessage));
								Debug.Log("Chat message: " + message.name + ":" + message.id + " Alliance: " + message.allianceId + ": " + message.message);
								newChatMessages.Add(message);
							}
						}
					} else if(receivedContainer.name[i].Equals("GetAllianceChatMessages")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								GetAllianceChatMessages message = new GetAllianceChatMessages();
								message = (GetAllianceChatMessages)protoBuffer.Deserialize(ms2, message, typeof(GetAllianceChatMessages));

								// The list is replaced even when the reply is empty; the
								// new-message count is updated only when messages are present.
								allianceChatMessagesList = new List<AllianceChatMessageItem>();
								if(message.messages != null && message.messages.Length > 0) {
									for(int j=0; j < message.messages.Length; j++) {
										ChatMessage chatMsg = new ChatMessage(message.messages[j]);

										// The text before the first comma is parsed as the message
										// time with DateTime.Parse; text it cannot parse throws
										// out of the method, leaving the rest of the frame
										// unhandled.
										string[] msgParts = message.messages[j].Split(',');
										DateTime timestamp = DateTime.Parse(msgParts[0]);

										allianceChatMessagesList.Add(new AllianceChatMessageItem(chatMsg, timestamp));
									}
									newAllianceChatMessagesAmount = message.newMessagesAmount;
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("GetAllianceBoardMessages")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								AllianceBoardMessages message = new AllianceBoardMessages();
								message = (AllianceBoardMessages)protoBuffer.Deserialize(ms2, message, typeof(AllianceBoardMessages));

								try{
									if(message != null) {
										if(message.timeStamps != null) {
											// The arrays are read in parallel by index, up to the
											// length of timeStamps; a shorter array throws, the
											// catch below logs it, and the GUI callback still
											// runs.
											ServerGUIBridge.allianceBoardMessages = new AllianceBoardMessageItem[message.timeStamps.Length];
											for(int j=0; j < message.timeStamps.Length; j++) {
												ServerGUIBridge.allianceBoardMessages[j] = new AllianceBoardMessageItem(message.posterIds[j],message.posterAllianceStatuss[j], message.posterNames[j], message.messageTopics[j], message.messageContents[j], message.timeStamps[j], 0);
											}
											if(message.timeStamps.Length > 0) {
												// Passes the timestamps of the current posts to
												// RemoveOldBoardReadTimeStamps, only when the board
												// has at least one post.
												GVar.Instance.user.RemoveOldBoardReadTimeStamps(new List<long>(message.timeStamps));
											}

											// Comparing y to x sorts newest first.
											Array.Sort(ServerGUIBridge.allianceBoardMessages, delegate(AllianceBoardMessageItem x, AllianceBoardMessageItem y) {
												return y.timeStamp.CompareTo(x.timeStamp);
											});
										} else {
											ServerGUIBridge.allianceBoardMessages = null;
										}

										ServerGUIBridge.allianceBoardTopic = message.mainTopic;
									}
								} catch(Exception) {
									Debug.Log("Couldn't read alliance board data");
								}
								
								ServerGUIBridge.CallBoardMessagesReceived();
							}
						}
					} else if(receivedContainer.name[i].Equals("TopListAction")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								TopListAction message = new TopListAction();
								message = (TopListAction)protoBuffer.Deserialize(ms2, message, typeof(TopListAction));
								List<TopListItem> topList = new List<TopListItem>();
								// The reply's arrays are parallel and read by index up to the
								// length of names.
								for(int j=0; j < message.names.Length; j++) {
									topList.Add(new TopListItem(message.ids[j], message.names[j], message.battleRanks[j], message.allianceIds[j],
												message.levels[j], message.warMasters[j], message.allianceNames[j], message.allianceStatuses[j], message.allianceFrames[j], message.allianceBanners[j]));
								}
								ServerGUIBridge.topList = topList.ToArray();
								ServerGUIBridge.CallPlayersTopListUpdated();
							}
						}
					} else if(receivedContainer.name[i].Equals("OwnRankInToplist")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								Command message = new Command();
								message = (Command)protoBuffer.Deserialize(ms2, message, typeof(Command));
								ServerGUIBridge.myPosition = message.parameter;
								ServerGUIBridge.CallPlayerRankReceived();
							}
						}
					} else if(receivedContainer.name[i].Equals("WarInfo")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								WarInfo message = new WarInfo();
								message = (WarInfo)protoBuffer.Deserialize(ms2, message, typeof(WarInfo));

								Debug.Log("Set War id: " + message.warId);
								GVar.Instance.user.allianceWarId = message.warId;	
							}
						}
					} else if(receivedContainer.name[i].Equals("GetWarInfo")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								GetWarInfo message = new GetWarInfo();
								message = (GetWarInfo)protoBuffer.Deserialize(ms2, message, typeof(GetWarInfo));
								ServerGUIBridge.warInfo = message;
								ServerGUIBridge.CallWarInfoReceived();

								GVar.Instance.user.currentWarEndTime = message.currentWarEndTime;
								GVar.Instance.user.nextWarStartTime = message.nextWarStartTime;
							}
						}
					} else if(receivedContainer.name[i].Equals("GetPreviousWarInfo")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								GetWarInfo message = new GetWarInfo();
								message = (GetWarInfo)protoBuffer.Deserialize(ms2, message, typeof(GetWarInfo));
								GVar.Instance.user.currentWarEndTime = message.currentWarEndTime;
								GVar.Instance.user.nextWarStartTime = message.nextWarStartTime;
								ServerGUIBridge.warInfo = message;
								ServerGUIBridge.CallWarInfoReceived();
							}
						}
					} else if(receivedContainer.name[i].Equals("WarEnded")) {
						// War end and start are applied whether or not sendActionsToServer is set.
						Console.WriteLine("War ended");
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							GetWarInfo message = new GetWarInfo();
							message = (GetWarInfo)protoBuffer.Deserialize(ms2, message, typeof(GetWarInfo));

							// War ended message -> must remove ongoing war.
							GVar.Instance.user.previousAllianceWarId = GVar.Instance.user.allianceWarId;
							GVar.Instance.user.allianceWarId = -1;

							// To make sure everything is ok
							GVar.Instance.user.currentWarLeague = -1;

							ServerGUIBridge.warEndedInfo = message;
							ServerGUIBridge.CallWarEnded();
							GVar.Instance.user.currentWarEndTime = message.currentWarEndTime;
							GVar.Instance.user.nextWarStartTime = message.nextWarStartTime;
						}
					} else if(receivedContainer.name[i].Equals("WarStarted")) {
						Console.WriteLine("War started");
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							GetWarInfo message = new GetWarInfo();
							message = (GetWarInfo)protoBuffer.Deserialize(ms2, message, typeof(GetWarInfo));
							GVar.Instance.user.allianceWarId = message.warId;
							GVar.Instance.user.currentWarLeague = message.league;
							ServerGUIBridge.warStartedInfo = message;
							ServerGUIBridge.CallWarStarted();
							GVar.Instance.user.currentWarEndTime = message.currentWarEndTime;
							GVar.Instance.user.nextWarStartTime = message.nextWarStartTime;
						}
					} else if(receivedContainer.name [i].Equals("CannotJoinAllianceDuringWar")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data [i])) {
								Command message = new Command();
								message = (Command)protoBuffer.Deserialize(ms2, message, typeof(Command));

								Debug.Log ("Cannot join alliance during war");
								ServerGUIBridge.allianceJoinFailedBecauseAllianceInWar = true;
							}
						}
					} else if(receivedContainer.name[i].Equals("NewFirstGiftBag")) {
						// Gift bags, seeds, donations and the entries that follow are handled
						// without checking sendActionsToServer.
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							GiftBagMessage message = new GiftBagMessage();
							message = (GiftBagMessage)protoBuffer.Deserialize(ms2, message, typeof(GiftBagMessage));
							if(message != null) {
								GVar.Instance.user.firstGiftBag = message.giftBag;
							}
						}
					} else if(receivedContainer.name[i].Equals("NewSecondGiftBag")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							GiftBagMessage message = new GiftBagMessage();
							message = (GiftBagMessage)protoBuffer.Deserialize(ms2, message, typeof(GiftBagMessage));
							if(message != null) {
								GVar.Instance.user.secondGiftBag = message.giftBag;
							}
						}
					} else if(receivedContainer.name[i].Equals("NewBaseLayoutRandomSeeds")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							BaseLayoutRandomSeedsMessage message = new BaseLayoutRandomSeedsMessage();
							message = (BaseLayoutRandomSeedsMessage)protoBuffer.Deserialize(ms2, message, typeof(BaseLayoutRandomSeedsMessage));
							if(message != null) {
								Debug.Log("Got base layout random seeds. count:" + message.randomSeeds.Length);
								GVar.Instance.user.baseLayoutRandomSeeds = new List<int>(message.randomSeeds);

							}
						}
					} else if(receivedContainer.name[i].Equals("DonateTroopsResults")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							Debug.Log("Donate troops result received");
							DonateTroopsAction message = new DonateTroopsAction();
							message = (DonateTroopsAction)protoBuffer.Deserialize(ms2, message, typeof(DonateTroopsAction));
							if(message != null) {
								Debug.Log("Valid result");
								// A negative receiver id marks a failed donation; otherwise the
								// donated slot is reported to the GUI and the achievement grows by
								// donatedTroopValue.
								if(message.receiverUserId < 0) {
									Debug.Log("Donate failed!");
									ServerGUIBridge.donationFailed = true;
								} else {
									Debug.Log("Donate success. Remove slot: " + message.unitSlot);
									ServerGUIBridge.donateSucceeded = true;
									ServerGUIBridge.donateUnitSlot = message.unitSlot;
									GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.GreatAlly, donatedTroopValue);
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("TroopDonationReceived")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							Debug.Log("Troop donation received!");
							DonateTroopsAction message = new DonateTroopsAction();
							message = (DonateTroopsAction)protoBuffer.Deserialize(ms2, message, typeof(DonateTroopsAction));							
							if(message != null) {
								Debug.Log("Valid result");
								ServerGUIBridge.troopDonationData = message;
								GVar.Instance.playerBase.requestUnitSlot.SetRequestState(Base.RequestUnitSlot.RequestState.RequestReceived);
								GVar.Instance.playerBase.requestUnitSlot.unitType = (UnitBase.UnitType)message.unitType;
								GVar.Instance.playerBase.requestUnitSlot.damageLevel = message.damageLevel;
								GVar.Instance.playerBase.requestUnitSlot.healthLevel = message.healthLevel;
								GVar.Instance.playerBase.requestUnitSlot.sizeLevel = message.sizeLevel;

								// Reserves as many new unit ids as the unit's size at that level,
								// stores them in the request slot, then queues them as
								// DonateTroopsIds, which goes out with the next SendContainer.
								byte size = GVar.Instance.GetUnitSizeAtLevel(GVar.Instance.playerBase.requestUnitSlot.unitType, message.sizeLevel);
								List<int> ids = new List<int>(GVar.Instance.playerBase.GetNextXUnitIdsAndIncreaseAfter(size));
								GVar.Instance.playerBase.requestUnitSlot.SetIds(ids);
								troopDonateReceived = true;

								// Send the ids to the server
								AddContainer("DonateTroopsIds", SerializeContainer(new DonateTroopsIdsMessage(ids.ToArray())));

								Debug.Log("Troops donation got: " + (UnitBase.UnitType)message.unitType + ": " + message.sizeLevel + "," + message.damageLevel + "," + message.healthLevel);
							}
						}
					} else if(receivedContainer.name[i].Equals("EnemyBuildingInfo")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								OutOfSyncMessage message = new OutOfSyncMessage();
								message = (OutOfSyncMessage)protoBuffer.Deserialize(ms2, message, typeof(OutOfSyncMessage));
								enemyBuildingResourcesServer = message.message;
							}
						}
					} else if(receivedContainer.name[i].Equals("GeneratedDestroyables")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								GeneratedDestroyablesMessage message = new GeneratedDestroyablesMessage();
								message = (GeneratedDestroyablesMessage)protoBuffer.Deserialize(ms2, message, typeof(GeneratedDestroyablesMessage));
								// Stored for the GUI only when the server sent at least one id.
								if(message.ids != null && message.ids.Length > 0) {
									Debug.Log ("New destroyables generated!");
									ServerGUIBridge.newDestroyablesMessage = message;
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("InAppPurchase")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								InAppPurchasMessage message = new InAppPurchasMessage();
								message = (InAppPurchasMessage)protoBuffer.Deserialize(ms2, message, typeof(InAppPurchasMessage));

								if(message.success) {
									Debug.Log("Successfull in-app purchase!");
								} else {
									Debug.Log("Purchase failed!");
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("GooglePlayPurchase")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								InAppPurchaseMessageGooglePlay message = new InAppPurchaseMessageGooglePlay();
								message = (InAppPurchaseMessageGooglePlay)protoBuffer.Deserialize(ms2, message, typeof(InAppPurchaseMessageGooglePlay));
								
								// The server's validation result is passed to IAPAgent, success
								// with the item id and failure with whether the verification
								// server could be reached.
								if(message.success) {
									IAPAgent.OurServerValidationSuccess(message.itemID);
									Debug.Log("Successfull Google Play purchase!");
								} else {
									IAPAgent.OurServerValidationFailed(message.itemID, message.verificationServerConnectionFailed);
									Debug.Log("Google Play purchase failed!");
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("IapServerAvailable")) {
						if(sendActionsToServer) {
							// These two entries carry no payload; they only tell IAPAgent whether
							// to continue a purchase.
							IAPAgent.StartPurchaseAfterServerOk();
						}
					} else if(receivedContainer.name[i].Equals("IapServerNotAvailable")) {
						if(sendActionsToServer) {
							IAPAgent.DontStartPurchaseAfterServerFail();
						}
					}  else if(receivedContainer.name[i].Equals("DifferentGameFoundWithGameCenterID")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								GameCenterIDMessage message = new GameCenterIDMessage();
								message = (GameCenterIDMessage)protoBuffer.Deserialize(ms2, message, typeof(GameCenterIDMessage));

								Debug.Log("Different game found with my game center id. New userID: " + message.newUserId);
								ServerGUIBridge.differentGameCenterGameFound = true;
								ServerGUIBridge.differentGameCenterGameUserId = message.newUserId;
								ServerGUIBridge.differentGameCenterGameAdditionalId = message.newAdditionalId;
							}
						}
					} else if(receivedContainer.name[i].Equals("FriendsData")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {

								Debug.Log ("Received friends data");
								FriendsData message = new FriendsData();
								message = (FriendsData)protoBuffer.Deserialize(ms2, message, typeof(FriendsData));

								ServerGUIBridge.friendsData = message;
								ServerGUIBridge.CallFriendsListReceived();
							}
						}
					} else if(receivedContainer.name[i].Equals("PublicDnsMessage")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								PublicDnsMessage message = new PublicDnsMessage();
								message = (PublicDnsMessage)protoBuffer.Deserialize(ms2, message, typeof(PublicDnsMessage));

								Debug.Log("Received dns: " + message.publicDns);
								// Kept for the next Connect(true), which dials this host instead
								// of the default one.
								reconnectDns = message.publicDns;
							}
						}
					} else if(receivedContainer.name[i].Equals("Command")) {
						if(sendActionsToServer) {
							using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
								Command message = new Command();
								message = (Command)protoBuffer.Deserialize(ms2, message, typeof(Command));
	
								Debug.Log("Received command: " + message.name);
								// Only the AdditionalReward command is acted on: its parameter is
								// given to the user as that many medals.
								if(message.name.Equals("AdditionalReward")) {
									GVar.Instance.user.GiveResource(new GameResource(message.parameter, GameResource.ResourceType.Medals));
								}
							}
						}
					} else if(receivedContainer.name[i].Equals("CountryCode")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							ClientIPMessage message = new ClientIPMessage();
							message = (ClientIPMessage)protoBuffer.Deserialize(ms2, message, typeof(ClientIPMessage));
							Debug.Log("Received country code: " + message.clientIP);
							// The clientIP field of this message carries the country code.
							GVar.Instance.user.countryCode = message.clientIP;
						}
					} else if(receivedContainer.name[i].Equals("SpecialOfferMessage")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							SpecialOfferMessage message = new SpecialOfferMessage();
							message = (SpecialOfferMessage)protoBuffer.Deserialize(ms2, message, typeof(SpecialOfferMessage));

							Debug.Log("Received Special offer: " + message.offerId + ", " + message.hoursValid + "," + message.offerStartTime);
							GVar.Instance.user.currentSpecialOfferId = message.offerId;
							GVar.Instance.user.currentSpecialOfferLengthHours = message.hoursValid;
							GVar.Instance.user.currentSpecialOfferStartTime = message.offerStartTime;
							ServerGUIBridge.showDiscountPopup = true;
						}
					} else if(receivedContainer.name[i].Equals("ResetVideosWatched")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							Debug.Log("Reset videos watched");
							Command message = new Command();
							message = (Command)protoBuffer.Deserialize(ms2, message, typeof(Command));
							GVar.Instance.user.videosWatchedToday = 0;
						}
    				} else if(receivedContainer.name[i].Equals("AnnouncementsMessage")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							Debug.Log("Got new announcements");
							AnnouncementsMessage message = new AnnouncementsMessage();
							message = (AnnouncementsMessage)protoBuffer.Deserialize(ms2, message, typeof(AnnouncementsMessage));

							if(message != null) {
								ServerGUIBridge.announcementsMessage = message;
							}
						}
					} else if(receivedContainer.name[i].Equals("LatestAnnouncements")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							Debug.Log("Got new announcements (NEWS)");
							AnnouncementsMessage message = new AnnouncementsMessage();
							message = (AnnouncementsMessage)protoBuffer.Deserialize(ms2, message, typeof(AnnouncementsMessage));
							if(message != null) {
								ServerGUIBridge.newsAnnouncements = message;
								ServerGUIBridge.CallNewsItemsReceived();
							}
						}
    				} else if(receivedContainer.name[i].Equals("BlueprintRandomSeed")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							Debug.Log("Got Blueprint random seed");
							BlueprintRandomSeed message = new BlueprintRandomSeed();
							message = (BlueprintRandomSeed)protoBuffer.Deserialize(ms2, message, typeof(BlueprintRandomSeed));
							if(message != null) {
								// The seed goes to the battle controller's blueprint random
								// source.
								GVar.Instance.battleController.InitBlueprintRandom(message.seed);
							}
    				}
					} else if(receivedContainer.name[i].Equals("NewDailyMissions")) {
						using(System.IO.MemoryStream ms2 = new System.IO.MemoryStream(receivedContainer.data[i])) {
							DailyMissionsMessage message = new DailyMissionsMessage();
							message = (DailyMissionsMessage)protoBuffer.Deserialize(ms2, message, typeof(DailyMissionsMessage));
							if(message != null) {
								List<DailyMissionTask> tasks = new List<DailyMissionTask>();
								// Task types and counters are parallel arrays read by index; every
								// task gets the same hqLevel from the message.
								for(int j=0; j < message.taskTypes.Length; j++) {
									tasks.Add(new DailyMissionTask((DailyMissionType)message.taskTypes[j], message.hqLevel, message.taskCounters[j]));
								}

								GVar.Instance.user.currentDailyMissionTasks = tasks;
								GVar.Instance.user.currentDailyMissionState = DailyMissionsState.MissionsGenerated;
								GVar.Instance.user.allDailyMissionsCompletedBlueprintReward = (BlueprintType)message.allCompletedRewardBlueprintType;

								ServerGUIBridge.CallDailyMissionsReceived();
							}
						}
					} else {
						// Unknown names are logged and skipped.
						Debug.Log("other message?");
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns exactly the bytes protobuf wrote. MemoryStream.GetBuffer returns the whole internal
	/// buffer, usually longer than the data, so the result is cut to Position.
	/// </summary>
	private static byte[] SerializeContainer(object c) {
		lock(netClientLock) {
			MemoryStream ms1 = new MemoryStream();
			protoBuffer.Serialize(ms1, c);
			
			byte[] result = null;
			
			using(MemoryStream ms = new MemoryStream()) {
				protoBuffer.Serialize(ms, c);
				result = new byte[ms.Position];
				byte[] buff = ms.GetBuffer();
				Array.Copy(buff, result, result.Length);
			}
			return result;
		}
	}

	/// <summary>
	/// Flushes the outgoing queue as one framed Container and moves every entry into the backups
	/// until receipts confirm it. OnBeginRead calls it after each frame, and the load, reconnect
	/// and disconnect paths call it directly.
	/// </summary>
	private static void SendContainer() {
		lock(netClientLock) {
			try {
				if(disconnected) {
					return;
				}
				// After a reconnect, the queue is held until the first sync reply; the messages
				// stay queued and go out on a later call.
				if(reconnecting && !justReconnected) {
					Debug.Log("Don't send yet, reconnecting...");
					return;
				}
				bool hasSync = false;
				foreach(string n in containerNames) {
					if(n == "sync") {
						hasSync = true;
					}
				}
				// At most one sync message per send: while playing, one is added when none is
				// queued. It carries coins, supplies, medals, unit count, the last receipts, the
				// game timestamp and the last activity time.
				if(!hasSync && GVar.Instance.isPlaying) {
					SyncConnection sync = new SyncConnection(0, GVar.Instance.user.coins, GVar.Instance.user.supplies, GVar.Instance.user.medals, GVar.Instance.playerBase.baseUnits.Count, returnReceipts, 
			                                             GVar.Instance.timestamp, UserActiveCheck.lastActivityTime);
					AddContainer("sync", SerializeContainer(sync));
				}

				MemoryStream ms = new MemoryStream();
				BinaryWriter bw = new BinaryWriter(ms);
				
				// Copies the ArrayList into a jagged array for the Container; every entry must be
				// a byte array.
				int l = containerDatas.Count;
				byte[][] b = new byte[l][];
				int k = 0;
				foreach(byte[] d in containerDatas) {
					b[k] = d;
					k++;
				}
				
				Container container = new Container(containerNames.ToArray(), b, containerOrderNumbers.ToArray());
				byte[] b2 = SerializeContainer(container);
				// The frame is a 4-byte little-endian length from BinaryWriter followed by the
				// body, the layout OnBeginRead expects.
				bw.Write(b2.Length);
				bw.Write(b2);
				
				// Asynchronous send through SendStream; it does nothing when there is no
				// connection.
				SendStream(ms, true, false);
			} catch(Exception e) {
				Debug.Log("Error sending message to server! " + e.Message);
			}
			// Runs even when the send above threw: each queued message is copied into the backups
			// unless its order number is already there, and the queue is emptied, so nothing is
			// lost before the next sync reply puts unconfirmed messages back.
			for(int i=0; i < containerNames.Count; i++) {
				// Checking by order number backs up a resent message only once.
				if(!backupContainerOrderNumbers.Contains(containerOrderNumbers[i])) {
					backupContainerNames.Add(containerNames[i].Clone() as string);
					byte[] data = containerDatas[i] as byte[];
					backupContainerDatas.Add(data.Clone() as byte[]);
					backupContainerOrderNumbers.Add(containerOrderNumbers[i]);
				}
			}
			containerDatas.Clear();
			containerNames.Clear();
			containerOrderNumbers.Clear();
			// Play stops only after this flush, so the next SendContainer adds no more sync
			// messages.
			if(GVar.Instance.requestStopSyncingToServer) {
				GVar.Instance.isPlaying = false;
			}
		}
	}

	/// <summary>
	/// Opens a new TCP connection, always replacing client and networkStream. With reconnecting
	/// false it also starts the read loop and resets the sync time; with true it leaves both to
	/// SendReconnectMessage and IsConnected, which call it in that order. Returns false on any
	/// exception.
	/// </summary>
	public static bool Connect(bool reconnecting = false) {
		lock(netClientLock) {
			try{
				// GAME_SERVER ("host:port") points the game at another server, e.g. the stand-in on this machine.
				string server = Environment.GetEnvironmentVariable("GAME_SERVER");
				// GAME_SERVER is split at its last colon: for a value ending in ":9000" the port
				// is 9000 and everything before that colon is the host. Without a colon, Substring
				// gets -1 and throws, and Connect returns false.
				string host = string.IsNullOrEmpty(server) ? url : server.Substring(0, server.LastIndexOf(':'));
				int serverPort = string.IsNullOrEmpty(server) ? port : int.Parse(server.Substring(server.LastIndexOf(':') + 1));
				// A host received from the server takes priority on reconnect but keeps the port
				// chosen above.
				if(reconnecting && reconnectDns != null && reconnectDns.Length > 1) {
					Debug.Log("Reconnect with dns: " + reconnectDns);
					client = new TcpClient(reconnectDns, serverPort);
				} else {
					client = new TcpClient(host, serverPort);
				}
				// KeepAlive lets the operating system notice a dead peer on an idle connection.
				client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
				networkStream = client.GetStream();
				// A fresh connection starts reading prefixes right away; a reconnect does not,
				// because SendReconnectMessage starts the read after its own send.
				if(!reconnecting) {
					networkStream.BeginRead(received, 0, 4, new AsyncCallback(OnBeginRead), networkStream);
				}
				if(!reconnecting) {
					lastSyncTime = DateTime.UtcNow;
				}
			} catch (ArgumentNullException e) {
				Debug.Log ("ArgumentNullException: {0}" + e);
				return false;
			} catch (SocketException e) {
				Debug.Log ("SocketException: {0}" + e);
				return false;
			} catch (Exception) {
				return false;
			}
			return true;
	}
	}

	/// <summary>
	/// Queues the local CSV MD5 when sendActionsToServer is set; a CSVDataUpdate entry coming back
	/// is handled in ProcessIncomingData.
	/// </summary>
	public static void CheckCsvData(string myCsvDataMD5)
	{
		if(sendActionsToServer) {
			CSVDataUpdate data = new CSVDataUpdate(myCsvDataMD5);
			AddContainer("CSVDataUpdate", SerializeContainer(data));
		}
	}

	/// <summary>
	/// Queues a load request with a fixed version string and the current UTC time; with start it
	/// flushes at once, otherwise it goes out after the next received frame. loadingMode stays true
	/// until the reply is handled.
	/// </summary>
	public static void LoadSaveFile(string name, string saveFileName, bool start = false) {
		lock(netClientLock) {
			ProtoSaveFile load = new ProtoSaveFile(name, saveFileName, new byte[0] ,"2.3.0.0", DateTime.UtcNow);
			AddContainer("load", SerializeContainer(load));
			if(start) {
				SendContainer();
			}
			loadingMode = true;
		}
	}

	/// <summary>
	/// Same as LoadSaveFile for an id-based load; customTimeStamp of MinValue means use the current
	/// UTC time.
	/// </summary>
	public static void LoadSaveFileWithUserId(long userId, string userName, bool sendContainerImmediately, long additionalId, DateTime customTimeStamp)
	{
		lock(netClientLock) {
			DateTime useTimeStamp = DateTime.UtcNow;
			if(customTimeStamp != DateTime.MinValue) {
				useTimeStamp = customTimeStamp;
			}

			ProtoSaveFileWithUserId load = new ProtoSaveFileWithUserId(userId, userName, new byte[0], "2.3.0.0", useTimeStamp, additionalId);
			AddContainer("LoadWithUserId", SerializeContainer(load));
			GVar.Instance.DebugText("Loading with userId: " + userId);
			
			if(sendContainerImmediately) {
				SendContainer();
			}
			loadingMode = true;
		}
	}

	/// <summary>
	/// Queues the request without flushing and turns on loadingMode.
	/// </summary>
	public static void LoadSinglePlayerLevel(string name, string saveFileName, bool start = false) {
		lock(netClientLock) {
			ProtoSaveFile load = new ProtoSaveFile(name, saveFileName, new byte[0], "2.3.0.0", DateTime.UtcNow);
			AddContainer("loadSinglePlayer", SerializeContainer(load));
			loadingMode = true;
		}
	}

	public static DeviceOS GetCurrentDeviceOs() {
		DeviceOS currentDeviceType = DeviceOS.iOS;
		currentDeviceType = DeviceOS.Android;
		return currentDeviceType;
	}

	/// <summary>
	/// The Send methods from here on queue a message, most stamped with the game timestamp and
	/// gated by sendActionsToServer; all of them wait for the next SendContainer.
	/// </summary>
	public static void SendNewBuildingCommand(int buildingType, byte x, byte y) {
		if(sendActionsToServer) {
			NewBuildingAction action = new NewBuildingAction(buildingType, x, y, GVar.Instance.timestamp);
			AddContainer("NewBuildingBuilt", SerializeContainer(action));
		}
	}

	public static void SendBuildingCommand(int buildingId, BuildingBase.BuildingActions action) {
		if(sendActionsToServer) {
			BuildingAction a = new BuildingAction(buildingId, (int)action, GVar.Instance.timestamp);
			AddContainer("BuildingAction", SerializeContainer(a));
		}
	}

	public static void SendDestroyableCommand(int destroyableId, DestroyableBase.DestroyableAction action) {
		if(sendActionsToServer) {
			DestroyableAction a = new DestroyableAction(destroyableId, (int)action, GVar.Instance.timestamp);
			AddContainer("DestroyableAction", SerializeContainer(a));
		}
	}
	
	public static void SendTerrainChangeCommand(Base.TerrainType terrainType) {
		if(sendActionsToServer) {
			TerrainChangeMessage terrain = new TerrainChangeMessage((int)terrainType);
			AddContainer("TerrainChange", SerializeContainer(terrain));
		}
	}
	
	public static void SendAddUnitCommand(UnitBase.UnitType unitType, byte trainAmount, int buildingId, bool adding) {
		if(sendActionsToServer) {
			TrainUnit trainCounter = new TrainUnit((byte)unitType, trainAmount, buildingId, adding, false, GVar.Instance.timestamp);
			AddContainer("TrainUnit", SerializeContainer(trainCounter));
		}
	}

	public static void SendMoveCommand(string moveType, int id, int x, int y) {
		if(sendActionsToServer) {
			// Coordinates are cast to byte, so in an unchecked context values outside 0 to 255
			// wrap, for example 300 becomes 44.
			MoveAction move = new MoveAction(moveType, id, (byte)x, (byte)y, GVar.Instance.timestamp);
			AddContainer("MoveAction", SerializeContainer(move));
		}
	}
	
	public static void SendAllocateUnitCommand(byte slot, byte unitType, bool adding) {
		if(sendActionsToServer) {
			AllocateUnitAction allocateUnit = new AllocateUnitAction(slot, unitType, adding, GVar.Instance.timestamp);
			AddContainer("AllocateUnitAction", SerializeContainer(allocateUnit));
		}
	}

	/// <summary>
	/// In replay mode battle actions are dropped, so a replay sends nothing to the server.
	/// </summary>
	public static void SendBuildingDamageCommand(int buildingId, int unitId, float damageBonus, BattleCardBase.CardType cardType, float damageReduction, float buildingHpAfterHit) {
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
			return;
		}

		if(sendActionsToServer) {
			BuildingDamageAction buildingDamage = new BuildingDamageAction(buildingId, unitId, damageBonus, (int)cardType, damageReduction, buildingHpAfterHit, GVar.Instance.timestamp);
			AddContainer("BuildingDamageAction", SerializeContainer(buildingDamage));
		}
	}

	public static void SendDeployUnitCommand(int slot) {
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
			return;
		}

		if(sendActionsToServer) {
			DeployUnitAction deployUnit = new DeployUnitAction(slot, GVar.Instance.timestamp);
			AddContainer("DeployUnitAction", SerializeContainer(deployUnit));
		}
	}

	public static void SendBattleEndCommand() {
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
			return;
		}

		if(sendActionsToServer) {
			BattleEndAction battleEnd = new BattleEndAction(GVar.Instance.timestamp);
			AddContainer("BattleEndAction", SerializeContainer(battleEnd));

			// Setting reconnectTimer to 10 keeps IsConnected from reconnecting during a longer
			// wait for the server after a battle.
			reconnectTimer = 10;
		}
	}

	public static void SendResearchUnitCommand(UnitBase.UnitType unitType, ResearchType researchType) {
		if(sendActionsToServer) {
			ResearchUnitAction researchUnit = new ResearchUnitAction((int)unitType, (byte)researchType, GVar.Instance.timestamp);
			AddContainer("ResearchUnitAction", SerializeContainer(researchUnit));
		}
	}

	/// <summary>
	/// Stamped with the game timestamp; the overload below takes an explicit action time instead.
	/// </summary>
	public static void SendCommand(string command, int parameter = 0) {
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
			return;
		}
		
		if(sendActionsToServer) {
			Command cmd = new Command(command, parameter, GVar.Instance.timestamp);
			AddContainer("Command", SerializeContainer(cmd));
		}
	}

	public static void SendCommand(string command, DateTime actionTime, int parameter = 0) {
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
			return;
		}

		if(sendActionsToServer) {
			Command cmd = new Command(command, parameter, actionTime);
			AddContainer("Command", SerializeContainer(cmd));
		}
	}

	public static void SendFinishUnitTrainingCommand(int buildingId) {
		if(sendActionsToServer) {
			FinishUnitTrainingAction finishUnit = new FinishUnitTrainingAction(buildingId, GVar.Instance.timestamp);
			AddContainer("FinishUnitTrainingAction", SerializeContainer(finishUnit));
		}
	}

	public static void SendSaveAsCommand(string name) {
		if(sendActionsToServer) {
			SaveAsAction saveAs = new SaveAsAction(name);
			AddContainer("SaveAsAction", SerializeContainer(saveAs));
		}
	}

	public static void SendRequestUserInfo() {
		if(sendActionsToServer) {
			ListByID userInfo = new ListByID(0);
			AddContainer("UserInfo", SerializeContainer(userInfo));
		}
	}

	/// <summary>
	/// Queued without checking sendActionsToServer, like the layout, chat and board methods below.
	/// </summary>
	public static void SendReserveUnitCommand(int id, int i) {
		SetReserveUnitAction reserveUnit = new SetReserveUnitAction(id, i);
		AddContainer("SetReserveUnitAction", SerializeContainer(reserveUnit));
	}

	/// <summary>
	/// Takes the current id and position of every building and destroyable in the player's base
	/// into parallel arrays, one index per object, and queues them with the layout index.
	/// </summary>
	public static void SendNewLayoutAction(int layoutIndex) {
		int bCount = GVar.Instance.playerBase.baseBuildings.Count;
		int dCount = GVar.Instance.playerBase.baseDestroyables.Count;
		int[] buildingIds = new int[bCount];
		int[] buildingXs = new int[bCount];
		int[] buildingYs = new int[bCount];
		int[] destroyableIds = new int[dCount];
		int[] destroyableXs = new int[dCount];
		int[] destroyableYs = new int[dCount];
		for(int i=0; i < bCount; i++) {
			BuildingBaseMapCheck bm = GVar.Instance.playerBase.baseBuildings[i].GetMapCheck();
			buildingIds[i] = bm.id;
			buildingXs[i] = bm.xPos;
			buildingYs[i] = bm.yPos;
		}
		for(int i=0; i < dCount; i++) {
			DestroyableBaseMapCheck dm = GVar.Instance.playerBase.baseDestroyables[i].GetMapCheck();
			destroyableIds[i] = dm.id;
			destroyableXs[i] = dm.xPos;
			destroyableYs[i] = dm.yPos;
		}
		NewLayoutAction l = new NewLayoutAction(layoutIndex, buildingIds, buildingXs, buildingYs, destroyableIds, destroyableXs, destroyableYs);
		AddContainer("NewLayoutAction", SerializeContainer(l));
	}

	public static void SendChatMessage(string message) {
		ChatMessage chatMessage = new ChatMessage(GVar.Instance.user.name, GVar.Instance.user.userID, string.Empty, GVar.Instance.user.allianceId, message);
		AddContainer("ChatMessage", SerializeContainer(chatMessage));
	}

	public static void SendAllianceChatMessage(string message) {
		AllianceChatMessage allianceChatMessage = new AllianceChatMessage(GVar.Instance.user.name, GVar.Instance.user.userID, string.Empty, GVar.Instance.user.allianceId, message, 0, GVar.Instance.timestamp);
		AddContainer("AllianceChatMessage", SerializeContainer(allianceChatMessage));
	}

	public static void RequestAllianceChatMessages(long allianceId) {
		GetAllianceChatMessages getAllianceChatMessages = new GetAllianceChatMessages(allianceId, null, 0);
		AddContainer("GetAllianceChatMessages", SerializeContainer(getAllianceChatMessages));
	}

	/// <summary>
	/// Create, edit and delete all queue the same entry name; only the item's own fields tell the
	/// server which action it is.
	/// </summary>
	public static void CreateNewBoardMessage(AllianceBoardMessageItem newBoardMessage) {
		//new
		AddContainer ("AllianceBoardMessageItem", SerializeContainer (newBoardMessage));
	}

	public static void EditBoardMessage(AllianceBoardMessageItem editedBoardMessage) {
		// edit
		AddContainer ("AllianceBoardMessageItem", SerializeContainer (editedBoardMessage));
	}

	public static void DeleteBoardMessage(AllianceBoardMessageItem deleteBoardMessage) {
		// delete
		AddContainer ("AllianceBoardMessageItem", SerializeContainer (deleteBoardMessage));
	}
	
	/// <summary>
	/// An empty request object is enough to ask for the board.
	/// </summary>
	public static void RequestBoardMessages () {
		// Just request messages
		AllianceBoardMessages allianceBoardMessages = new AllianceBoardMessages();
		AddContainer("GetAllianceBoardMessages", SerializeContainer(allianceBoardMessages));
	}

	public static void EditBoardTopic(string newTopic) {
		AllianceBoardMessageItem allianceBoardMessage = new AllianceBoardMessageItem ();
		allianceBoardMessage.messageContent = newTopic;
		// The new topic travels as the content of a board item with actionType 3.
		allianceBoardMessage.actionType = 3;
		AddContainer ("AllianceBoardMessageItem", SerializeContainer (allianceBoardMessage));
	}

	public static void AllianceBoardMessageSeen(long timeStampTicks) {
		AllianceBoardMessageSeen a = new AllianceBoardMessageSeen(timeStampTicks);
		AddContainer ("AllianceBoardMessageSeen", SerializeContainer (a));
	
	}

	public static void SendRequestAlliancesList() {
		if(sendActionsToServer) {
			AllianceListMessage allianceListMessage = new AllianceListMessage();
			AddContainer("ListAlliances", SerializeContainer(allianceListMessage));
		}
	}
	
	public static void SendRequestAllianceUserList(long id) {
		if(sendActionsToServer) {
			ListByID listByID = new ListByID(id);
			AddContainer("ListAllianceUsers", SerializeContainer(listByID));
		}
	}

	public static void SendRequestJoinAlliance(long id) {
		if(sendActionsToServer) {
			JoinAllianceAction joinAlliance = new JoinAllianceAction(id, GVar.Instance.timestamp); 
			AddContainer("JoinAlliance", SerializeContainer(joinAlliance));

			// Might be longer in join sequences...
			reconnectTimer = 10;
		}
	}
	
	public static void SendRequestCreateAlliance(string allianceName, byte lockType, int minBattleRank, short flagFrame, short flagBanner, string description) {
		if(sendActionsToServer) {
			CreateAlliance createAlliance = new CreateAlliance(allianceName, lockType, minBattleRank, flagFrame, flagBanner, description);
			AddContainer("CreateAlliance", SerializeContainer(createAlliance));
		}
	}

	public static void SendRequestEditAlliance(string allianceName, byte lockType, int minBattleRank, short flagFrame, short flagBanner, string description) {
		if(sendActionsToServer) {
			EditAlliance editAlliance = new EditAlliance(allianceName, lockType, minBattleRank, flagFrame, flagBanner, description);
			AddContainer("EditAlliance", SerializeContainer(editAlliance));
		}
	}

	/// <summary>
	/// Leaving goes out as a generic Command; the server's LeaveAlliance entry then clears the
	/// local alliance fields.
	/// </summary>
	public static void SendRequestLeaveFromAlliance() {
		if(sendActionsToServer) {
			SendCommand("LeaveAlliance", 0);

			// Might be longer in join sequences...
			reconnectTimer = 10;
		}
	}
	
	public static void SendGetAllianceData(long allianceId) {
		if(sendActionsToServer) {
			GetAllianceData getAllianceData = new GetAllianceData();
			getAllianceData.allianceId = allianceId;
			AddContainer("GetAllianceData", SerializeContainer(getAllianceData));
		}
	}
	
	public static void SendReportPlayer(long myId, string myName, long reportedId, string reportedName, string reportedMessage) {
		if(sendActionsToServer) {
			ReportPlayerMessage reportPlayer = new ReportPlayerMessage(myName, myId, reportedName, reportedId, reportedMessage);
			AddContainer("ReportPlayer", SerializeContainer(reportPlayer));
		}
	}
	
	/// <summary>
	/// gameCenterFriendIds is always null here, so friends data is requested only when
	/// FB.IsLoggedIn is true.
	/// </summary>
	public static void RequestFriendsFromOurServer () {
		
		string[] gameCenterFriendIds = null;
		string[] facebookFriendIds = null;
		
		if(FB.IsLoggedIn) {
			facebookFriendIds = FacebookHandler.friendIdsArray;
		}
		
		if(gameCenterFriendIds != null || facebookFriendIds != null) {
			Debug.Log ("CALL DONE!");
			RequestFriendsData (gameCenterFriendIds, facebookFriendIds);
		}
	}

	/// <summary>
	/// Used right after Connect(true): it bypasses the queue, sends a single-entry Container with
	/// order number 0 framed like SendContainer does, then starts the read loop on the new stream.
	/// The queue is untouched, and SendContainer holds it until the first sync reply.
	/// </summary>
	public static void SendReconnectMessage(long userId) {
		if(sendActionsToServer) {
			lock(netClientLock) {	
				MemoryStream ms1 = new MemoryStream();
				BinaryWriter bw1 = new BinaryWriter(ms1);
				
				string secondContainerName = "ReconnectWithId";
				byte[] l2 = SerializeContainer(new ReconnectWithId(userId));
				
				Container secondContainer = new Container(new string[] { secondContainerName }, 
				                                          new byte[][] { l2 }, new int[1]);
				byte[] b = SerializeContainer(secondContainer);
				bw1.Write(b.Length);
				bw1.Write(b);
				
				SendStream(ms1, true, false);
				
				// Starts reading prefixes here because Connect(true) did not.
				client.GetStream().BeginRead(received, 0, 4, new AsyncCallback(OnBeginRead), networkStream);
			}
		}
	}
	
	public static void SendEnterNameCommand(string value) {
		lock(netClientLock) {
			AddContainer("EnterNameAction", SerializeContainer(new EnterNameAction(value))); 
		}
	}
	
	public static void SendAttackBuildingCommand (int slotId, int buildingId) {
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
			return;
		}
		
		lock(netClientLock) { 
			AddContainer ("AttackBuildingAction", SerializeContainer (new AttackBuildingAction (slotId, buildingId, GVar.Instance.timestamp)));
		}
	}
	
	public static void SendGetWarInfoCommand (int warId) {
		
		lock(netClientLock) {
			// Only the war id matters in the request; the other fields are empty, -1 or MinValue.
			AddContainer ("GetWarInfo", SerializeContainer (new GetWarInfo (warId, null, null, null, -1, null, null, DateTime.MinValue, DateTime.MinValue, null, null, null, null)));
		}
		
	}
	
	public static void SendGetPreviousWarInfoCommand(int warId) {
		
		lock(netClientLock) {
			AddContainer ("GetPreviousWarInfo", SerializeContainer (new GetWarInfo (warId, null, null, null, -1, null, null, DateTime.MinValue, DateTime.MinValue, null, null, null, null)));
		}
	}

	public static void SendDonateTroopsCommand(byte slot, UnitBase.UnitType unitType, long senderId, long receiverId) {
		lock(netClientLock) {
			// Level fields are 0 in the request; the server's DonateTroopsResults entry reports
			// the outcome.
			AddContainer("DonateTroops", SerializeContainer(new DonateTroopsAction(slot, (byte)unitType, 0, 0, 0, senderId, receiverId)));
		}
	}

	public static void SendReplayCommand(int commandId, int fixedFrameNumber, ReplayObject.ReplayCommandType commandType, ReplayObject.ReplayCommandParameters commandParameters) {
		lock(netClientLock) {
			ReplayCommandMessage replayCommand = new ReplayCommandMessage(commandId, fixedFrameNumber, (byte)commandType, commandParameters.intParameters, commandParameters.floatParameters);
			AddContainer("ReplayCommandMessage", SerializeContainer(replayCommand));
		}
	}

	public static void SendAllianceAction(long targetUserId, byte actionType) {
		lock(netClientLock) {
			AllianceAction allianceAction = new AllianceAction(targetUserId, actionType, GVar.Instance.timestamp);
			AddContainer("AllianceAction", SerializeContainer(allianceAction));
		}
	}

	public static void SendAllianceAction(long targetUserId, byte actionType, DateTime timestamp) {
		lock(netClientLock) {
			AllianceAction allianceAction = new AllianceAction(targetUserId, actionType, timestamp);
			AddContainer("AllianceAction", SerializeContainer(allianceAction));
		}
	}

	public static void SendAlliancePromotionAction(long targetUserId, AllianceAction.PromotionStatusType newRank) {
		lock(netClientLock) {
			// Promotion uses a fixed action type with the new rank cast to a byte.
			AllianceAction allianceAction = new AllianceAction(targetUserId, AllianceAction.ACTION_TYPE_ALLIANCE_PROMOTION, (byte)newRank, GVar.Instance.timestamp);
			AddContainer("AllianceAction", SerializeContainer(allianceAction));
		}
	}

	public static void SendInAppPurchase(byte itemIndex, string itemID, string receiptData, bool isSpecialOfferPurchase) {
		lock(netClientLock) {
			InAppPurchasMessage inAppPurchase = new InAppPurchasMessage(itemIndex, itemID, receiptData, isSpecialOfferPurchase, GVar.Instance.timestamp);
			AddContainer("InAppPurchase", SerializeContainer(inAppPurchase));
		}
	}

	/// <summary>
	/// Same as SendInAppPurchase with the transaction id added.
	/// </summary>
	public static void SendInAppPurchaseNew(byte itemIndex, string itemID, string receiptData, bool isSpecialOfferPurchase, string transactionId) {
		lock(netClientLock) {
			InAppPurchasMessage inAppPurchase = new InAppPurchasMessage(itemIndex, itemID, receiptData, isSpecialOfferPurchase, GVar.Instance.timestamp);
			inAppPurchase.transactionID = transactionId;
			AddContainer("InAppPurchase", SerializeContainer(inAppPurchase));
		}
	}

	public static void SendGooglePlayIABPurchase(string itemID, string purchaseData, string signature, bool isSpecialOfferPurchase) {
		lock(netClientLock) {
			InAppPurchaseMessageGooglePlay inAppPurchase = new InAppPurchaseMessageGooglePlay(itemID, purchaseData, signature, GVar.Instance.timestamp, isSpecialOfferPurchase);
			AddContainer("InAppPurchaseMessageGooglePlay", SerializeContainer(inAppPurchase));
		}
	}

	public static void SendGameCenterID(string identifier) {
		lock(netClientLock) {
			GameCenterIDMessage gameCenterID = new GameCenterIDMessage(identifier);
			AddContainer("GameCenterIDMessage", SerializeContainer(gameCenterID));
		}
	}

	public static void SendFacebookID(string identifier) {
		lock(netClientLock) {
			FacebookIDMessage facebookID = new FacebookIDMessage(identifier);
			AddContainer("FacebookIDMessage", SerializeContainer(facebookID));
		}
	}

	public static void SendPushNotificationID(string identifier) {
		lock (netClientLock) {
			PushNotificationIDMessage pushNotificationID = new PushNotificationIDMessage(identifier);
			AddContainer("PushNotificationIDMessage", SerializeContainer(pushNotificationID));
		}
	}

	public static void SendAndroidPushNotificationID(string identifier) {
		lock (netClientLock) {
			PushNotificationIDMessage pushNotificationID = new PushNotificationIDMessage(identifier);
			AddContainer("AndroidPushNotificationIDMessage", SerializeContainer(pushNotificationID));
		}
	}


	public static void RequestFriendsData(string[] gameCenterIds, string[] facebookIds) {
		lock(netClientLock) {
			FriendsData friendsData = new FriendsData(gameCenterIds, facebookIds);
			AddContainer("FriendsData", SerializeContainer(friendsData));
		}
	}
	
	public static void SearchAlliance (string searchString) {
		
		lock(netClientLock) {
			
			SearchAllianceAction searchAction = new SearchAllianceAction(searchString);
			AddContainer("SearchAllianceAction", SerializeContainer(searchAction));
			
		}
	}
	
	public static void RequestPlayerTopList (string localizationId) {
		lock(netClientLock) {
			RequestTopList toplist = new RequestTopList(false, localizationId, GVar.Instance.timestamp);
    		AddContainer("RequestTopList", SerializeContainer(toplist));
		}
	}
	
	public static void SendUnitPositions(int[] ids, short[] xs, short[] ys) {
	}
	
	public static void SendIP(string myExtIP) {
		lock(netClientLock) {
			ClientIPMessage ipMsg = new ClientIPMessage(myExtIP);
			AddContainer("ClientIP", SerializeContainer(ipMsg));
		}
	}
	
	public static void SendTeslaChargeLeftMessage(int buildingId, int chargeLeft) {
		lock(netClientLock) {
			TeslaTowerChargeLeft teslaCharge = new TeslaTowerChargeLeft(buildingId, chargeLeft); 
			AddContainer("TeslaTowerChargeLeft", SerializeContainer(teslaCharge));
		}
	}
	
	public static void sendReplayDebugMessage(string item) {
		lock(netClientLock) { 
			// Replay debug text is queued only when Replay.useReplayDebug is on and
			// BuildHelper.isZalrizoBuildMode is off.
			if(!BuildHelper.isZalrizoBuildMode && Replay.useReplayDebug) {
				ReplayDebugMessage replayDebug = new ReplayDebugMessage(item); 
				AddContainer("ReplayDebugMessage", SerializeContainer(replayDebug));
			}
		}
	}

	/// <summary>
	/// Queues a Close command and flushes it at once, then marks the client disconnected so later
	/// SendContainer calls send nothing. Does nothing if the socket is already closed or the client
	/// is already marked disconnected; the socket is closed only by Reset.
	/// </summary>
	public static void Disconnect() {
		lock(netClientLock) {
			if(!SocketConnected(client)) {
				return;
			}

			try {
				if(sendActionsToServer && client != null && !disconnected) {
					Debug.Log("Send close connection request");
					Command close = new Command("Close", 0, GVar.Instance.timestamp);
					AddContainer("Command", SerializeContainer(close));
					SendContainer();
					disconnected = true;
				}
			} catch(Exception e) {
				Debug.Log("Disconnect failed: " + e.Message);
			}
		}
	}
	
	/// <summary>
	/// Closes the socket and stream, allocates new buffers and clears the connection flags and
	/// alliance chat. The queue, backups, order numbers and lastSyncTime are kept, so unconfirmed
	/// messages are sent again once a reconnect's first sync arrives.
	/// </summary>
	public static void Reset() {
		lock(netClientLock) {
			
			if(client != null) {
				client.Close();
			}
			client = null;
			
			// close network stream
			if(networkStream != null) {
				networkStream.Close();
			}
			networkStream = null;
			
			received = new byte[BUFFER_SIZE];
			needToRead = false;
			
			sendStream = null;
			data = new byte[1048575];
			outOfSyncMessageReceived = false;
			disconnected = false;
			justReconnected = false;
			reconnecting = false;
			
			allianceChatMessagesList = new List<AllianceChatMessageItem>();
			
		}
	}
	
	/// <summary>
	/// Decides whether the client counts as connected, and starts a reconnect when the server has
	/// been silent too long. Logout flags give false, a sign-in wait gives true, and more than 20
	/// seconds without a send or sync gives false.
	/// </summary>
	public static bool IsConnected() {
		if(GVar.Instance.tooLongInactive || GVar.Instance.syncErrorLogOut || GVar.Instance.personalBreakJustActivated) {
			return false;
		}
		lock(netClientLock) {
			try {
				if(waitingForGameCenterAuthenticate) {
					return true;
				}
				if((DateTime.UtcNow - lastSyncTime).TotalSeconds > 20) {
					return false;
				}
				if(!GVar.Instance.olderVersionThanServer && !GVar.Instance.lockedUserConnecting && !GVar.Instance.attackedUserConnecting && 
				   	!GVar.Instance.bannedUserConnecting && !GVar.Instance.personalBreakActive) {
						// With lastSyncTime 10 seconds ago and no load pending, 10 > 7, so a
						// reconnect starts and the method returns true; at 25 seconds the
						// 20-second check has already returned false.
						float waitTime = 7;
						if(loadingMode) {
							waitTime = 30;
						}
				   		// Requires the own base to be loaded, so no reconnect happens before the
				   		// first login has finished.
				   		if((DateTime.UtcNow - lastSyncTime).TotalSeconds > waitTime && !reconnecting && GVar.Instance.ownBaseLoadedFromNet) {
					   		// reconnectTimer must be at or below zero; setting it to 1 blocks
					   		// another attempt until it drops again.
					   		if(reconnectTimer <= 0) {
								reconnectTimer = 1;
				   				Debug.Log("Sync > "+waitTime+"! Try to reconnect");
				   				// Set flag to not let app quit
				   				tryingToReconnect = true;
				   				Reset ();
				   				if(Connect (true)) {
									SendReconnectMessage(GVar.Instance.user.userID);
									reconnecting = true;
									tryingToReconnect = false;
									lastSyncTime = DateTime.UtcNow;
								}
							}
							// Returns true during a reconnect window whether or not Connect
							// succeeded, so callers keep treating the link as alive for now.
							return true;
						}
				   	}
			   	
	   			// Otherwise the socket's own Connected state decides.
	   			if(client != null) {
	   				return client.Connected;
				}
			} catch (Exception e) {
				Debug.Log("Exception when checking connection: " + e.Message);
			}
			return false;
		}
	}
	
	public static string GetConnectiomUrl() {
		return url;
	}
	
	/// <summary>
	/// Checks a client without blocking; null, a missing socket or any exception counts as
	/// disconnected.
	/// </summary>
	public static bool SocketConnected(TcpClient client) {
		try {
			if(client == null) {
				return false;
			}
			Socket socket = client.Client;
			if(socket == null) {
				return false;
			}
			// This is how you can determine whether a socket is still connected.
			if(socket.Poll (0, SelectMode.SelectRead)) {
				byte[] buff = new byte[1];
				if(socket.Receive(buff, SocketFlags.Peek) == 0) {
					// Client disconnected
					return false;
				}
			}
			// Client connected
			return true;
		} catch (Exception e) {
			Debug.Log ("Exception checking socket connection: " + e.Message);
			return false;
		}
	}
	
}
