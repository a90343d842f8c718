/*
 * Fades the placement grid by writing the "_GridColor" property of the first child's shared
 * material, so every renderer sharing that material changes together. SetOriginalColor picks a
 * colour and show alpha for the current base's terrain, then makes the grid invisible at once.
 * Later SetColor calls start a fade that Update advances each frame until the target is reached; a
 * fade ending below alpha 0.1 deactivates all children, and the next SetColor turns them back on.
 * A followTransform given to SetColor has its x and z passed to the shader every frame.
 */
using UnityEngine;

[AddComponentMenu ("Jalvovik/3DSprites/GridFade")]
public class GridFade : MonoBehaviour
{
	private Transform myTransform = null;
	private Transform childTransform = null;

	/// <summary>
	/// Static, so all instances share it; SetOriginalColor overwrites it per terrain, e.g. Sand
	/// gives 90/255 ≈ 0.353.
	/// </summary>
	public static float alphaValueShow = 0.35f; // what is the basic alpha value of the current terrain type.

	private Color originalColor = Color.white;
	private bool isActive = false;
	private Color currentColor = Color.white;
	private Color toColor = Color.white;
	private float lerpValue = 0;
	/// <summary>
	/// Channels are written as 0–255 values and divided by this to reach Unity's 0–1 range, e.g.
	/// 253/255 ≈ 0.992.
	/// </summary>
	private float colorMaxValue = 255.0f;
	private float colorChangeSpeed = 10.0f;
    private float colorChangeSpeedShow = 10.0f;
    /// <summary>
    /// lerpValue grows by deltaTime times speed: at 10 it reaches 1 after 0.1 s, at 0.1 only after
    /// 10 s, so hiding is a hundred times slower than showing.
    /// </summary>
    private float colorChangeSpeedHide = 0.1f;

	public Transform followTransform;

    public void SetOriginalColor ()
	{
		if (childTransform != null)
		{
			// A terrain type without a case keeps the colour and show alpha left by the previous
			// call.
			switch (GVar.Instance.GetCurrentBase().terrainType)
			{
			case Base.TerrainType.Sand:
			{
				alphaValueShow = 90.0f / colorMaxValue;
				originalColor = new Color (253.0f/colorMaxValue, 255.0f/colorMaxValue, 227.0f/colorMaxValue, childTransform.GetComponent<Renderer>().sharedMaterial.GetColor("_GridColor").a);
				break;
			}
			case Base.TerrainType.Grass:
			{
				alphaValueShow = 100.0f / colorMaxValue;
				originalColor = new Color (189.0f/colorMaxValue, 216.0f/colorMaxValue, 200.0f/colorMaxValue, childTransform.GetComponent<Renderer>().sharedMaterial.GetColor("_GridColor").a);
				break;
			}
			case Base.TerrainType.Snow:
			{
				alphaValueShow = 40.0f / colorMaxValue;
				originalColor = new Color (50.0f/colorMaxValue, 50.0f/colorMaxValue, 50.0f/colorMaxValue, childTransform.GetComponent<Renderer>().sharedMaterial.GetColor("_GridColor").a);
				break;
			}
			case Base.TerrainType.City:
			{
				alphaValueShow = 90.0f / colorMaxValue;
				originalColor = new Color (253.0f/colorMaxValue, 255.0f/colorMaxValue, 227.0f/colorMaxValue, childTransform.GetComponent<Renderer>().sharedMaterial.GetColor("_GridColor").a);
				break;
			}
			}

			// currentColor keeps the material's old alpha while the forced call below writes alpha
			// 0, so GetColor returns this colour until the next fade reads the material.
			currentColor = originalColor;
			SetColor(originalColor, true, true, null);
		}
	}

	void Awake ()
	{
		myTransform = transform;

		if (myTransform.childCount > 0)
		{
			childTransform = myTransform.GetChild(0);
		}
	}

	void Start ()
	{
		
	}

	void Update ()
	{
		if (isActive)
		{
			// Each frame starts from the already moved colour with a growing factor, so the
			// approach eases in; once lerpValue reaches 1, Color.Lerp returns toColor exactly and
			// the equality test below ends the fade.
			currentColor = Color.Lerp(currentColor, toColor, lerpValue);
			lerpValue += Time.deltaTime * colorChangeSpeed;

			childTransform.GetComponent<Renderer>().sharedMaterial.SetColor("_GridColor", currentColor);

			if (currentColor == toColor)
			{
                childTransform.GetComponent<Renderer>().sharedMaterial.SetColor("_GridColor", currentColor);
				
				// Only a fade towards an almost transparent colour turns the children off.
				if (currentColor.a < 0.1f)
				{
					for (int i = 0 ; i < myTransform.childCount; i++)
					{
						myTransform.GetChild(i).gameObject.SetActive(false);
					}
				}
				isActive = false;
			}

		}

		// Runs whether or not a fade is active.
		if (followTransform != null)
		{
            childTransform.GetComponent<Renderer>().sharedMaterial.SetFloat("_BuildingPositionX", followTransform.position.x);
            childTransform.GetComponent<Renderer>().sharedMaterial.SetFloat("_BuildingPositionZ", followTransform.position.z);
		}
	}

	public void SetColor (Color col, bool speedFlag, bool forceColor, Transform followTransform)
	{
		// Assigned before the child check, so passing null stops following.
		this.followTransform = followTransform;

		if (childTransform != null)
		{
			if (forceColor)
			{
				// Forcing ignores col and speedFlag, hides the grid at once without starting a
				// fade, and leaves isActive unchanged, so a fade already running goes on from
				// currentColor.
				Color newColWithAlpha0 = originalColor;
				newColWithAlpha0.a = 0;
                childTransform.GetComponent<Renderer>().sharedMaterial.SetColor("_GridColor", newColWithAlpha0);
			}
			else
			{
                // Starts from the material's actual colour, so a fade interrupted midway resumes
                // from where it stopped.
                currentColor = childTransform.GetComponent<Renderer>().sharedMaterial.GetColor("_GridColor");
                
				toColor = col;
                // speedFlag true means the fast show speed, false the slow hide speed.
                colorChangeSpeed = speedFlag ? colorChangeSpeedShow : colorChangeSpeedHide;
				lerpValue = 0;
				// some child might be inactive. make them active all of a sudden.
				for (int i = 0 ; i < myTransform.childCount; i++)
				{
					myTransform.GetChild(i).gameObject.SetActive(true);
				}
				isActive = true;
			}
		}
	}

	/// <summary>
	/// Returns the colour tracked by the fade, not a fresh read of the material.
	/// </summary>
	public Color GetColor ()
	{
		return currentColor;
	}
}
