/*
 * For aspect ratios from 4:3 up to but not including 16:9, such as 2048x1536, replaces the grid
 * cell height with tabletHeight; other screens keep the authored size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradesScale : MonoBehaviour
{
	public GridLayoutGroup grid;
	public float tabletHeight;

	void Start()
	{
		AndroidModel.AdInjectLog("xxz   UpgradesScale::Start");
		float ratio = (float)Screen.width / (float)Screen.height;

		if(ratio >= 1.3333334f && ratio < 1.7777778f)
		{
			Vector2 size = grid.cellSize;
			size.y = tabletHeight;
			grid.cellSize = size;
		}
	}

	public UpgradesScale()
	{
		AndroidModel.AdInjectLog("xxz   UpgradesScale::.ctor");
	}
}
