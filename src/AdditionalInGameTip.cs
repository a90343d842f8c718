// The tips shown once each on the own base after the tutorial (User.CheckIngameTips).
public enum AdditionalInGameTip
{
	NotInAlliance,
	UpgradeTroops,
	AttackEnemy,
	DevelopCards,
	RearmMines,
	AttackPlayer,
	WarAttack
}
