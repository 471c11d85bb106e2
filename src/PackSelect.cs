/*
 * Runs the level-pack shop panel, showing each of four packs as owned or for sale. Start and every
 * ShowPanel refresh each pack from PlayerGlobalSettings.OpenedPacks. A paid purchase adds the pack
 * there, charges through the coins or souls handler and switches the pack to its open state with a
 * select button. Selecting saves the settings and shows that pack's sprite on the main select
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PackSelect : MonoBehaviour
{
    public GameObject blocker;
    public float scaleTime;

    public SLayout selectPanel;
    public Button selectButton;

    public ButtonSetup asia;
    public ButtonSetup city;
    public ButtonSetup fantasy;
    public ButtonSetup space;

    /// <summary>
    /// Fixed order asia, city, fantasy, space; every refresh and close walks it.
    /// </summary>
    List<ButtonSetup> butList;

    GameSettingsMenu gameSettingsMenu;

    void Start()
    {
        gameSettingsMenu = FindObjectOfType<GameSettingsMenu>();

        butList = new List<ButtonSetup>();
        butList.Add(asia);
        butList.Add(city);
        butList.Add(fantasy);
        butList.Add(space);

        foreach (var b in butList)
        {
            SetStartButtonState(b);
        }

        // Starts collapsed and hidden, so ShowPanel's scale-up to 1 begins from nothing.
        selectPanel.scale = 0;
        selectPanel.gameObject.SetActive(false);
    }

    void SetStartButtonState(ButtonSetup buttons)
    {
        SetPrice(buttons.buyCoinsButton.gameObject, buttons.coinsPrice);
        SetPrice(buttons.buySoulsButton.gameObject, buttons.soulsPrice);

        // Packs are stored as their LevelPackType cast to int.
        if (PlayerGlobalSettings.Instance.OpenedPacks.Contains((int)buttons.type))
        {
            buttons.buttonImage.sprite = buttons.openSprite;
            buttons.buyCoinsButton.gameObject.SetActive(false);
            buttons.buySoulsButton.gameObject.SetActive(false);
        }
        else
        {
            buttons.buttonImage.sprite = buttons.closedSprite;
            buttons.buyCoinsButton.gameObject.SetActive(true);
            buttons.buySoulsButton.gameObject.SetActive(true);
            buttons.selectButton.gameObject.SetActive(false);
            buttons.selectedText.gameObject.SetActive(false);

            // Listeners are cleared first because this runs again on every ShowPanel; otherwise
            // each opening would add another purchase handler per click.
            buttons.buyCoinsButton.onClick.RemoveAllListeners();
            buttons.buyCoinsButton.onClick.AddListener(() => BuyCoins(buttons));

            buttons.buySoulsButton.onClick.RemoveAllListeners();
            buttons.buySoulsButton.onClick.AddListener(() => BuySouls(buttons));
        }
    }

    void SetPrice(GameObject go, int price)
    {
        // Writes the price into the first Text found under the button.
        go.GetComponentInChildren<Text>().text = price.ToString();
    }

    public void ShowPanel()
    {
        if (gameSettingsMenu != null)
        {
            gameSettingsMenu.HideButtons();
        }

        AudioManager.instance.Click();
        blocker.SetActive(true);
        selectPanel.gameObject.SetActive(true);
        selectPanel.Animate(scaleTime, () =>
        {
            selectPanel.scale = 1;
        });

        // Refreshes after opening so the states match OpenedPacks as it stands now.
        foreach (var b in butList)
        {
            SetStartButtonState(b);
        }
    }

    public void ClosePanel()
    {
        if (gameSettingsMenu != null)
        {
            gameSettingsMenu.ShowButtons();
        }

        AudioManager.instance.BackButton();
        // The first delegate sets the target scale 0; the second hides the panel and blocker.
        selectPanel.Animate(scaleTime, () =>
        {
            selectPanel.scale = 0;
        }, () =>
        {
            selectPanel.gameObject.SetActive(false);
            blocker.SetActive(false);
        });

        foreach(var b in butList)
        {
            // Stops the pack animations that ChangeButtons enables and hides the particles.
            b.anim.enabled = false;
            b.particles.SetActive(false);
        }
    }

    void BuyCoins(ButtonSetup buttons)
    {
        AudioManager.instance.Click();
        // When funds are short, say 499 points against a price of 500, only the click sound plays;
        // otherwise the pack is recorded and the negative price goes to CoinsHandler.
        if (PlayerGlobalSettings.Instance.Points >= buttons.coinsPrice)
        {
            PlayerGlobalSettings.Instance.OpenedPacks.Add((int)buttons.type);

            FindObjectOfType<CoinsHandler>().AddCoinsAnimation(-buttons.coinsPrice, true);

            ChangeButtons(buttons);
        }
    }

    void BuySouls(ButtonSetup buttons)
    {
        AudioManager.instance.Click();
        // Same flow as BuyCoins, checked against Souls and charged through SoulsHandler.
        if (PlayerGlobalSettings.Instance.Souls >= buttons.soulsPrice)
        {
            PlayerGlobalSettings.Instance.OpenedPacks.Add((int)buttons.type);

            FindObjectOfType<SoulsHandler>().AddSoulsAnimation(-buttons.soulsPrice, true);

            ChangeButtons(buttons);
        }
    }

    void ChangeButtons(ButtonSetup buttons)
    {
        buttons.anim.enabled = true;
        buttons.buttonImage.sprite = buttons.openSprite;
        buttons.buyCoinsButton.gameObject.SetActive(false);
        buttons.buySoulsButton.gameObject.SetActive(false);
        buttons.selectButton.gameObject.SetActive(true);

        buttons.selectButton.onClick.AddListener(() => SetSelectButton(buttons));
    }

    void SetSelectButton(ButtonSetup buttons)
    {
        AudioManager.instance.Click();
        // Saves the settings to the default path before the main button's sprite changes to this
        // pack.
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        SetButtonImage(buttons.type);

        UpdateSelected();
    }

    void UpdateSelected()
    {
        foreach (var b in butList)
        {
            if (PlayerGlobalSettings.Instance.OpenedPacks.Contains((int)b.type))
            {
                continue;
            }
        }
    }

    void SetButtonImage(LevelPackType packType, bool start = false)
    {
        if (selectButton != null)
        {
            // Passing start as true skips the selection sound; the call here uses the default
            // false.
            if (!start)
            {
                AudioManager.instance.Select();
            }

            // A pack type with no case leaves the sprite unchanged.
            switch (packType)
            {
                case LevelPackType.Asia:
                    selectButton.image.sprite = asia.selectButtonSprite;
                    break;
                case LevelPackType.City:
                    selectButton.image.sprite = city.selectButtonSprite;
                    break;
                case LevelPackType.Fantasy:
                    selectButton.image.sprite = fantasy.selectButtonSprite;
                    break;
                case LevelPackType.Space:
                    selectButton.image.sprite = space.selectButtonSprite;
                    break;
            }
        }
    }

    private void OnDisable()
    {
        // Cancels a scale animation still running when the object is disabled mid-open or
        // mid-close.
        if (selectPanel.isAnimating)
        {
            selectPanel.CancelAnimations();
        }
    }
}
