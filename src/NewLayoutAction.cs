using ProtoBuf;

/// <summary>
/// A base layout switched to, with every building's and destroyable's position.
/// </summary>
[ProtoContract]
public class NewLayoutAction {
	[ProtoMember(1)]
	public int layoutIndex;
	[ProtoMember(2)]
	public int[] buildingIds;
	[ProtoMember(3)]
	public int[] buildingXs;
	[ProtoMember(4)]
	public int[] buildingYs;
	[ProtoMember(5)]
	public int[] destroyableIds;
	[ProtoMember(6)]
	public int[] destroyableXs;
	[ProtoMember(7)]
	public int[] destroyableYs;

	public NewLayoutAction() {
	}

	public NewLayoutAction(int layoutIndex, int[] buildingIds, int[] buildingXs, int[] buildingYs, int[] destroyableIds, int[] destroyableXs, int[] destroyableYs) {
		this.layoutIndex = layoutIndex;
		this.buildingIds = buildingIds;
		this.buildingXs = buildingXs;
		this.buildingYs = buildingYs;
		this.destroyableIds = destroyableIds;
		this.destroyableXs = destroyableXs;
		this.destroyableYs = destroyableYs;
	}
}
