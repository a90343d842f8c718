/*
 * Fades a UITexture's alpha from 0 up to at least 0.5 and back down to 0 each time Flash is
 * called, then hides the object. Flash resets the alpha and re-enables the object so that Update
 * runs the fade.
 */
using UnityEngine;

public class ButtonHighLight : MonoBehaviour {

	enum FlashMode
	{
		None = 0,
		GoingUp,
		GoingDown
	}

	FlashMode flashMode;

	UITexture texture;

	// Use this for initialization
	void Start () {
		texture = this.GetComponent<UITexture>();
		this.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (flashMode == FlashMode.GoingUp)
		{
			Debug.Log("Go up");
			if (texture.color.a < 0.5f)
			{
				Color tempColor = texture.color;
				// At 10 alpha units per second, the rise to 0.5 takes about 0.05 seconds.
				tempColor.a += Time.deltaTime * 10;
				texture.color = tempColor;
			}
			else
				flashMode =  FlashMode.GoingDown;
		}
		else if (flashMode == FlashMode.GoingDown)
		{
			Debug.Log("Go down");
			if (texture.color.a > 0)
			{
				Color tempColor = texture.color;
				tempColor.a -= Time.deltaTime * 10;
				texture.color = tempColor;
			}
			else
			{
				flashMode =  FlashMode.None;
				this.gameObject.SetActive(false);
			}
		}
	}

	public void Flash()
	{
		flashMode = FlashMode.GoingUp;
		Color tempColor = texture.color;
		tempColor.a = 0;
		texture.color = tempColor;
		this.gameObject.SetActive(true);
	}
}
