// Stands in for NGUI's UIWidget: the base of labels, sprites and textures. Keeps the colour, alpha,
// size and depth that the game sets; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Snaps the widget to whole pixels; a blank atlas holds no sprite sizes, so the size stays.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}
