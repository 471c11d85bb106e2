// Job 2 as a player runs it: a fresh install accepts the consent, learns the controls in the first
// tutorial (move, jump up to the gun, shoot the bot, walk into the saw), then skips the second one,
// where the bot is thrown by the trampoline and the thorns;
// in the last one the upgrade its arrows show is bought and the arrowed close button turns Next on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialJobsTests
{
    [Fact]
    public void AFreshInstallLearnsTheControlsStepByStepAndTheSkipButtonEndsTheTutorialsInTheMenu()
    {
        string log = RewardJobsTests.Printed(() =>
        {
            Match.Boot(null);
            Match.Tap("GDPR/Panel/Accept");
            EngineLoop.RunFor(2);
            Hold("Input/LeftJoystick", 0.5f, new Vector2(40f, 0f));
            EngineLoop.RunFor(1);
            Hold("Tutorial/JumpHint", 0f, Vector2.zero);
            Hold("Input/LeftJoystick", 0.2f, new Vector2(0f, 40f));
            Hold("Input/LeftJoystick", 1.5f, new Vector2(40f, 0f));
            EngineLoop.RunFor(1.5f);
            Assert.True(GameObject.Find("Tutorial/Fire").GetComponent<Text>().enabled);
            Hold("Input/RightJoystick", 6f, new Vector2(40f, 0f));
            Hold("Input/LeftJoystick", 3f, new Vector2(40f, 0f));
            EngineLoop.RunFor(6);
        });
        Assert.Equal("Tutorial 2", SceneManager.GetActiveScene().name);
        foreach (int step in new[] { -1, 1, 2, 3, 4, 5, 6 })
        {
            Assert.Contains("tutorial step " + step + Environment.NewLine, log);
        }

        // the second one's trampoline and thorns throw the bot that lands on them, once each
        ArtificialIntelligence.Bot bot = UnityEngine.Object.FindObjectOfType<ArtificialIntelligence.Bot>();
        foreach (string trap in new[] { "Trampoline", "Thorns" })
        {
            for (int hit = 0; hit < 2; hit++)
            {
                bot.ChestRB().velocity = Vector2.zero;
                bot.transform.position = GameObject.Find(trap).transform.position;
                EngineLoop.RunFor(0.1f);
                Assert.Equal(hit == 0, bot.ChestRB().velocity != Vector2.zero);
            }
        }

        EngineLoop.RunFor(5);
        Match.Tap("Tutorial/Skip/Button");
        EngineLoop.RunFor(3);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerGlobalSettings.Instance.TutorialsFinished);
        Assert.Equal("1020", GameObject.Find("Canvas/Coins/Amount").GetComponent<Text>().text);

        // skipped once more, the second tutorial pays nothing again
        SceneManager.LoadScene("Tutorial 2");
        EngineLoop.RunFor(6);
        Match.Tap("Tutorial/Skip/Button");
        EngineLoop.RunFor(3);
        Assert.Equal("1020", GameObject.Find("Canvas/Coins/Amount").GetComponent<Text>().text);

        // the guided menu's bot mode leads to Tutorial_3.1, whose skip button loads the last one
        SceneManager.LoadScene("Tutorial_3.2");
        EngineLoop.RunFor(2);
        Match.Tap("Tutorial/Controls/Panel/Fixed");
        Hold("Input/LeftJoystick", 3f, new Vector2(40f, 0f));
        Hold("Input/RightJoystick", 6f, new Vector2(40f, 0f));
        EngineLoop.RunFor(8);
        Match.Tap("GameOver/OpenUpgrades");
        Match.Tap("GameOver/Upgrades/Panel/Weapons/Icons/UpgradeIcon(Clone)");
        Match.Tap("GameOver/Upgrades/Panel/Upgrade/Upgrading/BuyCoins");
        EngineLoop.RunFor(2);
        Match.Tap("GameOver/Upgrades/Panel/Upgrade/Close");
        EngineLoop.RunFor(1);
        Assert.Null(GameObject.Find("GameOver/Upgrades/Panel"));
        Assert.True(GameObject.Find("GameOver/Next").GetComponent<Button>().interactable);
    }

    // a finger on the object for that long (0: a tap), at that offset from its centre
    private static void Hold(string path, float seconds, Vector2 offset)
    {
        Component[] handlers = GameObject.Find(path).GetComponents<Component>();
        PointerEventData finger = new PointerEventData(EventSystem.current) { position = (Vector2)handlers[0].transform.position + offset };
        foreach (IPointerDownHandler handler in handlers.OfType<IPointerDownHandler>()) handler.OnPointerDown(finger);
        EngineLoop.RunFor(seconds);
        foreach (IPointerUpHandler handler in handlers.OfType<IPointerUpHandler>()) handler.OnPointerUp(finger);
    }
}
