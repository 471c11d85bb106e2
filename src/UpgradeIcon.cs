/*
 * Shows a given sprite in the logo image of an upgrade icon.
 */
using UnityEngine.UI;
using UnityEngine;

public class UpgradeIcon : MonoBehaviour
{
	public Image logo;

	public UpgradeIcon()
	{
		AndroidModel.AdInjectLog( "xxz   UpgradeIcon::.ctor" );
	}

	public void SetIcon( Sprite spr )
	{
		AndroidModel.AdInjectLog( "xxz   UpgradeIcon::SetIcon" );
		logo.sprite = spr;
	}
}
