using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameServerStandIn;
using Xunit;

// The game's own NetClient against the server stand-in, started here on a free port.
public class GameServerTests : IDisposable
{
	private readonly string folder = Path.Combine(Path.GetTempPath(), "gameserver-test-" + Guid.NewGuid());
	private readonly GameServer server;

	public GameServerTests()
	{
		server = new GameServer(0, folder);
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + server.Port);
	}

	public void Dispose()
	{
		NetClient.Reset();
		server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		Directory.Delete(folder, true);
	}

	[Fact]
	public void NewPlayerLogsInHasItsActionAcknowledgedAndLogsInAgainWithItsIds()
	{
		StartGame(0, 0);
		WaitUntil(() => GVar.Instance.isPlaying && GVar.Instance.userId != 0);
		long userId = GVar.Instance.userId;
		long additionalId = GVar.Instance.additionalId;
		Assert.NotEqual(0L, additionalId);
		Assert.True(GVar.Instance.doCleanStart);

		int orderNumber = SendNewBuilding();
		PlayerRecord player;
		lock (server.store)
		{
			player = server.store.Find(userId);
			Assert.Contains(player.actions, a => a.name == "NewBuildingBuilt" && a.orderNumber == orderNumber);
		}

		NetClient.Disconnect();
		NetClient.Reset();
		StartGame(userId, additionalId);
		WaitUntil(() => GVar.Instance.isPlaying);
		Assert.Equal(userId, GVar.Instance.userId);
		SendNewBuilding();
		lock (server.store)
		{
			Assert.Same(player, Assert.Single(server.store.players));
			Assert.Equal(2, player.actions.Count(a => a.name == "NewBuildingBuilt"));
		}
	}

	/// <summary>What MainNew and ResourceGUI.Start do: a fresh game state, connect, CSV check and login.</summary>
	private void StartGame(long userId, long additionalId)
	{
		NetworkTests.FreshGameState();
		GVar.Instance.loadFromNet = true;
		GVar.Instance.useNewUserIdLoading = true;
		GVar.Instance.userId = userId;
		GVar.Instance.additionalId = additionalId;

		Assert.True(NetClient.Connect());
		NetClient.CheckCsvData(CSVCheckAndUpdateFiles.CalculateCheckSums());
		NetClient.LoadSaveFileWithUserId(GVar.Instance.userId, GVar.Instance.user.name, true, GVar.Instance.additionalId, DateTime.MinValue);
	}

	/// <summary>Queues a new building and waits until the server's sync has acknowledged it.</summary>
	private int SendNewBuilding()
	{
		int orderNumber;
		lock (NetClient.netClientLock)
		{
			orderNumber = NetClient.currentOrderNumber;
			NetClient.SendNewBuildingCommand(3, 10, 20);
		}
		WaitUntil(() =>
		{
			lock (NetClient.netClientLock)
			{
				return !NetClient.containerOrderNumbers.Contains(orderNumber) && !NetClient.backupContainerOrderNumbers.Contains(orderNumber);
			}
		});
		return orderNumber;
	}

	private static void WaitUntil(Func<bool> condition)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(15);
		while (!condition())
		{
			Assert.True(DateTime.UtcNow < end, "Timed out waiting for the server");
			Thread.Sleep(50);
		}
	}
}
