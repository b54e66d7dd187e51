// Stands in for NGUI 2.x: UIGrid. Holds only the members the game calls and the layout they drive.
// The active children are laid out in cells, row by row (or column by column), in child order:
// cell (x, y) sits at (x * cellWidth, -y * cellHeight), keeping each child's own z.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Set to lay the children out again on the next update.
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	void Reposition()
	{
		Transform myTrans = transform;
		int x = 0;
		int y = 0;

		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!t.gameObject.activeSelf) continue;

			float z = t.localPosition.z;
			if (arrangement == Arrangement.Horizontal)
				t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			else
				t.localPosition = new Vector3(cellWidth * y, -cellHeight * x, z);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
