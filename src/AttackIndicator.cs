/*
 * Blinks a building's sprites between white and mid grey while it is under attack. Awake caches
 * the transform, MyStart must then be called to look up the child sprites, and FixedUpdate
 * recolours whichever sprites were found on every physics step. RemoveAttackIndicatorScript
 * restores the grey colour and deletes the component.
 */
using UnityEngine;

[AddComponentMenu("Jalvovik/Buildings/AttackIndicator")]
public class AttackIndicator : MonoBehaviour {

	Transform myTransform;

	/// <summary>
	/// Mid grey at half alpha. It equals the colour the blink settles on, so restoring it causes no
	/// visible jump.
	/// </summary>
	private Color originalColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	Color tweenToColor = new Color(1, 1, 1, 0.5f);

	bool blinkTweenFlag = false;
	/// <summary>
	/// Runs from 0 (full tweenToColor) to 1 (grey). Starting at 1 makes the first blink fade toward
	/// white.
	/// </summary>
	float blinkTweenLerpValue = 1.0f;
	float blinkTweenSpeed = 15.0f;

	int tweenCounter = 0;
	/// <summary>
	/// Number of trips down to white before the blink stops. With 2, the value goes from 1 to 0 and
	/// back twice, then stays at 1. At speed 15 each half trip takes about 1/15 s, so the blink
	/// lasts about 0.27 s. tweenCounter is never reset, so blinking again needs a fresh component.
	/// </summary>
	int tweenMaxCounter = 2;

	Sprite3dAnimated part01Sprite3dAnimated = null;
	Sprite3dAnimated part02Sprite3dAnimated = null;
	Sprite3dAnimated part03Sprite3dAnimated = null;
	Sprite3dAnimated amountVisualizationSprite3dAnimated = null;
	Sprite3dAnimated partBuildingSiteSprite3dAnimated = null;
	Sprite3dAnimated partConstructionSprite3dAnimated = null;

	void Awake() {
		myTransform = transform;
	}
				
	public void MyStart() {

		Transform checkTransform = myTransform.FindChild("Wrapper/Part_01");
		if (checkTransform != null) {
			part01Sprite3dAnimated = checkTransform.GetComponent<Sprite3dAnimated>();
		}

		checkTransform = myTransform.FindChild("Wrapper/Part_02");
		if (checkTransform != null) {
			part02Sprite3dAnimated = checkTransform.GetComponent<Sprite3dAnimated>();
		}

		checkTransform = myTransform.FindChild("Wrapper/Part_03");
		if (checkTransform != null) {
			part03Sprite3dAnimated = checkTransform.GetComponent<Sprite3dAnimated>();
		}

		checkTransform = myTransform.FindChild("Wrapper/AmountVisualization");
		if (checkTransform != null) {
			amountVisualizationSprite3dAnimated = checkTransform.GetComponent<Sprite3dAnimated>();
		}

		checkTransform = myTransform.FindChild("Wrapper/Part_BuildingSite");
		// The building site and construction parts are tinted only if they are active when MyStart
		// runs; inactive ones stay null.
		if (checkTransform != null && checkTransform.gameObject.activeSelf) {
			partBuildingSiteSprite3dAnimated = checkTransform.GetComponent<Sprite3dAnimated>();
		}

		checkTransform = myTransform.FindChild("Wrapper/Part_Construction");
		if (checkTransform != null && checkTransform.gameObject.activeSelf) {
			partConstructionSprite3dAnimated = checkTransform.GetComponent<Sprite3dAnimated>();
		}
	}

	void FixedUpdate() {
		if (this.blinkTweenFlag == true) {
			this.blinkTweenLerpValue += Time.fixedDeltaTime * this.blinkTweenSpeed;
			if (this.blinkTweenLerpValue >= 1.0f) {
				this.blinkTweenLerpValue = 1.0f;
				// After the second trip to zero, tweenCounter is 2, so the flag stays true and the
				// value is pinned at 1 from then on.
				if (tweenCounter < this.tweenMaxCounter) {
					this.blinkTweenFlag = false;
				}
			}
		} else {
			this.blinkTweenLerpValue -= Time.fixedDeltaTime * this.blinkTweenSpeed;
			if (this.blinkTweenLerpValue <= 0.0f) {
				this.blinkTweenLerpValue = 0.0f;
				this.blinkTweenFlag = true;

				this.tweenCounter++;
			}
		}

		// Lerp weight 0 gives tweenToColor (white) and weight 1 gives 0.5 grey; alpha is held at
		// 0.5. The colour is pushed every step, even after blinking stops.
		UnityEngine.Color color = new Color(Mathf.Lerp(tweenToColor.r, 0.5f, blinkTweenLerpValue), Mathf.Lerp(tweenToColor.g, 0.5f, blinkTweenLerpValue), Mathf.Lerp(tweenToColor.b, 0.5f, blinkTweenLerpValue), 0.5f);

		if (part01Sprite3dAnimated != null) {
			part01Sprite3dAnimated.SetColor(color);
		}
		if (part02Sprite3dAnimated != null) {
			part02Sprite3dAnimated.SetColor(color);
		}
		if (part03Sprite3dAnimated != null) {
			part03Sprite3dAnimated.SetColor(color);
		}
		if (amountVisualizationSprite3dAnimated != null) {
			amountVisualizationSprite3dAnimated.SetColor(color);
		}
		if (partBuildingSiteSprite3dAnimated != null) {
			partBuildingSiteSprite3dAnimated.SetColor(color);
		}
		if (partConstructionSprite3dAnimated != null) {
			partConstructionSprite3dAnimated.SetColor(color);
		}
	}

	public void RemoveAttackIndicatorScript() {

		if (part01Sprite3dAnimated != null) {
			part01Sprite3dAnimated.SetColor(originalColor);
		}
		if (part02Sprite3dAnimated != null) {
			part02Sprite3dAnimated.SetColor(originalColor);
		}
		if (part03Sprite3dAnimated != null) {
			part03Sprite3dAnimated.SetColor(originalColor);
		}
		if (amountVisualizationSprite3dAnimated != null) {
			amountVisualizationSprite3dAnimated.SetColor(originalColor);
		}
		if (partBuildingSiteSprite3dAnimated != null) {
			partBuildingSiteSprite3dAnimated.SetColor(originalColor);
		}
		if (partConstructionSprite3dAnimated != null) {
			partConstructionSprite3dAnimated.SetColor(originalColor);
		}

		// DestroyImmediate removes the component at once instead of at the end of the frame.
		DestroyImmediate(GetComponent<AttackIndicator>());
	}
}
