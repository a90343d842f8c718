using ProtoBuf;

/// <summary>
/// The server's note that the CSV files are in sync.
/// </summary>
[ProtoContract]
public class CSVFilesSync {
}
