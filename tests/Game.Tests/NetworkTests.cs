using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// NetClient against a socket that the test answers itself (the GAME_SERVER setting points it there).
public class NetworkTests : IDisposable
{
	private readonly MyProtoBuffer protoBuffer = new MyProtoBuffer();
	private readonly TcpListener listener;
	private readonly TcpClient serverSide;
	private readonly NetworkStream stream;

	public NetworkTests()
	{
		FreshGameState();
		NetClient.Reset();
		NetClient.newChatMessages.Clear();

		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		Assert.True(NetClient.Connect());
		serverSide = listener.AcceptTcpClient();
		stream = serverSide.GetStream();
		stream.ReadTimeout = 5000;
	}

	/// <summary>A fresh game state and empty send queues, as MainNew.Awake starts the game.</summary>
	internal static void FreshGameState()
	{
		GVar.Clean();
		GVar.Instance.Init();
		NetClient.currentOrderNumber = 0;
		NetClient.containerNames = new List<string>();
		NetClient.containerDatas = new ArrayList();
		NetClient.containerOrderNumbers = new List<int>();
		NetClient.backupContainerNames = new List<string>();
		NetClient.backupContainerDatas = new ArrayList();
		NetClient.backupContainerOrderNumbers = new List<int>();
	}

	public void Dispose()
	{
		NetClient.Reset();
		// The closed connection's read callback can come late; it must find no client, not the next
		// test's one (whose socket it would wait on while holding the client's lock).
		System.Threading.Thread.Sleep(200);
		serverSide.Close();
		listener.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
	}

	[Fact]
	public void FrameWrittenByTheClientReadsBackToTheQueuedMessages()
	{
		NetClient.CheckCsvData("abc");
		NetClient.LoadSaveFileWithUserId(0, "Bob", true, 0, DateTime.MinValue);

		Container frame = ReadClientFrame();

		Assert.Equal(new[] { "CSVDataUpdate", "LoadWithUserId" }, frame.name);
		Assert.Equal(new[] { 0, 1 }, frame.orderNumbers);
		Assert.Equal("abc", Read<CSVDataUpdate>(frame.data[0]).md5);
		ProtoSaveFileWithUserId load = Read<ProtoSaveFileWithUserId>(frame.data[1]);
		Assert.Equal(0L, load.userId);
		Assert.Equal("Bob", load.userName);
		Assert.Equal("2.3.0.0", load.version);
		lock (NetClient.netClientLock)
		{
			Assert.Equal(new[] { 0, 1 }, NetClient.backupContainerOrderNumbers);
			Assert.Empty(NetClient.containerNames);
		}
	}

	[Fact]
	public void SyncAcknowledgesSentMessagesAndTheRestIsSentAgain()
	{
		NetClient.SendSaveAsCommand("first");
		NetClient.LoadSaveFile("Bob", "Bob", true);
		ReadClientFrame();
		GVar.Instance.isPlaying = true;

		WriteServerFrame("sync", new SyncConnection(0, 0, 0, 0, 0, new[] { 0 }, DateTime.UtcNow, DateTime.MinValue));
		Container answer = ReadClientFrame();

		lock (NetClient.netClientLock)
		{
			Assert.DoesNotContain(0, NetClient.backupContainerOrderNumbers);
			Assert.Contains(1, NetClient.backupContainerOrderNumbers);
		}
		Assert.Equal("load", answer.name[0]);
		Assert.Equal(1, answer.orderNumbers[0]);
		Assert.Equal("sync", answer.name[answer.name.Length - 1]);
		Assert.Equal(new[] { 0 }, Read<SyncConnection>(answer.data[answer.data.Length - 1]).messageReceipts);
	}

	[Fact]
	public void ChatMessageFromTheServerLandsInTheChatList()
	{
		WriteServerFrame("ChatMessage", new ChatMessage("Ann", 7, string.Empty, 0, "hello, all"));
		ReadClientFrame();

		lock (NetClient.netClientLock)
		{
			ChatMessage message = Assert.Single(NetClient.newChatMessages);
			Assert.Equal("Ann", message.name);
			Assert.Equal(7L, message.id);
			Assert.Equal("hello, all", message.message);
		}
	}

	[Fact]
	public void KickoutEndsTheSessionAsTooLongInactiveNotAsASyncError()
	{
		OutOfSyncMessage kickout = new OutOfSyncMessage();
		kickout.message = "KICKOUT";
		WriteServerFrame("OutOfSyncMessage", kickout);
		ReadClientFrame();

		Assert.True(GVar.Instance.tooLongInactive);
		Assert.False(NetClient.outOfSyncMessageReceived);
	}

	[Fact]
	public void LongFrameComingInPartsAndTheFrameRightBehindItBothArrive()
	{
		byte[] first = ServerFrame("ChatMessage", new ChatMessage("Ann", 7, string.Empty, 0, new string('a', 2000)));
		byte[] second = ServerFrame("ChatMessage", new ChatMessage("Bob", 8, string.Empty, 0, "hello"));
		stream.Write(first, 0, 100);
		System.Threading.Thread.Sleep(300);
		stream.Write(first, 100, first.Length - 100);
		stream.Write(second, 0, second.Length);
		ReadClientFrame();
		ReadClientFrame();

		lock (NetClient.netClientLock)
		{
			Assert.Equal(new[] { new string('a', 2000), "hello" }, NetClient.newChatMessages.ConvertAll(m => m.message));
		}
	}

	[Fact]
	public void TwoShortFramesSentTogetherBothArrive()
	{
		byte[] first = ServerFrame("ChatMessage", new ChatMessage("Ann", 7, string.Empty, 0, "hi"));
		byte[] second = ServerFrame("ChatMessage", new ChatMessage("Bob", 8, string.Empty, 0, "hello"));
		byte[] both = new byte[first.Length + second.Length];
		first.CopyTo(both, 0);
		second.CopyTo(both, first.Length);
		stream.Write(both, 0, both.Length);
		ReadClientFrame();
		ReadClientFrame();

		lock (NetClient.netClientLock)
		{
			Assert.Equal(new[] { "hi", "hello" }, NetClient.newChatMessages.ConvertAll(m => m.message));
		}
	}

	[Fact]
	public void FrameWithInvalidLengthIsDroppedAndEndsTheReadLoop()
	{
		stream.Write(BitConverter.GetBytes(-1), 0, 4);
		WriteServerFrame("ChatMessage", new ChatMessage("Ann", 7, string.Empty, 0, "hello"));

		stream.ReadTimeout = 1500;
		Assert.Throws<IOException>(() => stream.Read(new byte[4], 0, 4));
		lock (NetClient.netClientLock)
		{
			Assert.Empty(NetClient.newChatMessages);
		}
	}

	/// <summary>
	/// Reads one client frame: the length, the Container and the zero padding of the client's send
	/// buffer (256 bytes in all for a small frame).
	/// </summary>
	private Container ReadClientFrame()
	{
		int length = BitConverter.ToInt32(ReadExactly(4), 0);
		byte[] body = ReadExactly(length);
		Assert.True(4 + length <= 256);
		Assert.All(ReadExactly(256 - 4 - length), b => Assert.Equal(0, b));
		return Read<Container>(body);
	}

	private void WriteServerFrame(string name, object message)
	{
		byte[] frame = ServerFrame(name, message);
		stream.Write(frame, 0, frame.Length);
	}

	private byte[] ServerFrame(string name, object message)
	{
		MemoryStream body = new MemoryStream();
		protoBuffer.Serialize(body, new Container(new[] { name }, new[] { Serialize(message) }, new[] { 0 }));
		byte[] frame = new byte[4 + body.Length];
		BitConverter.GetBytes((int)body.Length).CopyTo(frame, 0);
		body.ToArray().CopyTo(frame, 4);
		return frame;
	}

	private byte[] ReadExactly(int count)
	{
		byte[] buffer = new byte[count];
		for (int done = 0; done < count;)
		{
			int read = stream.Read(buffer, done, count - done);
			Assert.True(read > 0, "The client closed the connection");
			done += read;
		}
		return buffer;
	}

	private byte[] Serialize(object message)
	{
		MemoryStream ms = new MemoryStream();
		protoBuffer.Serialize(ms, message);
		return ms.ToArray();
	}

	private T Read<T>(byte[] data) where T : new()
	{
		return (T)protoBuffer.Deserialize(new MemoryStream(data), new T(), typeof(T));
	}
}
