using System;

/*
 * An obstacle on a base (a rock, ruins, a tree or a stump). It stands at a base position, the map
 * cell minus 48 on each axis, and the player pays to have an engineer remove it over its removal
 * time, or finishes the work with medals. A removed obstacle gives experience and may give the
 * medals drawn from the gift bag (medalsGotFromDestroyable).
 */
[Serializable]
public class DestroyableBase
{
	public enum DestroyableType
	{
		Rock01,
		Rock02,
		Ruins01,
		Tree01,
		Tree02,
		Tree03,
		Tree04,
		TreeStump01
	}

	// The actions the server is told of (DestroyableAction message).
	public enum DestroyableAction
	{
		Destruct,
		FinishDestructNow,
		CancelDestruct,
		InstantDestruction
	}

	public int id;
	public DestroyableType destroyableType;
	public int posX;
	public int posY;
	public DateTime destructStartedTime = DateTime.MinValue;
	public DateTime destructCompletedTime = DateTime.MinValue;
	public int medalsGotFromDestroyable;

	public DestroyableBase()
	{
	}

	public DestroyableBase(DestroyableType destroyableType, int id, Vector2i basePosition)
	{
		this.destroyableType = destroyableType;
		this.id = id;
		posX = basePosition.x;
		posY = basePosition.y;
	}

	public DestroyableBase(DestroyableBase previous)
	{
		id = previous.id;
		destroyableType = previous.destroyableType;
		posX = previous.posX;
		posY = previous.posY;
		destructStartedTime = previous.destructStartedTime;
		destructCompletedTime = previous.destructCompletedTime;
		medalsGotFromDestroyable = previous.medalsGotFromDestroyable;
	}

	public Vector2i GetMapPosition()
	{
		return new Vector2i(posX + 48, posY + 48);
	}

	public DestroyableBaseMapCheck GetMapCheck()
	{
		Vector2i mapPosition = GetMapPosition();
		return new DestroyableBaseMapCheck(id, mapPosition.x, mapPosition.y);
	}

	public string GetClassName()
	{
		return typeof(DestroyableBase).Name;
	}

	public int GetDestructPrice()
	{
		return GVar.Instance.GetDestructionPrice(destroyableType);
	}

	public GameResource GetDestructCost()
	{
		return new GameResource(GetDestructPrice(), GVar.Instance.GetDestructionCostResourceType(destroyableType));
	}

	public bool IsDestructionUnderWork()
	{
		return destructCompletedTime != DateTime.MinValue;
	}

	public TimeSpan GetDestructTimeRemaining()
	{
		TimeSpan remaining = destructCompletedTime - GVar.Instance.timestamp;
		return remaining.Ticks < 0 ? new TimeSpan(0) : remaining;
	}

	public float GetDestructCompletionPercentage()
	{
		return (float)(GVar.Instance.timestamp - destructStartedTime).Ticks / (float)(destructCompletedTime - destructStartedTime).Ticks;
	}

	// Starts the removal: it needs a free engineer and the removal price.
	public ActionResult Destruct()
	{
		if (IsDestructionUnderWork())
		{
			return ActionResult.RequirementsNotMet;
		}
		if (GVar.Instance.GetCurrentBase().GetFreeEngineers() < 1)
		{
			return ActionResult.NotEnoughEngineers;
		}
		GameResource cost = GetDestructCost();
		if (!GVar.Instance.user.CanAfford(cost))
		{
			return EnumHelper.GetActionResultFromResourceType(cost.type);
		}

		GVar.Instance.user.UseResource(cost);
		destructStartedTime = GVar.Instance.timestamp;
		destructCompletedTime = destructStartedTime.AddSeconds(GVar.Instance.GetDestructionTimeInSeconds(destroyableType));

		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendDestroyableCommand(id, DestroyableAction.Destruct);
		}
		return ActionResult.Ok;
	}

	// Finishes a running removal for the medals its remaining time is worth.
	public ActionResult FinishDestructNow()
	{
		if (!IsDestructionUnderWork())
		{
			return ActionResult.RequirementsNotMet;
		}
		int medals = GVar.Instance.ConvertTimeToMedals(GetDestructTimeRemaining());
		if (medals > GVar.Instance.user.medals)
		{
			return ActionResult.NotEnoughMedals;
		}

		GVar.Instance.user.UseResource(new GameResource(medals, GameResource.ResourceType.Medals));
		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendDestroyableCommand(id, DestroyableAction.FinishDestructNow);
		}
		GVar.Instance.GetCurrentBase().CompleteDestruction(this);
		return ActionResult.Ok;
	}

	// Stops a running removal and gives back half of its price.
	public void CancelDestruct()
	{
		if (!IsDestructionUnderWork())
		{
			return;
		}
		destructStartedTime = DateTime.MinValue;
		destructCompletedTime = DateTime.MinValue;

		GameResource refund = GetDestructCost();
		refund.amount = Math.Min((int)(refund.amount * GVar.cancelDestructReturnPercentage), GVar.Instance.user.HowMuchCanStillCollect(refund.type));
		GVar.Instance.user.GiveResource(refund);

		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendDestroyableCommand(id, DestroyableAction.CancelDestruct);
		}
	}

	// The medals that remove the obstacle at once in the base editor: its price and its removal
	// time in medals, plus the fixed extra.
	public int GetInstantDestructionPrice()
	{
		return Functions.CalculateResourcesToMedals(GetDestructPrice())
			+ GVar.Instance.ConvertTimeToMedals(TimeSpan.FromSeconds(GVar.Instance.GetDestructionTimeInSeconds(destroyableType)))
			+ GVar.Instance.instantDestructionAdditionalMedalCost;
	}

	public ActionResult InstantDesctruction()
	{
		GameResource price = new GameResource(GetInstantDestructionPrice(), GameResource.ResourceType.Medals);
		if (!GVar.Instance.user.CanAfford(price))
		{
			return ActionResult.NotEnoughMedals;
		}

		GVar.Instance.user.UseResource(price);
		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendDestroyableCommand(id, DestroyableAction.InstantDestruction);
		}
		GVar.Instance.GetCurrentBase().CompleteDestruction(this);
		return ActionResult.Ok;
	}
}
