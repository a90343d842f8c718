using ProtoBuf;

/// <summary>
/// The client's checksum of its cached CSV tables.
/// </summary>
[ProtoContract]
public class CSVDataUpdate {
	[ProtoMember(1)]
	public string md5;

	public CSVDataUpdate() {
	}

	public CSVDataUpdate(string md5) {
		this.md5 = md5;
	}
}
