using System.Collections;
using UnityEngine;

/*
 * The attack menu: finding an opponent for a multiplayer battle costs coins (more at higher HQ
 * levels) and needs trained units. The search itself happens when the battle scene loads
 * (ResourceGUI asks the server for a random opponent and takes the coins).
 */
public class FindMatchSubMenu : SubMenuBase
{
	private float findMatchSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("FIND_MATCH_TOPIC").ToUpper());
		SetLabelText("Button - FindOpponent/Label", TextManager.GetText("BUTTON_FIND_OPPONENT"));
	}

	protected override void PopulateSubMenu()
	{
		// The menu covers the whole screen; hiding it (InGameGUIController) turns the base camera on again.
		ControllerHelper.mainCamera.enabled = false;

		GameResource searchCost = new GameResource(GVar.Instance.GetPriceOfFindNextEnemy(), GameResource.ResourceType.Coins);
		string colorCode = GVar.Instance.user.CanAfford(searchCost) ? string.Empty : ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
		SetLabelText("Label - SearchCost", TextManager.GetText("COST_COLON") + " " + colorCode + StringHelper.GetSpaceToResourceAmount(searchCost.amount) + StringHelper.coinsTag);
		SetLabelText("Label - BattleRank", TextManager.GetText("HUD_BATTLERANK_COLON") + " " + StringHelper.GetSpaceToResourceAmount(GVar.Instance.user.battleRank));
	}

	public void FindOpponentButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref findMatchSubMenuLastClickTime))
		{
			return;
		}

		if (!GVar.Instance.playerBase.IsThereAtLeastOneTrainedUnitSlot())
		{
			parentScript.ShowRedNotificationText(TextManager.GetText("NO_TRAINED_UNITS"), typeof(FindMatchSubMenu).Name);
			return;
		}

		GameResource searchCost = new GameResource(GVar.Instance.GetPriceOfFindNextEnemy(), GameResource.ResourceType.Coins);
		if (!GVar.Instance.user.CanAfford(searchCost))
		{
			parentScript.ShowRedNotificationText(LocalizationHelper.GetActionResultText(ActionResult.NotEnoughCoins), typeof(FindMatchSubMenu).Name);
			return;
		}

		GVar.Instance.goingToBattle = true;
		float fadeTime = parentScript.GetSceneChangeFadeInTime();
		parentScript.FadeInBlackClouds(true);
		StartCoroutine(LoadBattleAfterDelay(fadeTime));
	}

	private IEnumerator LoadBattleAfterDelay(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		GVar.Instance.saveSystem.SetCurrentSaveSlotNumber(2);

		Application.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());
	}

	public void FindMatchCloseButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref findMatchSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
