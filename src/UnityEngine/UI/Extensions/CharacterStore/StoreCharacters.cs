/*
 * Drives a character carousel in the store. Each index change raised by ScrollPositionController
 * moves every preview out of view except the chosen one and plays the scroll sound. It then
 * updates the logo in store mode and asks the chosen entry to set up the shared purchase buttons.
 * The value given to AssignIndex is passed through to those setup calls. SetUnselectedOther is
 * handed over as a callback so that selecting one character clears the previous selection.
 */
using UnityEngine.UI.Extensions.CharacterStore;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    internal class StoreCharacters : MonoBehaviour
    {
        [SerializeField] internal CellMaker maker;

        [SerializeField] CharNames logos = new CharNames();

        [SerializeField] internal Button buttonPoints;
        [SerializeField] internal Button buttonsSouls;
        [SerializeField] internal Button buttonAds;
        [SerializeField] internal Button buttonInstagram;
        [SerializeField] internal Button buttonFacebook;
        [SerializeField] internal Text buttonPointText;
        [SerializeField] internal Text buttonSoulsText;
        [SerializeField] internal Button buttonPlay;

        [SerializeField] internal Image WinInRoulette;
        [SerializeField] internal Image GetInDailyGift;

        [SerializeField] GameObject animatedCharacters;

        int index;


        [SerializeField] Text adsButtonText;
        [SerializeField] Image filedBarForAdsButton;

        internal bool IsStore;

        /// <summary>
        /// Points and souls buttons start hidden; the entry setup calls in OnIndexChanged decide
        /// their state.
        /// </summary>
        void Awake()
        {
            buttonPoints.gameObject.SetActive(false);
            buttonsSouls.gameObject.SetActive(false);

            animatedCharacters.SetActive(true);
        }

        void Start()
        {
            // The event is static, so the matching removal in OnDestroy is needed to stop calls
            // into a destroyed store.
            ScrollPositionController.OnIndexChange += OnIndexChanged;
        }

        void OnDestroy()
        {
            ScrollPositionController.OnIndexChange -= OnIndexChanged;
        }


        internal void StoreInitialization()
        {
            foreach (var i in maker.all)
            {
                i.Init();
            }
        }

        internal void AssignIndex(int _index)
        {
            index = _index;
        }

        /// <summary>
        /// Order matters: each purchase-mode check below may hide or show the same buttons. A later
        /// branch can undo an earlier one. For example, an entry that fails the ads check but is
        /// for Facebook gets buttonAds hidden and then shown again.
        /// </summary>
        void OnIndexChanged(int characterIndex)
        {
            if (maker.all != null && maker.all.Count > 0 && maker.all[characterIndex] != null)
            {
                foreach (var i in maker.all)
                {
                    // Every preview is lifted 100 units up, then only the selected one is put back
                    // at the origin.
                    i.current.transform.localPosition = new Vector3(0, 100, 0);
                }

                AudioManager.instance.Scrolling();

                maker.all[characterIndex].current.transform.localPosition = new Vector3(0, 0, 0);

                // The logo shows the epic or normal sprite depending on isSpecial, and the title
                // always shows the character name.
                if (IsStore)
                {
                    if (maker.all[characterIndex].data.isSpecial)
                    {
                        logos.Logo.sprite = logos.epic;
                        logos.LogoTitle.text = maker.all[characterIndex].storeData.CharacterName;
                    }
                    else
                    {
                        logos.Logo.sprite = logos.normal;
                        logos.LogoTitle.text = maker.all[characterIndex].storeData.CharacterName;
                    }
                }

                if (maker.all[characterIndex] != null)
                {
                    // The cell sprite is replaced only when the cell, its image and the computed
                    // sprite all exist.
                    if (maker.all[characterIndex].cell != null &&
                        maker.all[characterIndex].cell.img != null &&
                        maker.all[characterIndex].GetCorrectSprite() != null)
                    {
                        maker.all[characterIndex].cell.img.sprite = maker.all[characterIndex].GetCorrectSprite();
                    }

                    maker.all[characterIndex].SetupButtonPoints(index, buttonPlay, buttonPoints, buttonsSouls, buttonPointText, maker.all[characterIndex].cell.img, SetUnselectedOther, WinInRoulette, GetInDailyGift);
                    maker.all[characterIndex].SetupButtonSouls(index, buttonPlay, buttonsSouls, buttonPoints, buttonSoulsText, maker.all[characterIndex].cell.img, SetUnselectedOther, WinInRoulette, GetInDailyGift);

                    if (maker.all[characterIndex].storeData.CanBuyForAds() && !maker.all[characterIndex].isUnlocked())
                    {
                        buttonPoints.gameObject.SetActive(false);
                        buttonsSouls.gameObject.SetActive(false);
                        buttonAds.gameObject.SetActive(true);

                        WinInRoulette.gameObject.SetActive(false);
                        GetInDailyGift.gameObject.SetActive(false);

                        maker.all[characterIndex].SetupButtonAds(buttonAds, buttonPlay, index, SetUnselectedOther, maker.all[characterIndex].cell.img, adsButtonText, filedBarForAdsButton);
                    }
                    else
                    {
                        buttonAds.gameObject.SetActive(false);
                    }

                    // Facebook and Instagram entries reuse the ads button. SetPriceAds runs before
                    // SetupButtonAds so the setup sees the new price.
                    if (maker.all[characterIndex].storeData.forFacebook && !maker.all[characterIndex].isUnlocked())
                    {
                        buttonPoints.gameObject.SetActive(false);
                        buttonsSouls.gameObject.SetActive(false);
                        buttonAds.gameObject.SetActive(true);

                        WinInRoulette.gameObject.SetActive(false);
                        GetInDailyGift.gameObject.SetActive(false);

                        maker.all[characterIndex].storeData.SetPriceAds(5);
                        maker.all[characterIndex].SetupButtonAds(buttonAds, buttonPlay, index, SetUnselectedOther, maker.all[characterIndex].cell.img, adsButtonText, filedBarForAdsButton);
                    }
                    else
                    {
                        buttonFacebook.gameObject.SetActive(false);
                    }

                    if (maker.all[characterIndex].storeData.forInstagram && !maker.all[characterIndex].isUnlocked())
                    {
                        buttonPoints.gameObject.SetActive(false);
                        buttonsSouls.gameObject.SetActive(false);
                        buttonAds.gameObject.SetActive(true);

                        WinInRoulette.gameObject.SetActive(false);
                        GetInDailyGift.gameObject.SetActive(false);

                        maker.all[characterIndex].storeData.SetPriceAds(5);
                        maker.all[characterIndex].SetupButtonAds(buttonAds, buttonPlay, index, SetUnselectedOther, maker.all[characterIndex].cell.img, adsButtonText, filedBarForAdsButton);
                    }
                    else
                    {
                        buttonInstagram.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Clears only the first entry found with isSelected; nothing happens when none is
        /// selected.
        /// </summary>
        void SetUnselectedOther()
        {
            if (maker.all.Exists(a => a.GetData().isSelected))
            {
                maker.all.Find(a => a.GetData().isSelected).SetUnselected();
            }
        }

        internal void SetLogo()
        {
            // Restores the default logo sprite and blanks the title.
            logos.Logo.sprite = logos.logoSprite;
            logos.LogoTitle.text = "";
        }
    }
}
