// The blueprint colours a battle can drop and a boost can cost.
public enum BlueprintType
{
	Green,
	Blue,
	Red,
	Gold
}
