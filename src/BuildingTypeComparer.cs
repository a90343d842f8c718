using System.Collections.Generic;

// Compares building types by value without boxing, for dictionaries keyed by Base.BuildingType.
public class BuildingTypeComparer : IEqualityComparer<Base.BuildingType>
{
	public static readonly BuildingTypeComparer Instance = new BuildingTypeComparer();

	public bool Equals(Base.BuildingType x, Base.BuildingType y)
	{
		return x == y;
	}

	public int GetHashCode(Base.BuildingType obj)
	{
		return (int)obj;
	}
}
