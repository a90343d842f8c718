using System.Collections;
using UnityEngine;

/*
 * The tutorial's popups. While the tutorial runs, the step info popup (tutorialStepInfoObject)
 * shows the text of the current step (TUTORIAL_<STEP>), and its button moves the tutorial on to the
 * next step. After the tutorial, the same menu shows the additional in-game tips, one popup at a
 * time. The shop hands over its buy buttons so that the steps that build can point at them.
 */
public class TutorialSubMenu : SubMenuBase
{
	public GameObject tutorialStepInfoObject;
	public GameObject additionalInfoPopupObject;

	// The shop's buy buttons of the buildings the tutorial has the player build.
	public GameObject goldMineBuyButtonObject;
	public GameObject steelMillBuyButtonObject;
	public GameObject mgTowerBuyButton;
	public GameObject barracksBuyButtonObject;
	public GameObject engineerBuyButtonObject;
	public GameObject vaultBuyButtonObject;
	public GameObject steelYardBuyButtonObject;

	public bool infoPopupVisible = false;
	public bool additionalinfoPopupVisible = false;

	private float tutorialSubMenuLastClickTime = 0f;

	protected override void PopulateSubMenu()
	{
		ShowCurrentStep();
	}

	private void ShowCurrentStep()
	{
		Tutorial tutorial = GVar.Instance.user.tutorial;
		bool isRunning = tutorial.tutorialStatus == TutorialStatus.Started;

		tutorialStepInfoObject.SetActive(isRunning);
		infoPopupVisible = isRunning;
		if (isRunning)
		{
			SetLabelText(tutorialStepInfoObject, "Label - Text", StringHelper.TutorialAndLoadingTipColorReplace(TextManager.GetText("TUTORIAL_" + tutorial.currentStep.ToString().ToUpper()),
				ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextBasic), ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextHighlight)));
			parentScript.DoTutorialHUDHidings(tutorial.currentStep);
		}
	}

	private void SetLabelText(GameObject parent, string path, string text)
	{
		UILabel label = parent.transform.Find(path).GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(label, parentScript.asianFontLoader.LoadCorrectAsianFont());
		label.text = text;
	}

	/// <summary>
	/// The step info popup's button: the tutorial goes on to its next step.
	/// </summary>
	public void TutorialNextStepClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref tutorialSubMenuLastClickTime))
		{
			return;
		}
		GVar.Instance.user.tutorial.GoToNextPhase();
		ShowCurrentStep();
	}

	/// <summary>
	/// The back button closes the step info popup; the step stays where it is.
	/// </summary>
	public void HandleAndroidBackButton()
	{
		tutorialStepInfoObject.SetActive(false);
		infoPopupVisible = false;
	}

	/// <summary>
	/// The shop went back to its categories: the popup shows the current step again.
	/// </summary>
	public void BackToCategories()
	{
		if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
		{
			ShowCurrentStep();
		}
	}

	/// <summary>
	/// Shows the tip after delay seconds (with the show animation when withAnimation).
	/// </summary>
	public void ShowAdditionalIngameTip(AdditionalInGameTip tip, bool withAnimation, float delay)
	{
		StartCoroutine(ShowAdditionalIngameTipAfterDelay(tip, withAnimation, delay));
	}

	private IEnumerator ShowAdditionalIngameTipAfterDelay(AdditionalInGameTip tip, bool withAnimation, float delay)
	{
		yield return new WaitForSeconds(delay);

		additionalInfoPopupObject.SetActive(true);
		additionalinfoPopupVisible = true;
		SetLabelText(additionalInfoPopupObject, "Label - Text", StringHelper.TutorialAndLoadingTipColorReplace(TextManager.GetText("INGAME_TIP_" + tip.ToString().ToUpper()),
			ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextBasic), ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextHighlight)));

		if (withAnimation)
		{
			Vector3 scale = additionalInfoPopupObject.transform.localScale;
			additionalInfoPopupObject.transform.localScale = Vector3.zero;
			TweenScale.Begin(additionalInfoPopupObject, 0.3f, scale);
		}
	}

	/// <summary>
	/// The tip popup's button, and what closes it when the map editor closes.
	/// </summary>
	public void ForceHideAdditionalInfoPopup()
	{
		StopAllCoroutines();
		additionalInfoPopupObject.SetActive(false);
		additionalinfoPopupVisible = false;
	}
}
