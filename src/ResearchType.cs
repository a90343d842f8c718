// What a unit research raises: its damage, health or training size level.
public enum ResearchType
{
	Damage,
	Health,
	Size
}
