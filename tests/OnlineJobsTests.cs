// Jobs 17 and 20 as a player runs them: online play from the store connects to the game's server
// (in process), where no opponent stays, so the game's own fallback starts a match against a bot;
// in that match the emote buttons show the chosen emote above the hero.
using Person;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OnlineJobsTests
{
    [Fact]
    public void OnlinePlayWaitsInARoomOfItsOwnThenTheGameFallsBackToABot()
    {
        RewardJobsTests.OpenMenu(RewardJobsTests.NewPlayer());
        Match.Tap("Canvas/Online");
        Match.Tap("Canvas/Store/Play");
        EngineLoop.RunFor(4);

        Assert.Equal("Load", SceneManager.GetActiveScene().name);
        Assert.True(PhotonNetwork.InRoom);
        Assert.Single(PhotonNetwork.PlayerList);
        Assert.Equal("Man", GameObject.Find("Canvas/Avatars/Player").GetComponent<Image>().sprite.name);
        Assert.True(PlayerGlobalSettings.Instance.isFromPvp);

        // an opponent who came leaves (the server's call): the client waits in a new room of its own
        Object.FindObjectOfType<Launcher>().OnPlayerLeftRoom(new Photon.Realtime.Player());
        EngineLoop.RunFor(2);
        Assert.Equal("Load", SceneManager.GetActiveScene().name);
        Assert.Single(PhotonNetwork.PlayerList);

        EngineLoop.RunFor(12);
        Assert.False(PhotonNetwork.IsConnected);
        Assert.Contains(SceneManager.GetActiveScene().name, GlobalController.instance.gameSettings.botLevels.easeLevelNames);
        Assert.NotNull(Object.FindObjectOfType<ArtificialIntelligence.Bot>());
        Assert.True(PlayerGlobalSettings.Instance.isFromPvp);
    }

    [Fact]
    public void InAnOnlineMatchAnEmoteButtonShowsTheEmoteAboveTheHero()
    {
        RewardJobsTests.OpenMenu(RewardJobsTests.NewPlayer());
        Match.Tap("Canvas/Online");
        Match.Tap("Canvas/Store/Play");
        EngineLoop.RunFor(16);

        Match.Tap("Emotes/Open");
        GameObject.Find("Emotes/Center/Cry").GetComponent<EventTrigger>().OnPointerDown(new PointerEventData(EventSystem.current));
        EngineLoop.RunFor(0.5f);

        GameObject emote = GameObject.Find("EmoteLeft");
        Assert.Equal("Cry", emote.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal((Vector2)Player.LocalPlayerInstance.transform.position + new Vector2(0f, 2.5f), (Vector2)emote.transform.position);
        EngineLoop.RunFor(3);
        Assert.Null(GameObject.Find("EmoteLeft"));
    }
}
