// Stands in for the game's server: listens on 127.0.0.1 and runs one ClientSession per connection.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServerStandIn {

	public class GameServer {

		public readonly PlayerStore store;
		private readonly TcpListener listener;
		private readonly List<TcpClient> clients = new List<TcpClient>();
		private readonly List<Thread> sessionThreads = new List<Thread>();

		/// <summary>Port 0 picks a free port; Port tells which after Start.</summary>
		public GameServer(int port, string folder) {
			store = new PlayerStore(folder);
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port {
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start() {
			listener.Start();
			Thread acceptThread = new Thread(AcceptLoop);
			acceptThread.IsBackground = true;
			acceptThread.Start();
		}

		/// <summary>Stops listening, closes the connections and waits until their sessions have saved.</summary>
		public void Stop() {
			listener.Stop();
			lock(clients) {
				foreach(TcpClient client in clients) {
					client.Close();
				}
			}
			Thread[] threads;
			lock(clients) {
				threads = sessionThreads.ToArray();
			}
			foreach(Thread thread in threads) {
				thread.Join();
			}
		}

		private void AcceptLoop() {
			try {
				while(true) {
					TcpClient client = listener.AcceptTcpClient();
					Thread sessionThread = new Thread(new ClientSession(store, client).Run);
					sessionThread.IsBackground = true;
					lock(clients) {
						clients.Add(client);
						sessionThreads.Add(sessionThread);
					}
					sessionThread.Start();
				}
			} catch(SocketException) {
				// The listener was stopped.
			} catch(ObjectDisposedException) {
			}
		}
	}
}
