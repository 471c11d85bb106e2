/*
 * Holds how an upgrade appears in the menu: its icon and a disabled flag. Its shop name is
 * serialized but can only be read through GetShopName.
 */
using System;
using UnityEngine;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class UpgradeMenuInfo
    {
        public Sprite icon;
        public bool disabled;
        [SerializeField]
        string shopName;

        internal string GetShopName()
        {
            return shopName;
        }
    }
}
