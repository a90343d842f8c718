using ProtoBuf;

/// <summary>
/// Engine-free data types that the game shares with its server and its caches.
/// </summary>
public class BasicTypes {

	[ProtoContract]
	public class Vector3 {
		[ProtoMember(1)]
		public float x;
		[ProtoMember(2)]
		public float y;
		[ProtoMember(3)]
		public float z;

		public Vector3() {
		}

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}
}
