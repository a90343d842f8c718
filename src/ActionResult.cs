/*
 * The outcome of a player action on a building, obstacle, card or boost. The HQ level results run
 * in order, so NotEnoughHQLevel1 + (level - 1) names the HQ level an action still needs.
 */
public enum ActionResult
{
	Ok,
	NotEnoughCoins,
	NotEnoughSupplies,
	NotEnoughMedals,
	NotEnoughAllianceMoney,
	NotEnoughEngineers,
	NotEnoughBlueprints,
	RequirementsNotMet,
	AlreadyAtMaxLevel,
	ErrorBoostNotFound,
	NotEnoughHQLevel1,
	NotEnoughHQLevel2,
	NotEnoughHQLevel3,
	NotEnoughHQLevel4,
	NotEnoughHQLevel5,
	NotEnoughHQLevel6,
	NotEnoughHQLevel7,
	NotEnoughHQLevel8,
	NotEnoughHQLevel9,
	NotEnoughHQLevel10
}
