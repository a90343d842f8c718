using UnityEngine;

/*
 * The GUI of the base editor (the layout editor the HUD's editor button opens). Its buttons go
 * through its EditorPopup for confirmation: saving the layout, leaving without saving, removing the
 * selected obstacle with medals, and unlocking a locked theme (which is shown while the popup asks).
 * Saving sends the positions of the whole layout to the server; leaving without saving loads the
 * base again as it was saved.
 */
public class EditorController : MonoBehaviour
{
	public AsianFontLoader asianFontLoader;
	public EditorPopup editorPopup;
	public GameObject removeDestroyableButton;
	public UILabel whiteNotificationText;

	public float notificationDuration = 2f;
	public float themeChangeInterval = 1f;

	private Base.TerrainType confirmedTheme;
	private float nextPossibleThemeChangeTime = 0f;
	private float editorLastClickTime = 0f;

	private void Start()
	{
		confirmedTheme = GVar.Instance.playerBase.terrainType;
		whiteNotificationText.gameObject.SetActive(false);
	}

	public void HideRemoveDestroyableButton(bool withAnimation)
	{
		removeDestroyableButton.SetActive(false);
	}

	public void ShowWhiteNotificationText(string text)
	{
		GUIHelper.ChangeToAsianFontIfNeeded(whiteNotificationText, asianFontLoader.LoadCorrectAsianFont());
		whiteNotificationText.text = text;
		whiteNotificationText.gameObject.SetActive(true);
		CancelInvoke("HideWhiteNotificationText");
		Invoke("HideWhiteNotificationText", notificationDuration);
	}

	private void HideWhiteNotificationText()
	{
		whiteNotificationText.gameObject.SetActive(false);
	}

	public void SaveMapButtonClicked()
	{
		if (GUIHelper.IsGoodClickTimeFor(ref editorLastClickTime))
		{
			editorPopup.SetReallySave();
		}
	}

	public void ExitButtonClicked()
	{
		if (GUIHelper.IsGoodClickTimeFor(ref editorLastClickTime))
		{
			editorPopup.SetReallyExit();
		}
	}

	/// <summary>
	/// Removing the tapped obstacle at once costs medals; the popup asks first.
	/// </summary>
	public void RemoveDestroyableButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref editorLastClickTime))
		{
			return;
		}
		DestroyableBase destroyable = ControllerHelper.touchClicker.GetLastClickedDestroyable();
		int medalsPrice = destroyable.GetInstantDestructionPrice();
		if (GVar.Instance.user.CanAfford(new GameResource(medalsPrice, GameResource.ResourceType.Medals)))
		{
			editorPopup.SetRemoveObstacleAction(destroyable, medalsPrice);
		}
		else
		{
			editorPopup.SetNotEnoughMedalsToRemove();
		}
	}

	/// <summary>
	/// A theme button (named after its Base.TerrainType): an unlocked theme is put on at once; a
	/// locked one is shown while the popup offers to unlock it.
	/// </summary>
	public void ThemeButtonClicked(GameObject caller)
	{
		if (Time.realtimeSinceStartup < nextPossibleThemeChangeTime)
		{
			return;
		}
		Base.TerrainType theme = (Base.TerrainType)System.Enum.Parse(typeof(Base.TerrainType), caller.name);
		if (theme == GVar.Instance.playerBase.terrainType)
		{
			return;
		}

		GVar.Instance.playerBase.ChangeTerrain(theme, false);
		if (GVar.Instance.user.unlockedTerrains.Contains(theme))
		{
			confirmedTheme = theme;
			SetNextPossibleThemeChangeTimeToReasonableValue();
		}
		else
		{
			editorPopup.SetUnlockTheme(theme, GVar.Instance.terrainPricesInMedals[theme]);
		}
	}

	/// <summary>
	/// The unlock was refused or failed: the theme the base had goes back on.
	/// </summary>
	public void CancelThemeSwap()
	{
		GVar.Instance.playerBase.ChangeTerrain(confirmedTheme, false);
	}

	/// <summary>
	/// A theme was put on: it stays the base's theme, and the next change waits a moment.
	/// </summary>
	public void SetNextPossibleThemeChangeTimeToReasonableValue()
	{
		confirmedTheme = GVar.Instance.playerBase.terrainType;
		nextPossibleThemeChangeTime = Time.realtimeSinceStartup + themeChangeInterval;
	}

	public void RealSaveMapButtonClicked()
	{
		GVar.Instance.playerBase.ChangeTerrain(confirmedTheme, true);
		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendNewLayoutAction(0);
		}
		ShowWhiteNotificationText(TextManager.GetText("LAYOUT_SAVED"));
	}

	public void RealExitButtonClicked()
	{
		GVar.Instance.saveSystem.SetCurrentSaveSlotNumber(1);
		GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.OurHq);
		GVar.Instance.returningToOwnBase = true;
		Application.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());
	}
}
