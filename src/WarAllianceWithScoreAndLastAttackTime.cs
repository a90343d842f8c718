using System;

/// <summary>
/// One alliance of a war with its score, flag and last attack time, for sorting the war's
/// standings. A struct: GVar fills a new array of them in place.
/// </summary>
public struct WarAllianceWithScoreAndLastAttackTime {
	public long id;
	public int score;
	public short banner;
	public short frame;
	public DateTime attackTime;
}
