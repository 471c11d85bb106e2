/*
 * The avatars of the loading screen: this player's hero on one side, the opponents on the other.
 * Against bots SetLevelID shows one avatar per bot of the chosen mode (the first with the bot's
 * skin); online each player sends its hero to everyone with the SetAvatar RPC, and DisableAvatars
 * takes the opponent off when the other player leaves.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using Ragdoll.Settings;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;

[RequireComponent(typeof(PhotonView))]
public class AvatarManager : MonoBehaviour
{
    [SerializeField] private Image playerAvatar;
    [SerializeField] private Image[] opponentAvatars;
    [SerializeField] private List<HeroAvatar> avatars = new List<HeroAvatar>();

    [Serializable]
    private class HeroAvatar
    {
        [SerializeField] internal HeroType type;
        [SerializeField] internal Sprite sprite;
    }

    private void Start()
    {
        SetImage(playerAvatar, GetHeroType());
    }

    [PunRPC]
    private void SetAvatar(int actorNumber, string heroType)
    {
        HeroType type = (HeroType)Enum.Parse(typeof(HeroType), heroType);
        if (actorNumber == PhotonNetwork.LocalPlayer.ActorNumber)
        {
            SetImage(playerAvatar, type);
        }
        else
        {
            opponentAvatars[0].gameObject.SetActive(true);
            SetImage(opponentAvatars[0], type);
        }
    }

    internal HeroType GetHeroType()
    {
        return PlayerGlobalSettings.Instance.GetCurrentType();
    }

    internal void DisableAvatars()
    {
        foreach (var avatar in opponentAvatars)
        {
            avatar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The mode's id as the store passes it: 1 is one bot, 3 two bots, 4 three bots.
    /// </summary>
    internal void SetLevelID(int id)
    {
        int bots = id == 4 ? 3 : id == 3 ? 2 : 1;
        for (int i = 0; i < opponentAvatars.Length; i++)
        {
            opponentAvatars[i].gameObject.SetActive(i < bots);
        }

        var bot = BotSkinManager.GetBotObject();
        if (bot != null && bot.currentBot != null)
        {
            SetImage(opponentAvatars[0], bot.currentBot.characterType);
        }
    }

    private void SetImage(Image image, HeroType type)
    {
        HeroAvatar avatar = avatars.Find(a => a.type == type);
        if (avatar != null)
        {
            image.sprite = avatar.sprite;
        }
    }
}
