/*
 * Inspector-editable asset describing one store character: its hero type, prefab, point and soul
 * prices, ad price, and unlock and premium flags. The getters expose the private fields without
 * allowing changes.
 */
namespace UnityEngine.UI.Extensions.CharacterStore
{
    [CreateAssetMenu]
    internal class CharacterStoreData : ScriptableObject
    {
        [SerializeField]
        [Tooltip("This is type of current character.")]
        private HeroType characterType;
        [SerializeField]
        [Tooltip("This is play ready character prefab.")]
        private GameObject character;
        [Tooltip("This is price for current type of character.")]
        [SerializeField]
        private int pricePoints;
        [SerializeField] private int priceSouls;
        [SerializeField] private bool canBuyForAds;
        [SerializeField] internal bool forInstagram;
        [SerializeField] internal bool forFacebook;
        [SerializeField] private int priceAds;
        [SerializeField] internal bool isPremiumChar;
        [SerializeField] internal string CharacterName;

        /// <summary>
        /// The new keyword hides object.GetType only for calls made through a CharacterStoreData
        /// reference. Through an object reference, the usual System.Type method runs.
        /// </summary>
        internal new HeroType GetType()
        {
            return characterType;
        }

        internal GameObject GetCharacter()
        {
            return character;
        }

        internal int GetPricePoints()
        {
            return pricePoints;
        }

        internal int GetPriceSouls()
        {
            return priceSouls;
        }

        internal bool CanBuyForAds()
        {
            return canBuyForAds;
        }

        internal int PriceAds()
        {
            return priceAds;
        }

        /// <summary>
        /// The only method here that changes a value. It writes to the asset instance itself, so
        /// every holder of the same asset sees the new ad price.
        /// </summary>
        public void SetPriceAds(int priceAds)
        {
            this.priceAds = priceAds;
        }
    }
}
