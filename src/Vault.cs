using System;

// The vault: it adds its level's capacity to the coins the base can hold.
[Serializable]
public class Vault : BuildingBase
{
	public Vault()
	{
	}

	public Vault(int newId, DateTime buildTime)
		: base(newId, Base.BuildingType.Vault, GameResource.ResourceType.Coins, buildTime, false)
	{
	}

	public Vault(Vault previous)
		: base(previous)
	{
	}

	public override int GetStoreAmount()
	{
		return GetStoreAmountAtLevel(level);
	}

	public override int GetStoreAmountAtLevel(byte levelToCheck)
	{
		return GVar.Instance.vaultStoreAmount[levelToCheck - 1];
	}

	public override string GetClassName()
	{
		return typeof(Vault).Name;
	}
}
