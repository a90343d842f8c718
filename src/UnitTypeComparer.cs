/*
 * Compares UnitType enum values directly and hashes each one by its integer value, with one shared
 * static Instance for use in hashed collections.
 */
using System.Collections.Generic;

public class UnitTypeComparer : IEqualityComparer<UnitBase.UnitType> {

	public bool Equals(UnitBase.UnitType x, UnitBase.UnitType y) {
		return x == y;	
	}

	public int GetHashCode(UnitBase.UnitType obj) {
		// Equal enum values always give equal hashes, matching Equals.
		return (int)obj;
	}

	public static readonly UnitTypeComparer Instance = new UnitTypeComparer();
}
