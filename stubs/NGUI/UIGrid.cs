// Stand-in for NGUI's UIGrid (NGUI is not on any registry): lays its active children out in rows of cells
// when asked to.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		int lColumn = 0;
		int lRow = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform lChild = transform.GetChild(i);
			if (!lChild.gameObject.activeSelf) continue;
			lChild.localPosition = new Vector3(lColumn * cellWidth, -lRow * cellHeight, lChild.localPosition.z);
			if (++lColumn == maxPerLine)
			{
				lColumn = 0;
				lRow++;
			}
		}
	}
}
