// Stands in for NGUI's UIGrid: Reposition lays its children out in cells, in child order, row by
// row (or column by column), skipping inactive ones.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (hideInactive && !t.gameObject.activeSelf) continue;
			int line = maxPerLine > 0 ? n / maxPerLine : 0;
			int along = maxPerLine > 0 ? n % maxPerLine : n;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * along, -cellHeight * line, z)
				: new Vector3(cellWidth * line, -cellHeight * along, z);
			++n;
		}
	}
}
