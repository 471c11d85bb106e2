/*
 * Shows a short emote icon over a character, picked from a fold-out row of buttons. Start caches
 * renderers and icons and wires each button's pointer-down to CallEmote. Online, that call records
 * the use and sends an RPC to every client, where the master client's emote lands on the left icon
 * and anyone else's on the right. Offline, only the left icon is used. UpdatePlayers or
 * SetLocalPlayer must run for the icons to follow bodies.
 */
using Photon.Pun;
using Photon.Realtime;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Person;

[Serializable]
public class EmoteButton
{
    internal int index;
    public Image im;
    public EventTrigger trigger;
    public Sprite icon;
    public SLayout sl;
}

public class Emotes : MonoBehaviour
{
    /// <summary>
    /// AddButton sets each button's index to its array position, and that index is what travels in
    /// the RPC.
    /// </summary>
    public EmoteButton[] buttons;
    public GameObject emoteLeft;
    public GameObject emoteRight;
    public Vector2 bodyOffset;
    public float animTime;
    public SLayout center;
    public SLayout down;
    public float height;
    /// <summary>
    /// Recorded once in Start, so OpenAll and CloseAll aim at fixed positions and repeated opens
    /// don't drift further down.
    /// </summary>
    float centerStartY;
    float downStartY;
    SpriteRenderer leftRend;
    SpriteRenderer rightRend;
    internal EmoteIcon iconLeft;
    internal EmoteIcon iconRight;
    internal PhotonView photonView;

    /// <summary>
    /// Takes its parts from the serialized fields, wires each emote button and, offline, follows
    /// the local hero.
    /// </summary>
    private void Start()
    {
        photonView = PhotonView.Get(this);
        centerStartY = center.position.y;
        downStartY = down.position.y;
        leftRend = emoteLeft.GetComponent<SpriteRenderer>();
        rightRend = emoteRight.GetComponent<SpriteRenderer>();
        iconLeft = emoteLeft.GetComponent<EmoteIcon>();
        iconRight = emoteRight.GetComponent<EmoteIcon>();
        for (int i = 0; i < buttons.Length; i++)
        {
            AddButton(buttons[i], i);
        }
        // Offline there is no RPC or UpdatePlayers pass, so the local hero, if it already exists,
        // is attached to the left icon here.
        if (!PhotonNetwork.IsConnected && Person.Player.LocalPlayerInstance != null)
        {
            SetLocalPlayer(Person.Player.LocalPlayerInstance.transform);
        }
    }

    public void OpenAll()
    {
        if (center.isAnimating)
        {
            center.CancelAnimations();
        }
        if (down.isAnimating)
        {
            down.CancelAnimations();
        }
        center.Animate(animTime, () =>
        {
            // With centerStartY 10 and height 3, center moves to y 7 and grows to height 4;
            // CloseAll restores y 10 and height 1.
            center.position = new Vector2(center.position.x, centerStartY - height);
            center.height = height + 1;
        });
        down.Animate(animTime, () =>
        {
            down.position = new Vector2(down.position.x, downStartY - height);
        });

        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].sl.isAnimating)
            {
                buttons[i].sl.CancelAnimations();
            }
            buttons[i].sl.Animate(animTime, () =>
            {
                buttons[i].sl.color = Color.white;
            });
            // Buttons take clicks only while open; CloseAll turns raycasts off again so faded
            // buttons can't be pressed.
            buttons[i].im.raycastTarget = true;
        }
    }

    public void CloseAll()
    {
        if (center.isAnimating)
        {
            center.CancelAnimations();
        }
        if (down.isAnimating)
        {
            down.CancelAnimations();
        }
        center.Animate(animTime, () =>
        {
            center.position = new Vector2(center.position.x, centerStartY);
            center.height = 1;
        });
        down.Animate(animTime, () =>
        {
            down.position = new Vector2(down.position.x, downStartY);
        });

        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].sl.isAnimating)
            {
                buttons[i].sl.CancelAnimations();
            }
            // Buttons fade out in half the time they took to fade in.
            buttons[i].sl.Animate(animTime / 2,() =>
            {
                buttons[i].sl.color = new Color(1, 1, 1, 0);
            });
            buttons[i].im.raycastTarget = false;
        }
    }

    private void AddButton(EmoteButton button, int i)
    {
        button.sl.color = new Color(1,1,1,0);
        buttons[i].im.raycastTarget = false;
        button.index = i;
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        // IsMasterClient is read on the pressing client, so every receiver places the icon by the
        // sender's role, not its own.
        entry.callback.AddListener((data) => CallEmote(PhotonNetwork.IsMasterClient, button.index));
        button.trigger.triggers.Add(entry);
    }

    void CallEmote(bool isMaster, int index)
    {
        if (PhotonNetwork.IsConnected)
        {
            // Counted here on the sender rather than in the RPC, so one press is recorded once,
            // not once per client.
            SetEmoteStatistic();
            photonView.RPC("CallEmoteRPC", RpcTarget.All, isMaster, index);
        }
        else
        {
            CallEmoteRPC(isMaster, index);
        }
        CloseAll();
    }

    [PunRPC]
    void CallEmoteRPC(bool isMaster, int index)
    {
        if (PhotonNetwork.IsConnected)
        {
            if (isMaster)
            {
                SetLeftIcon(index);
            }
            else
            {
                SetRightIcon(index);
            }
        }
        else
        {
            SetLeftIcon(index);
        }
    }

    void SetLeftIcon(int index)
    {
        // Index equals array position, so an unknown index shows nothing.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (index == buttons[i].index)
            {
                // Deactivating runs EmoteIcon.OnDisable, which stops the coroutine and zeroes the
                // scale. The coroutine ends by disabling the component, so setting enabled back
                // after SetActive(true) is what fires OnEnable, replaying the pop even
                // mid-display.
                emoteLeft.SetActive(false);
                iconLeft.enabled = false;
                leftRend.sprite = buttons[i].icon;
                emoteLeft.SetActive(true);
                iconLeft.enabled = true;
                return;
            }
        }
    }

    void SetRightIcon(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (index == buttons[i].index)
            {
                emoteRight.SetActive(false);
                iconRight.enabled = false;
                rightRend.sprite = buttons[i].icon;
                emoteRight.SetActive(true);
                iconRight.enabled = true;
                return;
            }
        }
    }

    public void UpdatePlayers()
    {
        if (PhotonNetwork.IsConnected)
        {
            foreach (Person.Player player in FindObjectsOfType<Person.Player>())
            {
                // The master client's character drives the left icon and any other player's the
                // right; with several others, the last one found wins.
                if (PhotonView.Get(player).Owner == PhotonNetwork.MasterClient)
                {
                    iconLeft.player = player.transform;
                }
                else
                {
                    iconRight.player = player.transform;
                }
            }
        }
        iconLeft.offset = bodyOffset;
        iconRight.offset = bodyOffset;
    }

    public void SetLocalPlayer(Transform tr)
    {
        iconLeft.player = tr;
        iconLeft.offset = bodyOffset;
    }

    void SetEmoteStatistic()
    {
        PlayFabStats.instance.IncrementLocalStat(StatName.taunt, 1, true);
        DailyQuestData.Instance.AddStatistic(DailyStatName.useTaunt, 1);
    }
}
