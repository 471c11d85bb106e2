/*
 * Holds the menu UI elements that show one upgrade field and its progress.
 */
using System;
using UnityEngine.UI;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class MenuUpgradeField
    {
        public Image image;
        public Text amount;
        public Image progressBar;
        public Text desc;
    }
}
