/*
 * On Start, swaps the sprite of each UI entry marked useScaling for the tablet, wide or ultrawide
 * variant that suits the screen's aspect ratio. It uses the same bands as UIElementsReseter: 4:3
 * up to 16:9 is tablet, 16:9 up to 21:9 is wide, and anything else, portrait included, is
 * ultrawide.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIScaler : MonoBehaviour
{
    public List<UI> userInterfaces;

    public UIScaler()
    {
		AndroidModel.AdInjectLog("xxz   UIScaler::.ctor");
        userInterfaces = new List<UI>();
    }

    private void Start()
    {
		AndroidModel.AdInjectLog("xxz   UIScaler::Start");


		if (userInterfaces != null && userInterfaces.Count > 0)
        {
            foreach (var ui in userInterfaces)
            {
                // Entries without useScaling keep whatever sprite their image already has.
                if (ui != null && ui.useScaling)
                {
                    ui.image.sprite = GetSpriteForCurrent(ui);
                }
            }
        }
    }


    private Sprite GetSpriteForCurrent(UI ui)
    {
		AndroidModel.AdInjectLog("xxz   UIScaler::GetSpriteForCurrent");


		if (GetAspect() >= 4 / 3f && GetAspect() < 16 / 9f)
        {
            return ui.sprites.tab;
        }

        if (GetAspect() >= 16 / 9f && GetAspect() < 21 / 9f)
        {
            return ui.sprites.wide;
        }

        return ui.sprites.ultraWide;
    }

    private float GetAspect()
    {
		AndroidModel.AdInjectLog("xxz   UIScaler::GetAspect");


		return (float)Screen.width / (float)Screen.height;
    }
}
