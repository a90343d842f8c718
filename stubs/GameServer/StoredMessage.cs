// Stands in for the game's server: one message as the client sent it, or as it waits to be sent.
using System;

namespace GameServerStandIn {

	public class StoredMessage {
		public string name;
		public int orderNumber;
		public DateTime received;
		public byte[] data;
	}
}
