using ProtoBuf;

/// <summary>
/// Searches alliances by name.
/// </summary>
[ProtoContract]
public class SearchAllianceAction {
	[ProtoMember(1)]
	public string searchString;

	public SearchAllianceAction() {
	}

	public SearchAllianceAction(string searchString) {
		this.searchString = searchString;
	}
}
