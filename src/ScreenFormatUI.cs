/*
 * Picks one of three layouts from the screen aspect ratio in Awake. For each holder it activates
 * that layout's object and deactivates the others, skipping empty slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFormatUI : MonoBehaviour
{
	public ObjectsHolder[] objects;

	void Awake()
	{
		AndroidModel.AdInjectLog("xxz   ScreenFormatUI::Awake");
		float ratio = (float)Screen.width / (float)Screen.height;

		// 1.7777778 is 16:9 and 2.3333333 is 21:9: a 2048x1536 screen gives 1.33 and uses tablet,
		// 2400x1080 gives 2.22 and uses wide, and 3440x1440 gives 2.39 and uses ultra-wide.
		if(ratio < 1.7777778f)
		{
			SetTablet();
		}
		else if(ratio >= 1.7777778f && ratio < 2.3333333f)
		{
			SetWide();
		}
		else
		{
			SetUltraWide();
		}
	}

	void SetTablet()
	{
		AndroidModel.AdInjectLog("xxz   ScreenFormatUI::SetTablet");
		foreach(ObjectsHolder o in objects)
		{
			if(o.tablet != null)
			{
				o.tablet.SetActive(true);
			}

			if(o.wide != null)
			{
				o.wide.SetActive(false);
			}

			if(o.ultraWide != null)
			{
				o.ultraWide.SetActive(false);
			}
		}
	}

	void SetWide()
	{
		AndroidModel.AdInjectLog("xxz   ScreenFormatUI::SetWide");
		foreach(ObjectsHolder o in objects)
		{
			if(o.tablet != null)
			{
				o.tablet.SetActive(false);
			}
			
			if(o.wide != null)
			{
				o.wide.SetActive(true);
			}
			
			if(o.ultraWide != null)
			{
				o.ultraWide.SetActive(false);
			}
		}
	}

	void SetUltraWide()
	{
		AndroidModel.AdInjectLog("xxz   ScreenFormatUI::SetUltraWide");
		foreach(ObjectsHolder o in objects)
		{
			if(o.tablet != null)
			{
				o.tablet.SetActive(false);
			}

			// A holder with no ultra-wide object falls back to showing its wide object.
			if(o.ultraWide != null)
			{
				if(o.wide != null)
				{
					o.wide.SetActive(false);
				}

				if(o.ultraWide != null)
				{
					o.ultraWide.SetActive(true);
				}
			}
			else
			{
				if(o.wide != null)
				{
					o.wide.SetActive(true);
				}
			}
		}
	}

	public ScreenFormatUI()
	{
		AndroidModel.AdInjectLog("xxz   ScreenFormatUI::.ctor");
	}
}
