/*
 * Groups the daily reward banner's parts on one component so that others can reach them through
 * its internal fields. These parts are the gift table, the customizer, the claim buttons, and the
 * coin, energy and souls handlers. In the editor, OnValidate fills each empty handler field with a
 * matching object found in the scene.
 */
using SOLID.Daily.Banner.Skin;
using SOLID.Daily.Gifts;
using UnityEngine;

namespace SOLID.Daily.Banner
{
    class DailyRewardBanner : MonoBehaviour
    {
        #region Serializable variables
        [SerializeField]
        internal DailyTable table;

        [SerializeField]
        internal DailyBannerCustomizer customizer;

        [SerializeField]
        internal ClaimButtons claimButtons;

        [SerializeField]
        internal CoinsHandler coinsHandler;

        [SerializeField]
        internal EnergyHandler energyHandler;

        [SerializeField]
        internal SoulsHandler soulsHandler;
        #endregion

        /// <summary>
        /// Runs in the editor when values change or load. A field already assigned is left as is,
        /// and one with no match in the scene stays null.
        /// </summary>
        private void OnValidate()
        {
            if(coinsHandler == null)
            {
                coinsHandler = GameObject.FindObjectOfType<CoinsHandler>();
            }
            if (energyHandler == null)
            {
                energyHandler = GameObject.FindObjectOfType<EnergyHandler>();
            }
            if (soulsHandler == null)
            {
                soulsHandler = GameObject.FindObjectOfType<SoulsHandler>();
            }
        }
    }
}
