using UnityEngine;

/*
 * Base of every sub-menu of the in-game GUI. The menu's content lives under targetParent, which is
 * shown and hidden here (sliding with its UIFrameAnimator when the menu is animated). A sub-menu
 * fills its labels in PopulateSubMenu each time it is shown; the InGameGUIController that owns it
 * calls Init once when the GUI starts.
 */
public class SubMenuBase : MonoBehaviour
{
	public GameObject targetParent;

	protected InGameGUIController parentScript;

	protected bool isVisible = false;

	public virtual void Init()
	{
		parentScript = ControllerHelper.inGameGUIController;

		LocalizeNeededSubMenuElements();
	}

	public void ShowSubMenu(bool withAnimation)
	{
		CancelInvoke("DeactivateTargetParent");
		CancelInvoke("DoAdditionalStepsAfterShowAnimationIsDone");

		isVisible = true;
		targetParent.SetActive(true);

		PopulateSubMenu();

		UIFrameAnimator animator = targetParent.GetComponent<UIFrameAnimator>();
		if (withAnimation && animator != null)
		{
			animator.StartAnimation(true, 1f, 0f);
			Invoke("DoAdditionalStepsAfterShowAnimationIsDone", animator.GetDuration(1f));
		}
		else
		{
			if (animator != null)
			{
				animator.ForceShow();
			}
			DoAdditionalStepsAfterShowAnimationIsDone();
		}
	}

	public void HideSubMenu(bool withAnimation)
	{
		CancelInvoke("DoAdditionalStepsAfterShowAnimationIsDone");

		isVisible = false;

		UIFrameAnimator animator = targetParent.GetComponent<UIFrameAnimator>();
		if (withAnimation && animator != null && targetParent.activeSelf)
		{
			animator.StartAnimation(false, 1f, 0f);
			Invoke("DeactivateTargetParent", animator.GetDuration(1f));
		}
		else
		{
			if (animator != null)
			{
				animator.ForceHide();
			}
			DeactivateTargetParent();
		}
	}

	/// <summary>
	/// Fills the menu again while it is open, e.g. when the state changes without the show animation.
	/// </summary>
	public void ForcePopulateSubMenu()
	{
		PopulateSubMenu();
	}

	/// <summary>
	/// Writes a text (in the Asian font when the language needs it) to the label at path under
	/// targetParent.
	/// </summary>
	protected void SetLabelText(string path, string text)
	{
		UILabel label = targetParent.transform.Find(path).GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(label, parentScript.asianFontLoader.LoadCorrectAsianFont());
		label.text = text;
	}

	protected virtual void PopulateSubMenu()
	{
	}

	protected virtual void DoAdditionalStepsAfterShowAnimationIsDone()
	{
	}

	protected virtual void LocalizeNeededSubMenuElements()
	{
	}

	private void DeactivateTargetParent()
	{
		if (!isVisible)
		{
			targetParent.SetActive(false);
		}
	}
}
