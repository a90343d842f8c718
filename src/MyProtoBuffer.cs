using System;
using System.IO;
using ProtoBuf.Meta;

/// <summary>
/// The game's serializer for the protocol messages: protobuf-net's runtime model, which reads
/// the [ProtoContract] classes.
/// </summary>
public class MyProtoBuffer {

	public void Serialize(Stream dest, object obj) {
		RuntimeTypeModel.Default.Serialize(dest, obj);
	}

	/// <summary>
	/// Reads a message of the given type into obj (or a new object when obj is null) and
	/// returns it.
	/// </summary>
	public object Deserialize(Stream source, object obj, Type type) {
		return RuntimeTypeModel.Default.Deserialize(source, obj, type);
	}
}
