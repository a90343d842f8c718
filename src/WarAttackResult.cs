// How a war battle ended for the attacker: won with at least one bullet, or lost.
public enum WarAttackResult
{
	Won,
	Lost
}
