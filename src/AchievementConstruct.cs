/*
 * Displays one achievement with three reward tiers and runs its claim flow. UpdatePanel rebuilds
 * the whole panel from currentInfo, so currentInfo, coinsHandler and soulsHandler must be assigned
 * before it or any button is used. Each tier moves through got (threshold reached), claimed (base
 * reward taken) and more (an extra reward offered behind a rewarded video). The claim button
 * grants coins and souls, sets the tier flags and saves through PlayFabStats. The claim-more
 * button waits for the video, then AddPrize pays again, clears the more flag and rebuilds the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementConstruct : MonoBehaviour
{
    public AchievementTierPanel tier1;
    public AchievementTierPanel tier2;
    public AchievementTierPanel tier3;
    public Image icon;
    public Text achName;
    public Text description;
    public ParticleSystem claim;
    /// <summary>
    /// Shared state for every method here. The button handlers read it when clicked, not when they
    /// were attached, and they write claim flags back into it.
    /// </summary>
    internal AchievementInfo currentInfo;
    internal CoinsHandler coinsHandler;
    internal SoulsHandler soulsHandler;
    /// <summary>
    /// Progress toward the next unclaimed tier. SetPercent caches it during UpdatePanel and
    /// GetPercent returns it; it is 1 once all three tiers are claimed.
    /// </summary>
    float percent = 0f;

    void SetImages()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetImages");
        SetMainImage();
        tier1.tierIcon.sprite = currentInfo.tier1Image;
        tier2.tierIcon.sprite = currentInfo.tier2Image;
        tier3.tierIcon.sprite = currentInfo.tier3Image;
    }

    void SetMainImage()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetMainImage");
        // The main icon shows the highest tier claimed in order. Nothing claimed gives the locked
        // image, t1 only gives tier1, t1 and t2 give tier2, and all three give tier3. If t2claimed
        // is set while t1 is not claimed, the icon still shows the locked image, because the first
        // check wins.
        if (!currentInfo.t1claimed)
        {
            icon.sprite = currentInfo.lockedImage;
            return;
        }
        if (currentInfo.t1claimed && !currentInfo.t2claimed)
        {
            icon.sprite = currentInfo.tier1Image;
            return;
        }
        if (currentInfo.t2claimed && !currentInfo.t3claimed)
        {
            icon.sprite = currentInfo.tier2Image;
            return;
        }
        if (currentInfo.t3claimed)
        {
            icon.sprite = currentInfo.tier3Image;
            return;
        }
    }

    void SetDisabled()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetDisabled");
        // Tier 1 is never covered. Tiers 2 and 3 stay covered until their threshold has been
        // reached (got), whether or not they are claimed.
        tier1.disabledBlock.enabled = false;
        if (!currentInfo.t2got)
        {
            tier2.disabledBlock.enabled = true;
        }
        else
        {
            tier2.disabledBlock.enabled = false;
        }
        if (!currentInfo.t3got)
        {
            tier3.disabledBlock.enabled = true;
        }
        else
        {
            tier3.disabledBlock.enabled = false;
        }
    }

    void SetPrizes()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetPrizes");
        tier1.coinPrize.text = currentInfo.t1coins.ToString();
        tier2.coinPrize.text = currentInfo.t2coins.ToString();
        tier3.coinPrize.text = currentInfo.t3coins.ToString();
        tier1.soulsPrize.text = currentInfo.t1souls.ToString();
        tier2.soulsPrize.text = currentInfo.t2souls.ToString();
        tier3.soulsPrize.text = currentInfo.t3souls.ToString();
    }

    void SetProgress()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetProgress");
        // Each tier shows only the points inside its own band. Example with t1Pts 10, t2Pts 30,
        // t3Pts 60 and 25 points: tier 1 reads 10/10 and is full. Tier 2 gets 25-10 = 15 of a 20
        // span, reading 15/20 at 0.75. Tier 3 gets 25-30 = -5, clamped to 0, reading 0/30 and
        // empty.
        if (currentInfo.currentPoints > currentInfo.t1Pts)
        {
            tier1.totalPts.text = currentInfo.t1Pts.ToString() + "/" + currentInfo.t1Pts.ToString();
            tier1.progress.fillAmount = 1f;
        }
        else
        {
            tier1.totalPts.text = currentInfo.currentPoints.ToString() + "/" + currentInfo.t1Pts.ToString();
            tier1.progress.fillAmount = (float)currentInfo.currentPoints / (float)currentInfo.t1Pts;
        }
        // Thresholds are cumulative, so the tier 2 band starts at t1Pts. Points below it clamp to
        // 0 and points past t2Pts clamp to the span, which keeps fillAmount between 0 and 1.
        float tier2Points = (float)currentInfo.currentPoints - (float)currentInfo.t1Pts;
        float tier2Span = (float)currentInfo.t2Pts - (float)currentInfo.t1Pts;
        if (tier2Points < 0f)
        {
            tier2Points = 0f;
        }
        if(tier2Points > tier2Span) { tier2Points = tier2Span; }
        tier2.totalPts.text = tier2Points.ToString()
            + "/" + tier2Span.ToString();
        tier2.progress.fillAmount = tier2Points / tier2Span;
        float tier3Points = (float)currentInfo.currentPoints - (float)currentInfo.t2Pts;
        float tier3Span = (float)currentInfo.t3Pts - (float)currentInfo.t2Pts;
        if (tier3Points < 0f)
        {
            tier3Points = 0f;
        }
        if (tier3Points > tier3Span)
        {
            tier3Points = tier3Span;
        }
        tier3.totalPts.text = (tier3Points).ToString()
            + "/" + (tier3Span).ToString();
        tier3.progress.fillAmount = tier3Points / tier3Span;
    }

    void SetTier1Buttons()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetTier1Buttons");
        // Listeners are cleared first because UpdatePanel runs again after every extra claim.
        // Without this, each refresh would stack another handler and one click would pay out
        // several times.
        tier1.claimButton.onClick.RemoveAllListeners();
        tier1.claimMoreBut.onClick.RemoveAllListeners();
        tier1.claimMoreBut.onClick.AddListener(() =>
        {
            AndroidModel.AdInjectLog("xxz   AchievementConstruct::'<SetTier1Buttons>b__16_0'");
            SetClaimMore(tier1, currentInfo.t1coins, currentInfo.t1souls);
        });
        tier1.claimButton.onClick.AddListener(() =>
        {
            AndroidModel.AdInjectLog("xxz   AchievementConstruct::'<SetTier1Buttons>b__16_1'");
            SetClaimButton(tier1, currentInfo.t1coins, currentInfo.t1souls);
        });
        // The panel is reset to its claim view on every refresh. Only the claimed case with a
        // pending extra reward switches it to the claim-more view below.
        tier1.SetClaimGO();

        // The button is enabled only between reaching the tier and claiming it. Not reached
        // disables it, reached but unclaimed enables it, and claimed disables it again.
        if (!currentInfo.t1got)
        {
            tier1.claimButton.interactable = false;
            return;
        }
        if (!currentInfo.t1claimed)
        {
            tier1.claimButton.interactable = true;
            return;
        }
        tier1.claimButton.interactable = false;
        if (currentInfo.t1more)
            tier1.SetClaimMoreGO();
    }

    void SetTier2Buttons()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetTier2Buttons");
        // Same listener and state rules as SetTier1Buttons, using tier 2 prizes and flags.
        tier2.claimButton.onClick.RemoveAllListeners();
        tier2.claimMoreBut.onClick.RemoveAllListeners();
        tier2.claimMoreBut.onClick.AddListener(() =>
        {
            AndroidModel.AdInjectLog("xxz   AchievementConstruct::'<SetTier2Buttons>b__17_0'");
            SetClaimMore(tier2, currentInfo.t2coins, currentInfo.t2souls);
        });
        tier2.claimButton.onClick.AddListener(() =>
        {
            AndroidModel.AdInjectLog("xxz   AchievementConstruct::'<SetTier2Buttons>b__17_1'");
            SetClaimButton(tier2, currentInfo.t2coins, currentInfo.t2souls);
        });
        tier2.SetClaimGO();

        if (!currentInfo.t2got)
        {
            tier2.claimButton.interactable = false;
            return;
        }
        if (!currentInfo.t2claimed)
        {
            tier2.claimButton.interactable = true;
            return;
        }
        tier2.claimButton.interactable = false;
        if (currentInfo.t2more)
            tier2.SetClaimMoreGO();
    }

    void SetTier3Buttons()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetTier3Buttons");
        // Same listener and state rules as SetTier1Buttons, using tier 3 prizes and flags.
        tier3.claimButton.onClick.RemoveAllListeners();
        tier3.claimMoreBut.onClick.RemoveAllListeners();
        tier3.claimMoreBut.onClick.AddListener(() =>
        {
            AndroidModel.AdInjectLog("xxz   AchievementConstruct::'<SetTier3Buttons>b__18_0'");
            SetClaimMore(tier3, currentInfo.t3coins, currentInfo.t3souls);
        });
        tier3.claimButton.onClick.AddListener(() =>
        {
            AndroidModel.AdInjectLog("xxz   AchievementConstruct::'<SetTier3Buttons>b__18_1'");
            SetClaimButton(tier3, currentInfo.t3coins, currentInfo.t3souls);
        });
        tier3.SetClaimGO();

        if (!currentInfo.t3got)
        {
            tier3.claimButton.interactable = false;
            return;
        }
        if (!currentInfo.t3claimed)
        {
            tier3.claimButton.interactable = true;
            return;
        }
        tier3.claimButton.interactable = false;
        if (currentInfo.t3more)
            tier3.SetClaimMoreGO();
    }

    internal void UpdatePanel()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::UpdatePanel");
        achName.text = currentInfo.nameToDisplay;
        description.text = currentInfo.description;

        SetImages();
        SetDisabled();
        SetPrizes();
        SetProgress();

        SetTier1Buttons();
        SetTier2Buttons();
        SetTier3Buttons();

        SetPercent();
    }

    void SetPercent()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetPercent");
        // The ratio is cumulative points over the cumulative threshold of the first unclaimed
        // tier, and it is not clamped. Example: with tier 1 claimed and tier 2 not, 25 points and
        // t2Pts 30 give 25/30 ≈ 0.83, while 40 points give 1.33.
        if (!currentInfo.t1claimed)
        {
            percent = (float)currentInfo.currentPoints / (float)currentInfo.t1Pts;
            return;
        }
        if (currentInfo.t1claimed && !currentInfo.t2claimed)
        {
            percent = (float)currentInfo.currentPoints / (float)currentInfo.t2Pts;
            return;
        }
        if ((currentInfo.t1claimed && currentInfo.t2claimed) && !currentInfo.t3claimed)
        {
            percent = (float)currentInfo.currentPoints / (float)currentInfo.t3Pts;
            return;
        }
        percent = 1f;
    }

    void SetClaimButton(AchievementTierPanel tier, int coins, int souls)
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetClaimButton");
        // Coins, souls, sound and particles come first. The clicked tier is then found by
        // comparing the panel with tier1 to tier3.
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForAchievement);
        coinsHandler.AddCoinsAnimation(coins, true);
        soulsHandler.AddSoulsAnimation(souls, true);
        if (claim != null)
            claim.Play();
        // Only a tier that is not yet claimed changes state. It is marked reached and claimed, its
        // more flag offers the extra claim, and the claim is logged with its tier number, 1 to 3.
        if (tier.Equals(tier1) && !currentInfo.t1claimed)
        {
            AnalyticsModuleManager.instance?.devToDev.LogGetAchievement(currentInfo.index, 1);
            currentInfo.t1got = true;
            currentInfo.t1claimed = true;
            currentInfo.t1more = true;
        }
        if (tier.Equals(tier2) && !currentInfo.t2claimed)
        {
            AnalyticsModuleManager.instance?.devToDev.LogGetAchievement(currentInfo.index, 2);
            currentInfo.t2got = true;
            currentInfo.t2claimed = true;
            currentInfo.t2more = true;
        }
        if (tier.Equals(tier3) && !currentInfo.t3claimed)
        {
            AnalyticsModuleManager.instance?.devToDev.LogGetAchievement(currentInfo.index, 3);
            currentInfo.t3got = true;
            currentInfo.t3claimed = true;
            currentInfo.t3more = true;
        }
        // The flags are saved right after they change. Only the main icon is refreshed here, and
        // the tier switches to its claim-more view without a full UpdatePanel.
        PlayFabStats.instance.SetUserAchievementData();
        SetMainImage();
        tier.SetClaimMoreGO();
    }

    void SetClaimMore(AchievementTierPanel tier, int coins, int souls)
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::SetClaimMore");
        // No reward is given here. AddPrize runs only if the ad module invokes the action, and it
        // uses the tier's base coin and soul amounts read at click time.
        System.Action action = () =>
        {
            AndroidModel.AdInjectLog("xxz   AchievementConstruct::'<SetClaimMore>b__22_0'");
            AddPrize(tier, coins, souls, true);
        };
        AdsModel.Instance.ShowVideoForReward(action);
    }

    void AddPrize(AchievementTierPanel tier, int coins, int souls, bool fromClaimMore = false)
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::AddPrize");
        // Clearing the more flag ends the extra offer for that tier. The UpdatePanel below then
        // rebuilds it in its claim view with the button disabled.
        if (tier.Equals(tier1))
        {
            currentInfo.t1more = false;
        }
        if (tier.Equals(tier2))
        {
            currentInfo.t2more = false;
        }
        if (tier.Equals(tier3))
        {
            currentInfo.t3more = false;
        }
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForAchievement);
        coinsHandler.AddCoinsAnimation(coins, true);
        soulsHandler.AddSoulsAnimation(souls, true);
        if (claim != null)
            claim.Play();
        UpdatePanel();
        // The extra-claim counter is sent only for rewards that came through the video path;
        // SetClaimMore always passes true.
        if (fromClaimMore)
        {
            AnalyticsModuleManager.instance?.devToDev.IncrementDPAchievements();
        }
    }

    public float GetPercent()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::GetPercent");
        return percent;
    }

    public AchievementConstruct()
    {
        AndroidModel.AdInjectLog("xxz   AchievementConstruct::.ctor");
    }
}
