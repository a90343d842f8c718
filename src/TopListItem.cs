/// <summary>
/// One row of the players' top list, built from the server's TopListAction.
/// </summary>
public class TopListItem {
	public long id;
	public string name;
	public int battleRank;
	public long allianceId;
	public int level;
	public bool isWarMaster;
	public string allianceName;
	public byte allianceStatus;
	public short allianceFrame;
	public short allianceBanner;

	public TopListItem(long id, string name, int battleRank, long allianceId, int level, bool isWarMaster, string allianceName, byte allianceStatus, short allianceFrame, short allianceBanner) {
		this.id = id;
		this.name = name;
		this.battleRank = battleRank;
		this.allianceId = allianceId;
		this.level = level;
		this.isWarMaster = isWarMaster;
		this.allianceName = allianceName;
		this.allianceStatus = allianceStatus;
		this.allianceFrame = allianceFrame;
		this.allianceBanner = allianceBanner;
	}
}
