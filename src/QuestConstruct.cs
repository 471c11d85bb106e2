/*
 * Drives one quest card in the daily quest panel. The caller sets currentInfo and the two currency
 * handlers, calls UpdateIndex to learn which of today's slots the card shows, then calls
 * UpdatePanel, which redraws progress and chooses the buttons. An achieved quest offers Claim,
 * then an ad-gated Claim More that pays the same prizes again. An unfinished quest offers an
 * ad-gated swap for another quest, once per slot, as tracked by DailyQuestData's changed flags.
 * Each claim or swap saves the data and redraws the card.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestConstruct : MonoBehaviour
{
    public Image icon;

    public Text description;

    public GameObject soulsIcon;

    public GameObject coinsIcon;

    public Text coinsPrize;

    public Text soulsPrize;

    public Text totalPts;

    public Text pts;

    public Image progress;

    public Button claimButton;

    public Button claimMoreBut;

    public Button nextQuestBut;

    public GameObject prizes;

    public GameObject lockedPrizes;

    public ParticleSystem claim;

    /// <summary>
    /// Set from outside before UpdateIndex or UpdatePanel is called; every draw and click reads it.
    /// </summary>
    internal DailyQuestInfo currentInfo;

    internal CoinsHandler coinsHandler;

    internal SoulsHandler soulsHandler;

    /// <summary>
    /// Position of the current quest in today's list: 0 to 2 for the tracked slots, or -1 if the
    /// quest is not in the list.
    /// </summary>
    int index;

    void Awake()
    {
        // All three buttons stay hidden until UpdatePanel picks which to show.
        claimButton.gameObject.SetActive(false);
        claimMoreBut.gameObject.SetActive(false);
        nextQuestBut.gameObject.SetActive(false);
    }

    public void UpdateIndex()
    {
        // Must run before a swap, because _NextQuest reads the replacement from this slot after
        // currentInfo changes.
        index = DailyQuestData.Instance.todaysQuests.IndexOf(currentInfo.index);
    }

    void ConstructAchieved()
    {
        SetData();
        prizes.SetActive(true);
        lockedPrizes.SetActive(false);

        // Listeners are cleared first because UpdatePanel runs again after each claim, and adding
        // them again would grant the prize several times per click.
        claimButton.onClick.RemoveAllListeners();
        claimMoreBut.onClick.RemoveAllListeners();

        claimButton.onClick.AddListener(delegate { ClaimButton(currentInfo.cPrize, currentInfo.sPrize); });
        claimMoreBut.onClick.AddListener(delegate { ClaimMoreButton(currentInfo.cPrize, currentInfo.sPrize); });

        // Claim shows only while unclaimed; Claim More appears only after Claim and until it is
        // used.
        if (!currentInfo.IsClaimed())
            claimButton.gameObject.SetActive(true);
        else
            claimButton.gameObject.SetActive(false);

        if (!currentInfo.IsClaimedMore() && currentInfo.IsClaimed())
            claimMoreBut.gameObject.SetActive(true);
        else
            claimMoreBut.gameObject.SetActive(false);

        nextQuestBut.gameObject.SetActive(false);
    }

    void ConstructNotAchieved()
    {
        SetData();
        prizes.SetActive(true);
        lockedPrizes.SetActive(false);

        claimButton.gameObject.SetActive(false);
        claimMoreBut.gameObject.SetActive(false);

        // A slot that has not been swapped gets a working button; a slot already swapped keeps the
        // button visible but disabled.
        if (!IsChanged())
        {
            nextQuestBut.gameObject.SetActive(true);
            nextQuestBut.onClick.RemoveAllListeners();
            nextQuestBut.onClick.AddListener(delegate { NextQuest(); });
        }
        else
        {
            nextQuestBut.gameObject.SetActive(true);
            nextQuestBut.interactable = false;
        }
    }

    void SetData()
    {
        icon.sprite = currentInfo.icon;

        description.text = currentInfo.desc;

        // Fraction of the goal reached, e.g. 3 of 10 points fills 0.3 of the bar.
        progress.fillAmount = (float)currentInfo.GetCurrentPoints() / (float)currentInfo.points;
        totalPts.text = "/" + currentInfo.points.ToString();

        // The shown count stops at the goal, so 12 of 10 points displays as 10.
        if (currentInfo.points > currentInfo.GetCurrentPoints())
            pts.text = currentInfo.GetCurrentPoints().ToString();
        else
            pts.text = currentInfo.points.ToString();

        // A zero prize hides that currency's icon and leaves its text untouched.
        if (currentInfo.cPrize == 0)
            coinsIcon.SetActive(false);
        else
        {
            coinsIcon.SetActive(true);
            coinsPrize.text = currentInfo.cPrize.ToString();
        }
        if (currentInfo.sPrize == 0)
            soulsIcon.SetActive(false);
        else
        {
            soulsIcon.SetActive(true);
            soulsPrize.text = currentInfo.sPrize.ToString();
        }

    }

    void ClaimButton(int coins, int souls)
    {
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForQuest);
        coinsHandler.AddCoinsAnimation(coins, true);
        soulsHandler.AddSoulsAnimation(souls, true);
        if (claim != null)
            claim.Play();

        currentInfo.SetClaimed();
        UpdatePanel();

        AnalyticsModuleManager.instance?.devToDev.LogDailyQuestTaken();
    }

    void ClaimMoreButton(int coins, int souls)
    {
        AudioManager.instance?.Click();

        // The bonus is granted only through the callback passed to the rewarded video.
        System.Action callback = delegate { AddPrize(coins, souls, true); };
        AdsModel.Instance.ShowVideoForReward(callback);
    }

    void NextQuest()
    {
        AudioManager.instance?.Click();

        System.Action callback = delegate { _NextQuest(); };
        AdsModel.Instance.ShowVideoForReward(callback);
    }

    void _NextQuest()
    {
        // CycleQuest puts a new quest index into the same slot of todaysQuests, which is then
        // looked up in questList.
        DailyQuestData.Instance.CycleQuest(currentInfo.index);
        currentInfo = GlobalController.instance.dailyQuest.questList.Find(x => x.index == DailyQuestData.Instance.todaysQuests[index]);
        // Marks this slot as swapped, so IsChanged disables the button from then on.
        SetChanged();
        UpdatePanel();
    }

    void AddPrize(int coins, int souls, bool fromClaimMore = false)
    {
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForQuest);
        coinsHandler.AddCoinsAnimation(coins, true);
        soulsHandler.AddSoulsAnimation(souls, true);
        if (claim != null)
            claim.Play();

        currentInfo.SetClaimedMore();
        UpdatePanel();

        // The ClaimMoreButton callback passes true, so this counter runs for each Claim More
        // reward.
        if (fromClaimMore)
            AnalyticsModuleManager.instance?.devToDev.IncrementDPDailyQuests();
    }

    public void UpdatePanel()
    {
        if (!currentInfo.Achieved())
            ConstructNotAchieved();
        else
            ConstructAchieved();
    }

    /// <summary>
    /// Only slots 0, 1 and 2 have flags; any other index reads as not swapped.
    /// </summary>
    bool IsChanged()
    {
        if (index == 0)
            return DailyQuestData.Instance.changed0;
        else if (index == 1)
            return DailyQuestData.Instance.changed1;
        else if (index == 2)
            return DailyQuestData.Instance.changed2;

        return false;
    }

    void SetChanged()
    {
        if (index == 0)
            DailyQuestData.Instance.changed0 = true;
        else if (index == 1)
            DailyQuestData.Instance.changed1 = true;
        else if (index == 2)
            DailyQuestData.Instance.changed2 = true;

        // Saves even when index has no flag, e.g. -1, in which case nothing was set.
        DailyQuestData.Instance.SaveToDefaultPath();
    }
}
