/*
 * Drives the upgrades screen. It shows a horizontally scrolling strip of weapon, shield and bonus
 * icons, a detail panel on the right, coin and soul purchase buttons, and a pop-up for the stat a
 * purchase raised. Start moves the menu and the panel off screen and records those hidden
 * positions. It then fills the three groups with buttons and gives every setting one index that
 * runs across all groups. Clicking an icon calls SetRP, which slides the panel in or swaps it and
 * shows either tier progress or the finished view. A purchase spends currency, upgrades the stored
 * data, calls SetRP again and plays the new-stat animation, while Update tracks the scroll offset
 * and Escape.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Ragdoll.Upgrades
{
    public class UpgradesMenu : MonoBehaviour
    {
        /// <summary>
        /// Easing curve for the icon pop-ins, used both by the finished-panel icon in ShowFinished
        /// and by the new-upgrade icon.
        /// </summary>
        public AnimationCurve scaleCurve;
        /// <summary>
        /// Duration of the finished-panel icon pop in ShowFinished.
        /// </summary>
        public float scaleAnimTime;

        /// <summary>
        /// Layout of the whole menu; Start moves its y up by its own height so it begins hidden,
        /// and OpenUpgrades and CloseUpgrades animate between the two y values.
        /// </summary>
        public SLayout menuS;
        /// <summary>
        /// Duration of the menu slide in both directions.
        /// </summary>
        public float menuOpenTime;
        /// <summary>
        /// Seconds a title-click scroll takes in MoveContent.
        /// </summary>
        public float moveTime;
        /// <summary>
        /// Divides group widths to get the scroll offsets at which Update switches the highlighted
        /// group title; larger values switch titles after less scrolling.
        /// </summary>
        public float scrollMod;

        [SerializeField]
        internal BuyCoinsEnergy energyBanner;
        [SerializeField]
        internal RealMoneyShop shop;

        public UpgradeSettings upgradeSettings;

        public GameObject weaponIcon;
        public RectTransform content;
        public RectTransform viewPort;
        public HorizontalLayoutGroup horGroup;
        public Sprite openedTier;
        public Sprite closedTier;

        [Header("Right Panel")]
        public Text upgradeName;

        public GameObject notFinished;
        /// <summary>
        /// Full slide duration of the detail panel; ResetRP splits it into two halves and
        /// ShowFinished uses it as the pop delay while the panel slides.
        /// </summary>
        public float rpAnimTime;

        public SLayout rightPanel;

        public EventTrigger close;

        public Image icon;
        public GameObject iconEffect;

        public Image tier1;
        public Image tier2;
        public Image tier3;

        /// <summary>
        /// Rows of the in-progress panel; a tier fills only its first td.fields.Count rows, so this
        /// array must be at least as long as the largest tier field list.
        /// </summary>
        public MenuUpgradeField[] upgradeFields;
        public Image fillMeter;
        public Text levelText;
        public Button buyButton;
        public Text coinsText;
        public Button buySoulsButton;
        public Text soulsText;

        [Header("Finished RightPanel")]
        public Text finishedRPName;
        public GameObject finished;
        public Image finishedIcon;
        public GameObject finishedIconEffect;
        /// <summary>
        /// Rows of the finished panel; each row's second Image in its hierarchy holds the stat
        /// sprite and its first child Text holds the value.
        /// </summary>
        public Image[] finishedUpgradeFields;

        public SLayout finishedIconS;

        public Image rpBG;
        public Sprite notFinishedBG;
        public Sprite finishedBG;

        [Header("Get Upgrade Animation")]
        public EventTrigger getNewTrigger;
        public float bgTime;
        public float iconTime;
        /// <summary>
        /// Delay, passed as the second argument of Animate (the same position ShowFinished uses for
        /// its delay), for which the new-stat icon stays at full size before it shrinks.
        /// </summary>
        public float showTime;

        /// <summary>
        /// Ribbon layouts that fade in and out together with the new-upgrade background.
        /// </summary>
        public SLayout[] tapeS;
        public SLayout bgGetNew;
        public SLayout iconGetNew;
        public Image upgradedField;
        public Text newUpDescription;

        [Header("Items setup")]
        public UpgradeMenuItem weapons;
        public UpgradeMenuItem shields;
        public UpgradeMenuItem bonuses;

        [Header("Tutorial")]
        public GameObject arrow;
        public GameObject arrowShop;
        public Button upgradesButton;

        /// <summary>
        /// The three group items in scroll order (weapons, shields, bonuses), built in Start and
        /// walked by SetTitleSprites.
        /// </summary>
        UpgradeMenuItem[] allItems;
        /// <summary>
        /// Highlighted group title, 0 to 2; -1 until the first Update, so the first matching range
        /// always applies its sprites.
        /// </summary>
        int selectedIndex = -1;

        /// <summary>
        /// Right panel x while hidden, one panel width right of its scene position; the shown
        /// position is rpStartX minus the width.
        /// </summary>
        float rpStartX;
        /// <summary>
        /// Set as soon as an open or swap animation starts, not when it ends, so Escape and SetRP
        /// already treat a sliding panel as open.
        /// </summary>
        bool rpOpened;

        /// <summary>
        /// Found by type in Start; the purchase handlers play currency-change animations through
        /// these.
        /// </summary>
        CoinsHandler coins;
        SoulsHandler souls;

        /// <summary>
        /// Cross-group index of the setting the panel shows; SetRP compares it with the clicked
        /// setting to decide whether a swap animation is needed.
        /// </summary>
        int lastSelected = -1;
        /// <summary>
        /// Menu y while hidden, one menu height above its scene position.
        /// </summary>
        float menuSstartY;

        void Start()
        {
            coins = FindObjectOfType<CoinsHandler>();
            souls = FindObjectOfType<SoulsHandler>();

            // Shifting by the width before reading x makes rpStartX the off-screen position;
            // OpenRP, ResetRP and CloseRP all compute their targets from it, so this order must
            // stay.
            rightPanel.position += new Vector2(rightPanel.width, 0);
            rpStartX = rightPanel.position.x;

            menuS.position += new Vector2(0, menuS.height);

            menuSstartY = menuS.position.y;
            // The menu stays inactive until OpenUpgrades, and CloseUpgrades returns early while it
            // is inactive.
            menuS.gameObject.SetActive(false);

            allItems = new UpgradeMenuItem[3];
            allItems[0] = weapons;
            allItems[1] = shields;
            allItems[2] = bonuses;

            iconEffect.SetActive(false);
            finishedIconEffect.SetActive(false);

            // Each group title gets a click trigger that scrolls the strip to that group.
            SetWeaponsButton();
            SetShieldButton();
            SetBonusButton();

            // Registers the close trigger and also calls CloseRP once, which animates the panel to
            // rpStartX where it already sits and clears rpOpened.
            CloseRPButton();

            // Icons are built in this order because shield indexes start after the weapon count
            // and bonus indexes start after both counts.
            SetWeaponsIcons();
            SetShieldIcons();
            SetBonusIcons();
        }

        public void OpenUpgrades()
        {
            AudioManager.instance.Click();

            // A running menu animation is cancelled before the new one starts, so open and close
            // can follow each other quickly.
            if (menuS.isAnimating)
            {
                menuS.CancelAnimations();
            }

            menuS.Animate(menuOpenTime, () =>
            {
                // The target is menuSstartY minus the height, which is the scene position; x is
                // forced to 0 whatever it was before.
                menuS.position = new Vector2(0, menuSstartY - menuS.height);
            }, null);

            menuS.gameObject.SetActive(true);
        }

        public void CloseUpgrades()
        {
            // Returning while the menu is hidden keeps the sound, the animation and the tutorial
            // steps below from running when the menu was never opened.
            if (!menuS.gameObject.activeSelf)
                return;

            // Closes the detail panel first; CloseRP plays a click, so closing the menu plays both
            // the click and the back sound.
            CloseRP();
            AudioManager.instance.BackButton();

            if (menuS.isAnimating)
            {
                menuS.CancelAnimations();
            }

            menuS.Animate(menuOpenTime, () =>
            {
                menuS.position = new Vector2(0, menuSstartY);
            }, () =>
            {
                // Deactivation runs only once the slide back to the hidden y completes.
                menuS.gameObject.SetActive(false);
            });

            // In the tutorial scene, closing the menu ends the upgrade step: the exit is disabled,
            // the arrow hides, the upgrades button is locked so the menu cannot reopen, and the
            // results screen's next button is enabled.
            if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
            {
                FindObjectOfType<Tutorial32Arrows>().DisableExit();
                if (arrow != null)
                    arrow.SetActive(false);
                if (upgradesButton != null)
                upgradesButton.interactable = false;
                FindObjectOfType<ResultsHandler>().nextButton.interactable = true;
            }
        }

        void Update()
        {
            // Maps the strip's scroll offset to a group. With weapons 600 wide, shields anchored
            // at x 400, bonuses anchored at x 300 and scrollMod 2, x in (-300, 10] highlights
            // weapons, (-500, -300] shields and [-650, -500] bonuses. Offsets outside every range
            // keep the current highlight, and the selectedIndex checks apply sprites only when the
            // group changes, not on every frame.
            if (content.anchoredPosition.x <= 10 && content.anchoredPosition.x > -weapons.groupRect.sizeDelta.x / scrollMod &&
                selectedIndex != 0)
            {
                SetTitleSprites(weapons);
                selectedIndex = 0;
            }
            else if (content.anchoredPosition.x <= -weapons.groupRect.sizeDelta.x / scrollMod &&
                content.anchoredPosition.x > (-weapons.groupRect.sizeDelta.x - shields.groupRect.anchoredPosition.x) / scrollMod &&
                selectedIndex != 1)
            {
                SetTitleSprites(shields);
                selectedIndex = 1;
            }
            else if (content.anchoredPosition.x <= (-weapons.groupRect.sizeDelta.x - shields.groupRect.anchoredPosition.x) / scrollMod &&
                content.anchoredPosition.x >= (-weapons.groupRect.sizeDelta.x - shields.groupRect.anchoredPosition.x - bonuses.groupRect.anchoredPosition.x) / scrollMod &&
                selectedIndex != 2)
            {
                SetTitleSprites(bonuses);
                selectedIndex = 2;
            }

            // Escape does nothing while the energy banner or the shop panel is active; otherwise
            // it first closes the detail panel, and only a later press closes the menu, which the
            // tutorial scene does not allow.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (energyBanner.energyPanel.gameObject.activeInHierarchy || shop.panelS.gameObject.activeInHierarchy)
                    return;
                if (rpOpened)
                {
                    CloseRP();
                    return;
                }
                else if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
                    return;
                CloseUpgrades();
            }
        }

        /// <summary>
        /// Matches groups by their title Image reference, so the group whose titleImage is the same
        /// object gets the active sprite and every other group is reset.
        /// </summary>
        void SetTitleSprites(UpgradeMenuItem title)
        {
            for (int i = 0; i < allItems.Length; i++)
            {
                if (allItems[i].titleImage != title.titleImage)
                {
                    allItems[i].SetActiveSprite(false);
                }
                else
                {
                    allItems[i].SetActiveSprite(true);
                }
            }
        }

        void SetWeaponsIcons()
        {
            // Instantiates one weaponIcon prefab per weapon setting under the weapons group and
            // stamps each setting with its index, which for weapons equals its array position.
            for (int i = 0; i < upgradeSettings.weaponUpgrades.Length; i++)
            {
                upgradeSettings.weaponUpgrades[i].index = i;

                GameObject icon = Instantiate(weaponIcon, weapons.groupRect);
                icon.GetComponent<UpgradeIcon>().SetIcon(upgradeSettings.weaponUpgrades[i].info.icon);

                Button but = icon.GetComponent<Button>();
                if (!upgradeSettings.weaponUpgrades[i].info.disabled)
                {
                    // Copying the element into a local inside the loop gives each listener its own
                    // setting; a lambda using the loop variable i would read its final value, the
                    // array length.
                    var entryData = upgradeSettings.weaponUpgrades[i];
                    but.onClick.AddListener(() => SetRP(entryData));
                }
                else
                {
                    // Disabled settings still get an icon, so the group layout stays the same, but
                    // their button cannot be clicked.
                    but.interactable = false;
                }

                // In the tutorial scene only the first weapon stays clickable.
                if (SceneManager.GetActiveScene().name == "Tutorial_3.2" &&
                    i != 0)
                    but.interactable = false;
            }
        }

        void SetShieldIcons()
        {
            for (int i = 0; i < upgradeSettings.shieldUpgrades.Length; i++)
            {
                // Shield indexes continue after the weapons: with 4 weapons, the first shield gets
                // 4.
                upgradeSettings.shieldUpgrades[i].index = i + upgradeSettings.weaponUpgrades.Length;

                GameObject icon = Instantiate(weaponIcon, shields.groupRect);
                icon.GetComponent<UpgradeIcon>().SetIcon(upgradeSettings.shieldUpgrades[i].info.icon);

                Button but = icon.GetComponent<Button>();
                if (!upgradeSettings.shieldUpgrades[i].info.disabled)
                {
                    var entryData = upgradeSettings.shieldUpgrades[i];
                    but.onClick.AddListener(() => SetRP(entryData));
                }
                else
                {
                    but.interactable = false;
                }

                // In the tutorial scene every shield button is locked.
                if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
                    but.interactable = false;
            }
        }

        void SetBonusIcons()
        {
            for (int i = 0; i < upgradeSettings.bonusUpgrades.Length; i++)
            {
                // Bonus indexes follow both earlier groups: with 4 weapons and 3 shields, the
                // first bonus gets 7.
                upgradeSettings.bonusUpgrades[i].index = i + upgradeSettings.weaponUpgrades.Length + upgradeSettings.shieldUpgrades.Length;

                GameObject icon = Instantiate(weaponIcon, bonuses.groupRect);
                icon.GetComponent<UpgradeIcon>().SetIcon(upgradeSettings.bonusUpgrades[i].info.icon);

                Button but = icon.GetComponent<Button>();
                if (!upgradeSettings.bonusUpgrades[i].info.disabled)
                {
                    var entryData = upgradeSettings.bonusUpgrades[i];
                    but.onClick.AddListener(() => SetRP(entryData));
                }
                else
                {
                    but.interactable = false;
                }

                if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
                    but.interactable = false;
            }
        }

        /// <summary>
        /// Adds a pointer-click entry to the group title's EventTrigger and keeps any existing
        /// entries, unlike the close trigger, which is cleared first.
        /// </summary>
        void SetWeaponsButton()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();

            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((data) =>
            {
                WeaponsButton();
            });
            weapons.titleButton.triggers.Add(entry);
        }

        void SetShieldButton()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();

            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((data) =>
            {
                ShieldButton();
            });
            shields.titleButton.triggers.Add(entry);
        }

        void SetBonusButton()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();

            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((data) =>
            {
                BonusButton();
            });
            bonuses.titleButton.triggers.Add(entry);
        }

        /// <summary>
        /// Switches the panel to its in-progress view, sets the name, icon and glow texture, and
        /// hides every stat row so the following SetUpgradingImages call shows only the rows the
        /// current tier uses.
        /// </summary>
        void SetRPInfo(UpgradeMenuInfo info)
        {
            finished.SetActive(false);
            notFinished.SetActive(true);
            rpBG.sprite = notFinishedBG;

            upgradeName.text = info.GetShopName();

            icon.sprite = info.icon;
            iconEffect.GetComponent<SetGlowShaderTexture>().SetTexture(info.icon);

            DisableIcons(upgradeFields); //just to turn off every image
        }

        /// <summary>
        /// Marks tiers up to currentTier as opened and shows progress inside the current tier; for
        /// example, level 3 with 5 levels to the end of the tier shows "3/5" and fills the meter to
        /// 0.6. All three SetRP overloads use it, and tier 3 has no branch because SetRP sends it
        /// to the finished view.
        /// </summary>
        void SetWeaponFill(float level, float levelToEndTier, float currentTier)
        {
            if (currentTier == 0)
            {
                tier1.sprite = closedTier;
                tier2.sprite = closedTier;
                tier3.sprite = closedTier;
            }
            else if(currentTier == 1)
            {
                tier1.sprite = openedTier;
                tier2.sprite = closedTier;
                tier3.sprite = closedTier;
            }
            else if (currentTier == 2)
            {
                tier1.sprite = openedTier;
                tier2.sprite = openedTier;
                tier3.sprite = closedTier;
            }

            // Float values print with default formatting, so whole numbers appear without
            // decimals.
            levelText.text = level + "/" + levelToEndTier;
            fillMeter.fillAmount = level / levelToEndTier;
        }

        void SetUpgradingImages(WeaponUpgradeSetting setting)
        {
            // Reads the stored tier for this setting and looks up that tier's stat list; the loop
            // fills one row per stat.
            int currentTier = UpgradesData.Instance.GetUpgradeData(setting.type, true).currentTier;
            WeaponUpgradeTier td = upgradeSettings.GetTierData(setting.type, currentTier);

            for (int i = 0; i < td.fields.Count; i++)
            {
                upgradeFields[i].image.sprite = upgradeSettings.GetTypeImage(td.fields[i].field);
                // GetShopUpgradeValue returns a pair: Item1 is the value shown as text and Item2
                // is the bar fill.
                upgradeFields[i].amount.text = setting.GetShopUpgradeValue(td.fields[i].field, currentTier).Item1.ToString();
                upgradeFields[i].progressBar.fillAmount = setting.GetShopUpgradeValue(td.fields[i].field, currentTier).Item2;
                upgradeFields[i].desc.text = upgradeSettings.GetTypeDesc(td.fields[i].field);
                // Shows the row through the image's parent, the same object DisableIcons hides.
                upgradeFields[i].image.transform.parent.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Same row fill as the weapon overload, for bonus settings and their tier data.
        /// </summary>
        void SetUpgradingImages(BonusUpgradeSetting setting)
        {
            int currentTier = UpgradesData.Instance.GetUpgradeData(setting.type, true).currentTier;
            BonusUpgradeTier td = upgradeSettings.GetTierData(setting.type, currentTier);

            for (int i = 0; i < td.fields.Count; i++)
            {
                upgradeFields[i].image.sprite = upgradeSettings.GetTypeImage(td.fields[i].field);
                upgradeFields[i].amount.text = setting.GetShopUpgradeValue(td.fields[i].field, currentTier).Item1.ToString();
                upgradeFields[i].progressBar.fillAmount = setting.GetShopUpgradeValue(td.fields[i].field, currentTier).Item2;
                upgradeFields[i].desc.text = upgradeSettings.GetTypeDesc(td.fields[i].field);
                upgradeFields[i].image.transform.parent.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Same row fill as the weapon overload, for shield settings and their tier data.
        /// </summary>
        void SetUpgradingImages(ShieldUpgradeSetting setting)
        {
            int currentTier = UpgradesData.Instance.GetUpgradeData(setting.type, true).currentTier;
            ShieldUpgradeTier td = upgradeSettings.GetTierData(setting.type, currentTier);

            for (int i = 0; i < td.fields.Count; i++)
            {
                upgradeFields[i].image.sprite = upgradeSettings.GetTypeImage(td.fields[i].field);
                upgradeFields[i].amount.text = setting.GetShopUpgradeValue(td.fields[i].field, currentTier).Item1.ToString();
                upgradeFields[i].progressBar.fillAmount = setting.GetShopUpgradeValue(td.fields[i].field, currentTier).Item2;
                upgradeFields[i].desc.text = upgradeSettings.GetTypeDesc(td.fields[i].field);
                upgradeFields[i].image.transform.parent.gameObject.SetActive(true);
            }
        }

        void SetFinishedUpgradingImages(WeaponUpgradeSetting setting)
        {
            // Hides all finished rows first, so rows beyond the tier1 field list stay hidden; the
            // rows are filled from the tier1 field list with values read at tier index 2.
            DisableIcons(finishedUpgradeFields);

            finishedRPName.text = setting.info.GetShopName();
            finishedIcon.sprite = setting.info.icon;
            finishedIconEffect.GetComponent<SetGlowShaderTexture>().SetTexture(setting.info.icon);

            for (int i = 0; i < setting.tier1.fields.Count; i++)
            {
                // GetComponentsInChildren returns the row's own Image first, so index 1 is the
                // first Image below it.
                finishedUpgradeFields[i].GetComponentsInChildren<Image>()[1].sprite = upgradeSettings.GetTypeImage(setting.tier1.fields[i].field);
                finishedUpgradeFields[i].GetComponentInChildren<Text>().text = setting.GetShopUpgradeValue(setting.tier1.fields[i].field, 2).Item1.ToString();
                upgradeFields[i].progressBar.fillAmount = setting.GetShopUpgradeValue(setting.tier1.fields[i].field, 2).Item2;

                finishedUpgradeFields[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Bonus version of the finished view; each row gets only its sprite and value text.
        /// </summary>
        void SetFinishedUpgradingImages(BonusUpgradeSetting setting)
        {
            DisableIcons(finishedUpgradeFields);

            finishedRPName.text = setting.info.GetShopName();
            finishedIcon.sprite = setting.info.icon;
            finishedIconEffect.GetComponent<SetGlowShaderTexture>().SetTexture(setting.info.icon);

            for (int i = 0; i < setting.tier1.fields.Count; i++)
            {
                finishedUpgradeFields[i].GetComponentsInChildren<Image>()[1].sprite = upgradeSettings.GetTypeImage(setting.tier1.fields[i].field);
                finishedUpgradeFields[i].GetComponentInChildren<Text>().text = setting.GetShopUpgradeValue(setting.tier1.fields[i].field, 2).Item1.ToString();

                finishedUpgradeFields[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shield version of the finished view; each row gets only its sprite and value text.
        /// </summary>
        void SetFinishedUpgradingImages(ShieldUpgradeSetting setting)
        {
            DisableIcons(finishedUpgradeFields);

            finishedRPName.text = setting.info.GetShopName();
            finishedIcon.sprite = setting.info.icon;
            finishedIconEffect.GetComponent<SetGlowShaderTexture>().SetTexture(setting.info.icon);

            for (int i = 0; i < setting.tier1.fields.Count; i++)
            {
                finishedUpgradeFields[i].GetComponentsInChildren<Image>()[1].sprite = upgradeSettings.GetTypeImage(setting.tier1.fields[i].field);
                finishedUpgradeFields[i].GetComponentInChildren<Text>().text = setting.GetShopUpgradeValue(setting.tier1.fields[i].field, 2).Item1.ToString();
                finishedUpgradeFields[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides each row through its image's parent, matching the object SetUpgradingImages
        /// re-enables.
        /// </summary>
        void DisableIcons(MenuUpgradeField[] images)
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].image.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// This overload hides the Image objects themselves, which is how finished rows are shown
        /// and hidden.
        /// </summary>
        void DisableIcons(Image[] images)
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each overload sets the description of the raised stat and passes its sprite to the
        /// shared animation; the field value comes from the position UpgradesData.Upgrade returns.
        /// </summary>
        void ShowNewUpgrade(WeaponUpgradeField field)
        {
            newUpDescription.text = upgradeSettings.GetTypeDesc(field);
            _ShowNewUpgrade(upgradeSettings.GetTypeImage(field));
        }

        void ShowNewUpgrade(BonusUpgradeField field)
        {
            newUpDescription.text = upgradeSettings.GetTypeDesc(field);
            _ShowNewUpgrade(upgradeSettings.GetTypeImage(field));
        }

        void ShowNewUpgrade(ShieldUpgradeField field)
        {
            newUpDescription.text = upgradeSettings.GetTypeDesc(field);
            _ShowNewUpgrade(upgradeSettings.GetTypeImage(field));
        }

        /// <summary>
        /// Runs a sequence chained through completion callbacks. The background and ribbons fade in
        /// over bgTime, with the background stopping at 0.7 alpha. The icon then grows from 0 to 1
        /// along scaleCurve over iconTime, stays for showTime and shrinks over iconTime. Finally
        /// the ribbons and background fade out and the background is deactivated. The values set in
        /// each Animate lambda are the end state of that step.
        /// </summary>
        void _ShowNewUpgrade(Sprite sprite)
        {
            // Enabling the trigger lets a tap call SkipNewUpgrade while the sequence plays.
            getNewTrigger.enabled = true;

            upgradedField.sprite = sprite;
            bgGetNew.gameObject.SetActive(true);
            bgGetNew.color = new Color(1, 1, 1, 0);

            // Starting transparent and at scale 0 makes the fade and the grow begin from nothing,
            // even when an earlier run was cut short.
            iconGetNew.scale = 0;

            for (int i = 0; i < tapeS.Length; i++)
            {
                tapeS[i].color = new Color(1, 1, 1, 0);
                tapeS[i].Animate(bgTime, () =>
                {
                    tapeS[i].color = Color.white;
                }, null);
            }

            bgGetNew.Animate(bgTime, () =>
            {
                bgGetNew.color = new Color(1, 1, 1, 0.7f);
            }, () =>
            {
                // The icon step starts only after the background fade-in completes.
                iconGetNew.Animate(iconTime, 0, scaleCurve, () =>
                {
                    iconGetNew.scale = 1;
                }, () =>
                {
                    // The shrink, and everything after it, waits for the grow to finish.
                    iconGetNew.Animate(iconTime, showTime, () =>
                    {
                        iconGetNew.scale = 0;
                    }, () =>
                    {
                        for (int j = 0; j < tapeS.Length; j++)
                        {
                            tapeS[j].Animate(bgTime, () =>
                            {
                                tapeS[j].color = new Color(1, 1, 1, 0);
                            }, null);
                        }

                        bgGetNew.Animate(bgTime, () =>
                        {
                            bgGetNew.color = new Color(1, 1, 1, 0);
                        }, () =>
                        {
                            bgGetNew.gameObject.SetActive(false);
                        });
                    });
                });
            });
        }

        /// <summary>
        /// Cuts the sequence short: cancels the running background and icon animations and fades
        /// everything out in 0.1 seconds, deactivating the background at the end.
        /// </summary>
        public void SkipNewUpgrade()
        {
            // The trigger accepts taps only while a sequence is shown; _ShowNewUpgrade turns it
            // back on.
            getNewTrigger.enabled = false;

            if (bgGetNew.isAnimating)
                bgGetNew.CancelAnimations();
            if(iconGetNew.isAnimating)
                iconGetNew.CancelAnimations();

            bgGetNew.Animate(0.1f, () =>
            {
                bgGetNew.color = new Color(1, 1, 1, 0);
            }, () =>
            {
                bgGetNew.gameObject.SetActive(false);
            });

            iconGetNew.Animate(0.1f, () =>
            {
                iconGetNew.scale = 0;
            }, null);

            for (int i = 0; i < tapeS.Length; i++)
            {
                tapeS[i].Animate(0.1f, () =>
                {
                    tapeS[i].color = new Color(1, 1, 1, 0);
                }, null);
            }
        }

        /// <summary>
        /// Opens or refreshes the detail panel for a setting. delay is true when the panel is about
        /// to slide, either on its first open or when switching to another index, and it postpones
        /// the finished-icon pop by rpAnimTime. Selecting the index already shown, as the purchase
        /// handlers do after upgrading, refreshes the contents without any slide.
        /// </summary>
        void SetRP(WeaponUpgradeSetting setting)
        {
            // The tutorial shop arrow hides on the first weapon selection; the shield and bonus
            // overloads do not touch it.
            if( arrowShop != null)
            {
                arrowShop.SetActive(false);
            }
            AudioManager.instance.Click();
            bool delay = false;

            if (!rpOpened)
            {
                delay = true;
                OpenRP();
            }
            else if (lastSelected != setting.index)
            {
                delay = true;
                ResetRP();
            }

            // Updated after the comparison above, so the SetRP calls made by the purchase handlers
            // compare equal and refresh in place.
            lastSelected = setting.index;

            float currentTier = UpgradesData.Instance.GetUpgradeData(setting.type, true).currentTier;
            float level = UpgradesData.Instance.GetUpgradeData(setting.type, true).level;

            // Tiers 0 to 2 show progress toward the next tier along with prices and buy buttons;
            // tier 3 and above show the finished view.
            if (currentTier < 3)
            {
                SetRPInfo(setting.info);

                coinsText.text = setting.GetCoinPrice().ToString();
                soulsText.text = setting.GetSoulsPrice().ToString();

                // Each tier has its own levelsToEndTier, so the meter's denominator changes with
                // the tier: tier1 for tier 0, tier2 for 1 and tier3 for 2.
                if (currentTier == 0)
                {
                    SetWeaponFill(level, setting.tier1.levelsToEndTier, currentTier);
                }
                else if (currentTier == 1)
                {
                    SetWeaponFill(level, setting.tier2.levelsToEndTier, currentTier);
                }
                else if (currentTier == 2)
                {
                    SetWeaponFill(level, setting.tier3.levelsToEndTier, currentTier);
                }

                SetUpgradingImages(setting);

                // Listeners are cleared first so the buttons act only on the setting now shown;
                // otherwise one click would buy every previously viewed upgrade.
                buyButton.onClick.RemoveAllListeners();
                buyButton.onClick.AddListener(() => BuyCoinsButton(setting));
                // In the tutorial scene the souls button keeps its existing listeners and is made
                // non-interactable, so only the coin path is usable.
                if (SceneManager.GetActiveScene().name != "Tutorial_3.2")
                {
                    buySoulsButton.onClick.RemoveAllListeners();
                    buySoulsButton.onClick.AddListener(() => BuySoulsButton(setting));
                }
                else buySoulsButton.interactable = false;
            }
            else
            {
                // ShowFinished switches the view and starts the icon pop before the rows are
                // filled; the pop waits for the slide when delay is true.
                ShowFinished(delay);
                SetFinishedUpgradingImages(setting);
            }
        }

        /// <summary>
        /// Shield version of SetRP; it follows the weapon flow but leaves the tutorial arrow alone
        /// and always rebinds the souls button.
        /// </summary>
        void SetRP(ShieldUpgradeSetting setting)
        {
            AudioManager.instance.Click();
            bool delay = false;

            if (!rpOpened)
            {
                delay = true;
                OpenRP();
            }
            else if (lastSelected != setting.index)
            {
                delay = true;
                ResetRP();
            }

            lastSelected = setting.index;

            float currentTier = UpgradesData.Instance.GetUpgradeData(setting.type, true).currentTier;
            float level = UpgradesData.Instance.GetUpgradeData(setting.type, true).level;

            if (currentTier < 3)
            {
                SetRPInfo(setting.info);

                coinsText.text = setting.GetCoinPrice().ToString();
                soulsText.text = setting.GetSoulsPrice().ToString();

                if (currentTier == 0)
                {
                    SetWeaponFill(level, setting.tier1.levelsToEndTier, currentTier);
                }
                else if (currentTier == 1)
                {
                    SetWeaponFill(level, setting.tier2.levelsToEndTier, currentTier);
                }
                else if (currentTier == 2)
                {
                    SetWeaponFill(level, setting.tier3.levelsToEndTier, currentTier);
                }

                SetUpgradingImages(setting);

                buyButton.onClick.RemoveAllListeners();
                buyButton.onClick.AddListener(() => BuyCoinsButton(setting));
                buySoulsButton.onClick.RemoveAllListeners();
                buySoulsButton.onClick.AddListener(() => BuySoulsButton(setting));
            }
            else
            {
                ShowFinished(delay);
                SetFinishedUpgradingImages(setting);
            }
        }

        /// <summary>
        /// Bonus version of SetRP; it follows the weapon flow but leaves the tutorial arrow alone
        /// and always rebinds the souls button.
        /// </summary>
        void SetRP(BonusUpgradeSetting setting)
        {
            AudioManager.instance.Click();
            bool delay = false;

            if (!rpOpened)
            {
                delay = true;
                OpenRP();
            }
            else if (lastSelected != setting.index)
            {
                delay = true;
                ResetRP();
            }

            lastSelected = setting.index;

            float currentTier = UpgradesData.Instance.GetUpgradeData(setting.type, true).currentTier;
            float level = UpgradesData.Instance.GetUpgradeData(setting.type, true).level;

            if (currentTier < 3)
            {
                SetRPInfo(setting.info);

                coinsText.text = setting.GetCoinPrice().ToString();
                soulsText.text = setting.GetSoulsPrice().ToString();

                if (currentTier == 0)
                {
                    SetWeaponFill(level, setting.tier1.levelsToEndTier, currentTier);
                }
                else if (currentTier == 1)
                {
                    SetWeaponFill(level, setting.tier2.levelsToEndTier, currentTier);
                }
                else if (currentTier == 2)
                {
                    SetWeaponFill(level, setting.tier3.levelsToEndTier, currentTier);
                }

                SetUpgradingImages(setting);

                buyButton.onClick.RemoveAllListeners();
                buyButton.onClick.AddListener(() => BuyCoinsButton(setting));
                buySoulsButton.onClick.RemoveAllListeners();
                buySoulsButton.onClick.AddListener(() => BuySoulsButton(setting));
            }
            else
            {
                ShowFinished(delay);
                SetFinishedUpgradingImages(setting);
            }
        }

        /// <summary>
        /// Switches the panel to its finished view and restarts the icon pop from scale 0. For
        /// example, with rpAnimTime 0.4 and a sliding panel, the pop starts 0.4 seconds later, once
        /// the OpenRP slide or both halves of ResetRP are done.
        /// </summary>
        void ShowFinished(bool delay)
        {
            rpBG.sprite = finishedBG;
            finished.SetActive(true);
            notFinished.SetActive(false);

            float delayTime = 0;
            if (delay)
            {
                delayTime = rpAnimTime;
            }

            // Cancelling first lets repeated selections restart the pop instead of running over an
            // unfinished one.
            if (finishedIconS.isAnimating)
                finishedIconS.CancelAnimations();
            finishedIconS.scale = 0;
            finishedIconS.Animate(scaleAnimTime, delayTime, scaleCurve, () =>
            {
                finishedIconS.scale = 1;
            }, null);

            finishedIconEffect.SetActive(true);
        }

        /// <summary>
        /// Slides the panel from rpStartX to rpStartX minus its width over rpAnimTime and turns the
        /// icon glow on only after the panel arrives.
        /// </summary>
        void OpenRP()
        {
            if (rightPanel.isAnimating)
            {
                rightPanel.CancelAnimations();
            }

            rightPanel.Animate(rpAnimTime, () =>
            {
                rightPanel.position = new Vector2(rpStartX - rightPanel.width, rightPanel.y);
            }, () =>
            {
                iconEffect.SetActive(true);
            });

            rpOpened = true;
        }

        /// <summary>
        /// Slides the panel out for half of rpAnimTime, hides the glow and slides back in for the
        /// other half, so the total matches OpenRP and SetRP can pass the same delay to
        /// ShowFinished. The caller replaces the contents right away, so the new item is already
        /// visible while the panel slides out.
        /// </summary>
        void ResetRP()
        {
            if (rightPanel.isAnimating)
            {
                rightPanel.CancelAnimations();
            }

            rightPanel.Animate(rpAnimTime / 2, () =>
            {
                rightPanel.position = new Vector2(rpStartX, rightPanel.y);
            }, () =>
            {
                iconEffect.SetActive(false);
                rightPanel.Animate(rpAnimTime / 2, () =>
                {
                    rightPanel.position = new Vector2(rpStartX - rightPanel.width, rightPanel.y);
                }, () =>
                {
                    iconEffect.SetActive(true);
                });
            });

            rpOpened = true;
        }

        /// <summary>
        /// Slides the panel back to rpStartX, turns off both glow effects when done and clears
        /// rpOpened at once. lastSelected is kept, yet reopening the same item still counts as a
        /// first open because rpOpened is false.
        /// </summary>
        void CloseRP()
        {
            AudioManager.instance.Click();

            if (rightPanel.isAnimating)
            {
                rightPanel.CancelAnimations();
            }

            rightPanel.Animate(rpAnimTime, () =>
            {
                rightPanel.position = new Vector2(rpStartX, rightPanel.y);
            }, () =>
            {
                iconEffect.SetActive(false);
                finishedIconEffect.SetActive(false);
            });

            rpOpened = false;
        }

        /// <summary>
        /// Clearing the trigger list before adding leaves exactly one close entry, even if this
        /// runs more than once.
        /// </summary>
        void CloseRPButton()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();

            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((data) =>
            {
                CloseRP();
            });
            close.triggers.Clear();
            close.triggers.Add(entry);
        }

        /// <summary>
        /// Stopping all coroutines ends any scroll in progress, so two MoveContent loops never move
        /// the strip at once; offset 0 shows the start of the strip.
        /// </summary>
        void WeaponsButton()
        {
            StopAllCoroutines();
            StartCoroutine(MoveContent(0));
        }

        /// <summary>
        /// Centres the shield group in the viewport by subtracting the weapons width, the spacing
        /// and half the shield width, then adding half the viewport. With weapons 600, shields 400,
        /// spacing 20 and viewport 800: -(600 + 200 + 20) + 400 = -420.
        /// </summary>
        void ShieldButton()
        {
            StopAllCoroutines();
            StartCoroutine(MoveContent(
                -(weapons.groupRect.sizeDelta.x + (shields.groupRect.sizeDelta.x / 2) + horGroup.spacing)
                + (viewPort.rect.width / 2)));
        }

        /// <summary>
        /// Aligns the right end of the bonus group with the viewport's right edge. With widths 600,
        /// 400 and 300, spacing 20 and viewport 800: -(600 + 400 + 300 + 40) + 800 = -540.
        /// </summary>
        void BonusButton()
        {
            StopAllCoroutines();
            StartCoroutine(MoveContent(-(weapons.groupRect.sizeDelta.x + shields.groupRect.sizeDelta.x +
                (bonuses.groupRect.sizeDelta.x)
                + (horGroup.spacing * 2)) + viewPort.rect.width));
        }

        /// <summary>
        /// Buys one level with coins when the Points balance covers the price: it starts the coin
        /// animation with the negative price, upgrades the stored data, refreshes the panel with
        /// SetRP and shows the pop-up for the raised stat. When the balance is short it opens the
        /// mini bank banner if one exists and plays the no-coins sound.
        /// </summary>
        void BuyCoinsButton(WeaponUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Points >= data.GetCoinPrice())
            {
                AudioManager.instance?.Click();
                // Holds the balance minus the price, read before the animation call: 500 coins and
                // a price of 120 log 380.
                int coinsBeforePurchase = PlayerGlobalSettings.Instance.Points - data.GetCoinPrice();
                coins.AddCoinsAnimation(-data.GetCoinPrice(), true);

                int upgradedPos;
                // The out value is the position of the raised stat, cast below to this category's
                // field enum to pick the pop-up sprite and text.
                UpgradesData.Instance.Upgrade(data.type, out upgradedPos);

                // The same index refreshes the panel in place with the next price, tier and level;
                // if the upgrade reached tier 3, the finished view appears with no delay.
                SetRP(data);
                ShowNewUpgrade((WeaponUpgradeField)upgradedPos);

                // In the tutorial scene a coin purchase advances the step: the arrows change, the
                // buy button is locked and the close trigger's Image is enabled.
                if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
                {
                    AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(24);
                    FindObjectOfType<Tutorial32Arrows>().ChangeArrows();
                    buyButton.interactable = false;
                    close.GetComponent<Image>().enabled = true;
                }

                // The logged level is the tier read after the upgrade, sent with both balances.
                int level = UpgradesData.Instance.GetUpgradeData(data.type, true).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), coinsBeforePurchase, PlayerGlobalSettings.Instance.Souls, level);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
            }
            else
            {
                MiniBank.instance?.OpenBanner();
                AudioManager.instance.NoCoins();
            }
        }

        /// <summary>
        /// Souls version of the weapon purchase; the logged coin value is Points as read after the
        /// purchase, and a shortfall plays the not-enough-souls sound.
        /// </summary>
        void BuySoulsButton(WeaponUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Souls >= data.GetSoulsPrice())
            {
                AudioManager.instance.Click();
                int SoulsBeforePurchase = PlayerGlobalSettings.Instance.Souls - data.GetSoulsPrice();
                souls.AddSoulsAnimation(-data.GetSoulsPrice(), true);

                int upgradedPos;
                UpgradesData.Instance.Upgrade(data.type, out upgradedPos);

                SetRP(data);
                ShowNewUpgrade((WeaponUpgradeField)upgradedPos);

                int level = UpgradesData.Instance.GetUpgradeData(data.type, true).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), PlayerGlobalSettings.Instance.Points, SoulsBeforePurchase, level);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
            }
            else
            {
                MiniBank.instance?.OpenBanner();
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughSouls);
            }
        }

        /// <summary>
        /// Coin purchase for bonuses, following the weapon flow without tutorial steps; a shortfall
        /// plays the not-enough-coins sound.
        /// </summary>
        void BuyCoinsButton(BonusUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Points >= data.GetCoinPrice())
            {
                AudioManager.instance?.Click();
                int CoinsBeforePurchase = PlayerGlobalSettings.Instance.Points - data.GetCoinPrice();
                coins.AddCoinsAnimation(-data.GetCoinPrice(), true);

                int upgradedPos;
                UpgradesData.Instance.Upgrade(data.type, out upgradedPos);

                SetRP(data);
                ShowNewUpgrade((BonusUpgradeField)upgradedPos);

                int level = UpgradesData.Instance.GetUpgradeData(data.type, true).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), CoinsBeforePurchase, PlayerGlobalSettings.Instance.Souls, level);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
            }
            else
            {
                MiniBank.instance?.OpenBanner();
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughtCoins);
            }
        }

        /// <summary>
        /// Souls purchase for bonuses, following the same flow as the weapon souls purchase.
        /// </summary>
        void BuySoulsButton(BonusUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Souls >= data.GetSoulsPrice())
            {
                AudioManager.instance?.Click();
                int SoulsBeforePurchase = PlayerGlobalSettings.Instance.Souls - data.GetSoulsPrice();
                souls.AddSoulsAnimation(-data.GetSoulsPrice(), true);

                int upgradedPos;
                UpgradesData.Instance.Upgrade(data.type, out upgradedPos);

                SetRP(data);
                ShowNewUpgrade((BonusUpgradeField)upgradedPos);

                int level = UpgradesData.Instance.GetUpgradeData(data.type, true).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), PlayerGlobalSettings.Instance.Points, SoulsBeforePurchase, level);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
            }
            else
            {
                MiniBank.instance?.OpenBanner();
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughSouls);
            }
        }

        /// <summary>
        /// Coin purchase for shields, following the weapon flow without tutorial steps.
        /// </summary>
        void BuyCoinsButton(ShieldUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Points >= data.GetCoinPrice())
            {
                AudioManager.instance?.Click();
                int coinsBeforePurchase = PlayerGlobalSettings.Instance.Points - data.GetCoinPrice();
                coins.AddCoinsAnimation(-data.GetCoinPrice(), true);

                int upgradedPos;
                UpgradesData.Instance.Upgrade(data.type, out upgradedPos);

                SetRP(data);
                ShowNewUpgrade((ShieldUpgradeField)upgradedPos);

                int level = UpgradesData.Instance.GetUpgradeData(data.type, true).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), coinsBeforePurchase, PlayerGlobalSettings.Instance.Souls, level);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
            }
            else
            {
                MiniBank.instance?.OpenBanner();
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughtCoins);
            }
        }

        /// <summary>
        /// Souls purchase for shields, following the same flow as the weapon souls purchase.
        /// </summary>
        void BuySoulsButton(ShieldUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Souls >= data.GetSoulsPrice())
            {
                AudioManager.instance?.Click();
                int SoulsBeforePurchase = PlayerGlobalSettings.Instance.Souls - data.GetSoulsPrice();
                souls.AddSoulsAnimation(-data.GetSoulsPrice(), true);

                int upgradedPos;
                UpgradesData.Instance.Upgrade(data.type, out upgradedPos);

                SetRP(data);
                ShowNewUpgrade((ShieldUpgradeField)upgradedPos);

                int level = UpgradesData.Instance.GetUpgradeData(data.type, true).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), PlayerGlobalSettings.Instance.Points, SoulsBeforePurchase, level);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
            }
            else
            {
                MiniBank.instance?.OpenBanner();
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughSouls);
            }
        }

        /// <summary>
        /// Moves the strip's x linearly from its current offset to endPos over moveTime seconds,
        /// with currentTime as a 0-to-1 fraction that grows by deltaTime / moveTime each frame.
        /// Mathf.Lerp clamps that fraction, so the last frame lands exactly on endPos even when it
        /// passes 1. For example, moveTime 0.5 at 60 fps adds about 0.033 per frame and takes about
        /// 30 frames.
        /// </summary>
        IEnumerator MoveContent(float endPos)
        {
            AudioManager.instance?.Click();
            float currentTime = 0;
            float startPos = content.anchoredPosition.x;
            // y is copied once and kept, so only x changes during the move.
            Vector2 newPos = content.anchoredPosition;

            while (currentTime < 1)
            {
                currentTime += Time.deltaTime / moveTime;

                newPos.x = Mathf.Lerp(startPos, endPos, currentTime);
                content.anchoredPosition = newPos;

                yield return null;
            }
        }
    }
}
