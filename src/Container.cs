using ProtoBuf;

/// <summary>
/// The envelope of every frame between the game and its server: the message names, each
/// message's serialized data and the order number the sender gave it, as parallel arrays.
/// </summary>
[ProtoContract]
public class Container {
	[ProtoMember(1)]
	public string[] name;
	[ProtoMember(2)]
	public byte[][] data;
	[ProtoMember(3)]
	public int[] orderNumbers;

	public Container() {
	}

	public Container(string[] name, byte[][] data, int[] orderNumbers) {
		this.name = name;
		this.data = data;
		this.orderNumbers = orderNumbers;
	}
}
