// Jobs 7, 9, 10, 21, 22 and 24 as a returning player meets them: the game boots at scene 0 with a save
// whose tutorials are done, goes to the menu that the game's start builds, and the player taps the
// menu's buttons. What the save or the game server already holds for the player is written first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RewardJobsTests
{
    [Fact]
    public void TheRouletteSpinsWhenReadyPaysThePrizeAndWaitsItsInterval()
    {
        string data = NewPlayer();
        // the daily gift was claimed just now, so the roulette is what is ready
        Save(DailyReward.Paths.DailyGift() + "LastDailyRewardGiftAsset.json", new JObject { ["nextGiftID"] = 1, ["lastGiftTime"] = DateTime.UtcNow.Ticks });
        // one spin more reaches today's quest "spin the roulette" and Lucky's first tier (3 spins)
        Save(data + "/DailyQuests/dailyQuestData.json", new JObject { ["todaysQuests"] = new JArray(5, 2, 0), ["lastResetTime"] = DateTime.Now.AddHours(-1) });
        Save(data + "/PlayFab.json", new JObject { ["PlayFabId"] = "A1B2C3D4E5F60718", ["Statistics"] = new JObject { ["roulette"] = 2 } });
        OpenMenu(data);
        PlayerGlobalSettings player = PlayerGlobalSettings.Instance;
        Func<int> wallet = () => player.Points + player.Souls + player.Energy + player.OpenedPacks.Count;
        int before = wallet();
        long spun = DateTime.UtcNow.Ticks;

        Tap(Find<Button>("RouletteButton"));
        EngineLoop.RunFor(12f);
        Transform banner = GameObject.Find("PrizeBanner").transform;
        string[] prize = banner.Find("Prize").GetComponent<Text>().text.Split(' ');  // 获得 N <group> !
        Button twice = banner.Find("ClaimTwice").GetComponent<Button>();
        bool doubled = twice.gameObject.activeSelf;
        Tap(doubled ? twice : banner.Find("Claim").GetComponent<Button>());
        EngineLoop.RunFor(3f);

        // a hero is unlocked in its own file; every other prize is counted in the wallet
        int paid = prize[2] == "皮肤" ? 0 : int.Parse(prize[1]) * (doubled ? 2 : 1);
        Assert.Equal(before + paid, wallet());
        Assert.Null(GameObject.Find("RouletteButton"));
        JObject saved = Saved("/Save/RouletteTimeAsset/LastRoulleteGiftAsset.json");
        Assert.InRange((long)saved["lastGiftTime"], spun, DateTime.UtcNow.Ticks);
        Assert.Equal(1, (int)saved["currentUsedTimeID"]);

        // both screens opened again show the reached rows, which are claimed
        Tap(Find<Button>("OpenQuests"));
        Tap(Find<Button>("OpenAchievements"));
        EngineLoop.Frame();
        AchievementList list = Object.FindObjectOfType<AchievementList>();
        int coins = player.Points;
        Tap(list.questRows.GetComponentsInChildren<QuestConstruct>().Single(r => r.description.text == "Spin the roulette").claimButton);
        Tap(list.achievementRows.GetComponentsInChildren<AchievementConstruct>().Single(r => r.achName.text == "Lucky").tier1.claimButton);
        EngineLoop.RunFor(2f);
        Assert.Equal(coins + 400, player.Points);
    }

    [Fact]
    public void AReachedQuestPaysTwiceForAVideoAndAnotherIsSwapped()
    {
        string data = NewPlayer();
        // today's quests were picked an hour ago: use a taunt 3 times (done), spin the roulette, win 3 matches
        Save(data + "/DailyQuests/dailyQuestData.json", new JObject
        {
            ["todaysQuests"] = new JArray(5, 2, 0), ["lastResetTime"] = DateTime.Now.AddHours(-1),
            ["statisticList"] = new JArray(new JObject { ["statName"] = "useTaunt", ["intValue"] = 3 })
        });
        OpenMenu(data);
        QuestConstruct[] rows = Object.FindObjectOfType<AchievementList>().questRows.GetComponentsInChildren<QuestConstruct>();
        int coins = PlayerGlobalSettings.Instance.Points;

        Tap(rows[2].claimButton);  // not reached: its claim button is hidden
        Tap(rows[0].claimButton);
        Tap(rows[0].claimMoreBut);
        Tap(rows[1].nextQuestBut);
        Tap(rows[1].nextQuestBut);  // a quest is swapped once a day
        EngineLoop.RunFor(2f);

        Assert.Equal(coins + 400, PlayerGlobalSettings.Instance.Points);
        Assert.Equal("Watch 3 videos", rows[1].description.text);
        JObject saved = Saved("/DailyQuests/dailyQuestData.json");
        Assert.Equal(new[] { 5, 3, 0 }, saved["todaysQuests"].ToObject<int[]>());
        Assert.True((bool)saved["changed1"]);
        JToken taunts = saved["statusList"].First(s => (int)s["questIndex"] == 5);
        Assert.True((bool)taunts["claimed"] && (bool)taunts["claimedMore"]);

        // a list from the sign-in with one retention quest, today's: it has nothing to be swapped for
        GlobalController.instance.dailyQuest.SetList(GlobalController.instance.dailyQuest.questList.FindAll(q => q.index != 1));
        Tap(rows[2].nextQuestBut);
        Assert.Equal("Win 3 matches", rows[2].description.text);
        Assert.Equal(new[] { 5, 3, 0 }, Saved("/DailyQuests/dailyQuestData.json")["todaysQuests"].ToObject<int[]>());
    }

    [Fact]
    public void SignInLoadsTheAchievementsAndAReachedTierIsClaimed()
    {
        string data = NewPlayer();
        // the game server's record of this player: 5 wins
        Save(data + "/PlayFab.json", new JObject { ["PlayFabId"] = "A1B2C3D4E5F60718", ["Statistics"] = new JObject { ["wins"] = 5 } });
        OpenMenu(data);
        AchievementList list = Object.FindObjectOfType<AchievementList>();
        AchievementConstruct[] rows = list.achievementRows.GetComponentsInChildren<AchievementConstruct>();
        List<AchievementInfo> achievements = GlobalController.instance.achievements.achievements;
        Assert.Contains(achievements, a => a.nameToDisplay == "Winner" && a.t2Pts == 25);
        Assert.Equal(achievements.Count, rows.Length);
        Assert.Equal(3, list.questRows.GetComponentsInChildren<QuestConstruct>(true).Length);
        AchievementConstruct winner = rows.Single(r => r.achName.text == "Winner");
        Assert.Equal("200", winner.tier1.coinPrize.text);
        int coins = PlayerGlobalSettings.Instance.Points;

        Tap(winner.tier2.claimButton);  // 25 wins: not reached
        Tap(winner.tier1.claimButton);
        EngineLoop.RunFor(2f);

        Assert.Equal(coins + 200, PlayerGlobalSettings.Instance.Points);
        string status = (string)Saved("/PlayFab.json")["UserData"]["AchievementStatus"]["Value"];
        JToken saved = JArray.Parse(status).First(s => (int)s["achievementIndex"] == 1);
        Assert.True((bool)saved["t1claim"]);
        Assert.False((bool)saved["t2claim"]);
    }

    [Fact]
    public void ComingBackAQuarterSecondBeforeTheRouletteIsReadyStillBringsItsButton()
    {
        string data = NewPlayer();
        // the daily gift was claimed just now; the roulette, spun before, is ready in six seconds
        Save(DailyReward.Paths.DailyGift() + "LastDailyRewardGiftAsset.json", new JObject { ["nextGiftID"] = 1, ["lastGiftTime"] = DateTime.UtcNow.Ticks });
        DateTime ready = DateTime.UtcNow.AddSeconds(6);
        Save(data + "/Save/RouletteTimeAsset/LastRoulleteGiftAsset.json", new JObject { ["lastGiftTime"] = ready.AddMinutes(-30).Ticks });
        OpenMenu(data);

        // the player leaves and comes back when a quarter of a second is left: the wait ends at once
        EngineLoop.SendApplicationFocus(false);
        System.Threading.Thread.Sleep(ready.AddSeconds(-0.25) - DateTime.UtcNow);
        EngineLoop.SendApplicationFocus(true);
        EngineLoop.RunFor(1f);
        Assert.NotNull(GameObject.Find("RouletteButton"));
    }

    [Fact]
    public void APvpWinAtTheTopOfARankRaisesTheRankAndCountsTheRise()
    {
        string data = NewPlayer();
        // the game server's record of this player: 4 stars, the most rank 25 holds (rank 1 is the top)
        Save(data + "/PlayFab.json", new JObject { ["PlayFabId"] = "A1B2C3D4E5F60718", ["Statistics"] = new JObject { ["level"] = 4 } });
        OpenMenu(data);
        // online play where no opponent comes: the fallback's match against a bot counts as PvP; won
        Match.Tap("Canvas/Online");
        Match.Tap("Canvas/Store/Play");
        EngineLoop.RunFor(16f);
        Object.FindObjectOfType<ArtificialIntelligence.Bot>().TakeDamage(1000f, null, 0f);
        EngineLoop.RunFor(9.5f);
        Object.FindObjectOfType<ArtificialIntelligence.Bot>().TakeDamage(1000f, null, 0f);
        EngineLoop.RunFor(9f);

        Assert.Equal(24, GlobalController.instance.achievements.GetRank());
        Assert.Equal(1, DailyQuestData.Instance.statisticList.Single(s => s.statName == DailyStatName.getRankLevel).Value);
    }

    [Fact]
    public void LeavingSchedulesTheStoredNotificationsAndComingBackCancelsThem()
    {
        string data = NewPlayer();
        // today's quests were picked 23 hours ago, one reached: the sign-in renews them and stores when the next are due
        Save(data + "/DailyQuests/dailyQuestData.json", new JObject
        {
            ["todaysQuests"] = new JArray(5, 2, 0), ["lastResetTime"] = DateTime.Now.AddHours(-23),
            ["statisticList"] = new JArray(new JObject { ["statName"] = "useTaunt", ["intValue"] = 3 })
        });
        OpenMenu(data);
        // the daily gift claimed and the roulette spun: both store when they are ready next
        Tap(GameObject.Find("DailyReward").transform.Find("Claim").GetComponent<Button>());
        EngineLoop.RunFor(1f);
        Tap(Find<Button>("RouletteButton"));
        EngineLoop.RunFor(1f);

        string printed = Printed(() =>
        {
            EngineLoop.SendApplicationFocus(false);
            EngineLoop.SendApplicationFocus(true);
        });

        Assert.Contains("Your daily gift is waiting", printed);
        Assert.Contains("The roulette is ready: spin it!", printed);
        Assert.Contains("New daily quests are here", printed);
        Assert.Contains("Notifications: 3 scheduled cancelled", printed);
        Assert.Equal(3, Saved("/settings.json")["notifications"].Count());
        JObject quests = Saved("/DailyQuests/dailyQuestData.json");
        Assert.InRange((DateTime)quests["lastResetTime"], DateTime.Now.AddHours(-1), DateTime.Now);
        Assert.Equal(0, (int)quests["statisticList"].First(s => (int)s["statName"] == (int)DailyStatName.useTaunt)["intValue"]);
    }

    [Fact]
    public void AWonMatchsScreenshotAndBothSharesReachTheSharingStandIns()
    {
        string data = NewPlayer();
        OpenMenu(data);
        // the match's end takes the screenshot: the result shows it and its share carries it
        Match.Play("Asia 1", booted: true);
        Object.FindObjectOfType<ArtificialIntelligence.Bot>().TakeDamage(1000f, null, 0f);
        EngineLoop.RunFor(9.5f);
        Object.FindObjectOfType<ArtificialIntelligence.Bot>().TakeDamage(1000f, null, 0f);
        EngineLoop.RunFor(9f);
        Assert.Equal(Screen.width, GameObject.Find("GameOver/Screenshot").GetComponent<Image>().sprite.texture.width);

        SocialShare share = AnalyticsModuleManager.instance.facebook.share;
        string printed = Printed(() =>
        {
            Match.Tap("GameOver/SideButtons/Share");  // the storage permission, then the share
            Match.Tap("GameOver/SideButtons/Share");
            share.PostToFacebook();
            share.PostOnInstagram();
        });

        Assert.Contains("\" with a 1920x1080 image", printed);
        Assert.Contains("Facebook: feed share of https://play.google.com/store/apps/details?id=" + Application.identifier + " \"Come and fight me!\"", printed);
        Assert.Contains("Share sheet: \"Ragdoll fights with friends\" with the image " + data + "/Promo/Promo.jpg", printed);
        Assert.True(File.Exists(data + "/Promo/Promo.jpg"));
    }

    [Fact]
    public void TheCrossPromotionButtonShowsTheDownloadedImageAndOpensTheLink()
    {
        // a 64 x 32 PNG's signature and header
        byte[] image = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 64, 0, 0, 0, 32, 8, 6, 0, 0, 0 };
        using (FtpServer server = new FtpServer(new Dictionary<string, byte[]>
        {
            { "com.example.game/ImageAndroid_0.png", image },
            { "com.example.game/LinkAndroid_0.txt", Encoding.UTF8.GetBytes("https://example.com/other-game") }
        }))
        {
            // the setting that names the host points at this machine's server
            Action<Scene, LoadSceneMode> pointAtServer = (scene, mode) =>
            {
                LavaNativeAdButtonCustomization button = Object.FindObjectOfType<LavaNativeAdButtonCustomization>();
                if (button != null) typeof(LavaNativeAdButtonCustomization).GetField("ftpIP", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, server.Url);
            };
            string data = NewPlayer();
            OpenMenu(data, pointAtServer);
            Button promotion = Object.FindObjectOfType<LavaNativeAdButtonCustomization>().GetComponent<Button>();

            Assert.True(promotion.interactable);
            Assert.Equal(64, promotion.image.sprite.texture.width);
            Assert.Equal(image, File.ReadAllBytes(data + "/Image_0.png"));
            Assert.Contains("OpenURL: https://example.com/other-game", Printed(() => Tap(promotion)));
        }
    }

    #region The player

    // a fresh data folder whose save says the tutorials are done
    internal static string NewPlayer()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rewards-" + Guid.NewGuid().ToString("N"))).FullName;
        Save(Application.persistentDataPath + "/settings.json", new JObject { ["tutorialsFinished"] = 2, ["customMenu"] = 5, ["gdpr"] = true });
        return Application.persistentDataPath;
    }

    // the game starts at scene 0 and goes on to the menu; onLoaded runs after the start's own handler
    internal static void OpenMenu(string data, Action<Scene, LoadSceneMode> onLoaded = null)
    {
        PlayerGlobalSettings.Instance = null;
        DailyQuestData.Instance = null;
        Ragdoll.Upgrades.UpgradesData.Instance = null;
        EngineLoop.Boot(data, Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets"));
        SceneManager.sceneLoaded += onLoaded;
        EngineLoop.RunFor(3f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    // a finger on the button (nothing happens if it is hidden or off)
    internal static void Tap(Button button)
    {
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    private static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    internal static void Save(string path, JObject value)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, value.ToString());
    }

    internal static JObject Saved(string file)
    {
        return JObject.Parse(File.ReadAllText(Application.persistentDataPath + file));
    }

    // what the game and the stand-ins print while the action runs
    internal static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    #endregion

    // A read-only FTP server on this machine (passive mode) holding the given files.
    private sealed class FtpServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Dictionary<string, byte[]> files;

        internal FtpServer(Dictionary<string, byte[]> files)
        {
            this.files = files;
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Session(client));
                }
            });
        }

        internal string Url
        {
            get { return "ftp://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; }
        }

        private void Session(TcpClient client)
        {
            using (client)
            {
                StreamReader reader = new StreamReader(client.GetStream());
                StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                TcpListener data = null;
                writer.WriteLine("220 ready");
                for (string line = reader.ReadLine(); line != null && !line.StartsWith("QUIT"); line = reader.ReadLine())
                {
                    string command = line.Split(' ')[0];
                    byte[] file;
                    files.TryGetValue(line.Substring(command.Length).Trim(), out file);
                    if (command == "USER") writer.WriteLine("331 password please");
                    else if (command == "PASS") writer.WriteLine("230 signed in");
                    else if (command == "PWD") writer.WriteLine("257 \"/\"");
                    else if (command == "PASV")
                    {
                        data = new TcpListener(IPAddress.Loopback, 0);
                        data.Start();
                        int port = ((IPEndPoint)data.LocalEndpoint).Port;
                        writer.WriteLine("227 passive (127,0,0,1," + port / 256 + "," + port % 256 + ")");
                    }
                    else if (file == null && (command == "SIZE" || command == "RETR")) writer.WriteLine("550 no such file");
                    else if (command == "SIZE") writer.WriteLine("213 " + file.Length);
                    else if (command == "RETR")
                    {
                        writer.WriteLine("150 sending");
                        using (TcpClient transfer = data.AcceptTcpClient()) transfer.GetStream().Write(file);
                        data.Stop();
                        writer.WriteLine("226 sent");
                    }
                    else writer.WriteLine("200 ok");
                }
                writer.WriteLine("221 bye");
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
