using ProtoBuf;

/// <summary>
/// The name the player entered.
/// </summary>
[ProtoContract]
public class EnterNameAction {
	[ProtoMember(1)]
	public string name;

	public EnterNameAction() {
	}

	public EnterNameAction(string name) {
		this.name = name;
	}
}
