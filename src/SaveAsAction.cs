using ProtoBuf;

/// <summary>
/// Saves the base under a name.
/// </summary>
[ProtoContract]
public class SaveAsAction {
	[ProtoMember(1)]
	public string name;

	public SaveAsAction() {
	}

	public SaveAsAction(string name) {
		this.name = name;
	}
}
