/*
 * Serializable data for one upgrade menu tab, with a switch between its active and inactive title
 * sprites.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Ragdoll.Upgrades;

namespace Ragdoll.Upgrades
{
	[System.Serializable]
	public struct UpgradeMenuItem
	{
		public Image titleImage;
		public EventTrigger titleButton;
		public Sprite activeSprite;
		public Sprite inactiveSprite;
		public RectTransform groupRect;

		/// <summary>
		/// Changes the shared Image component, so calling it on a copy of the struct still works.
		/// </summary>
		internal void SetActiveSprite( bool active )
		{
			if( active )
			{
				titleImage.sprite = activeSprite;
			}
			else
			{
				titleImage.sprite = inactiveSprite;
			}
		}
	}
}
