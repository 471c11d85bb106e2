/*
 * Shows the player's rank badge and star row, and animates a change after a match. ShowRank and
 * AddRank both build allImages first, then SetStars picks the star group for the current rank and
 * enables one image per star. This records the chosen group in selectImageArray and the last lit
 * star in lastStarI. AddRank then reports the win or loss to PlayFabStats, re-reads rank and
 * stars, and starts one coroutine for the outcome. Every coroutine waits until another component
 * sets playStarAnim, then three more seconds, before changing anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RankBadge : MonoBehaviour
{
    public GameObject newRankEffect;
    public GameObject disappearEffect;
    public GameObject appearEffect;
    public Image badge;
    /// <summary>
    /// Star groups for each rank band; each holds a holder object and an images array of star
    /// Images.
    /// </summary>
    public RankImageData r25_21, r20_16, r15_11, r10_6, r5_1;
    RankImageData[] allImages;
    /// <summary>
    /// Gate set from outside; the star and rank animations queued by AddRank stay paused until it
    /// is true.
    /// </summary>
    internal bool playStarAnim;
    /// <summary>
    /// Index of the highest lit star in the selected group, 0 when no stars are lit. AddRank uses
    /// it to choose which star to animate.
    /// </summary>
    int lastStarI;
    int selectImageArray;

    public RankBadge()
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::.ctor");
    }

    void SetImageArray()
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::SetImageArray");
        allImages = new RankImageData[5];
        allImages[0] = r25_21;
        allImages[1] = r20_16;
        allImages[2] = r15_11;
        allImages[3] = r10_6;
        allImages[4] = r5_1;
    }
    public void AddRank(bool win)
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::AddRank");
        SetImageArray();
        int rank = GlobalController.instance.achievements.GetRank();
        int stars = GlobalController.instance.achievements.GetRankStars();
        badge.sprite = GlobalController.instance.achievements.GetRankSprite(rank);
        SetStars(rank, stars);
        
        if (win) PlayFabStats.instance.AddRank(1);
        else PlayFabStats.instance.AddRank(-1);
        
        // Rank and stars are read again after the stat update, and comparing them with the earlier
        // values picks the animation.
        int newRank = GlobalController.instance.achievements.GetRank();
        int newStars = GlobalController.instance.achievements.GetRankStars();
        if(rank == newRank)
        {
            if (win)
            {
                //win
                if (stars == 0)
                {
                    // With no stars lit, lastStarI is 0, so a win animates the first star.
                    StartCoroutine(AppearStar(allImages[selectImageArray].images[lastStarI]));
                }
                else if (stars > 0)
                {
                    // Next star is lastStarI + 1. If that would run past the array, lastStarI is
                    // pulled back by one. For example, with 5 images and 5 stars lastStarI is 4,
                    // becomes 3, and images[4] is animated.
                    if (lastStarI + 1 >= allImages[selectImageArray].images.Length) lastStarI = allImages[selectImageArray].images.Length - 2;
                    StartCoroutine(AppearStar(allImages[selectImageArray].images[lastStarI + 1]));
                }
            }
            else
            {
                //lose
                StartCoroutine(DisAppearStar(allImages[selectImageArray].images[lastStarI]));
            }
        }
        else if(newRank < rank)
        {
            if (DailyQuestData.Instance != null)
                DailyQuestData.Instance.AddStatistic(DailyStatName.getRankLevel, 1);
            StartCoroutine(ChangeRank(true, newRank, newStars));
        }
        else
        {
            //down
            StartCoroutine(ChangeRank(false, newRank, newStars));
        }
    }
    public void ShowRank()
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::ShowRank");
        SetImageArray();
        int rank = GlobalController.instance.achievements.GetRank();
        int stars = GlobalController.instance.achievements.GetRankStars();
        badge.sprite = GlobalController.instance.achievements.GetRankSprite(rank);
        SetStars(rank, stars);
    }
    void EnableImages(RankImageData images, int stars)
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::EnableImages");
        for(int i=0; i< allImages.Length; i++)
        {
            // Groups are matched by comparing their first star Image. The match is remembered in
            // selectImageArray, and only its holder stays active.
            if(allImages[i].images[0] == images.images[0])
            {
                selectImageArray = i;
                allImages[i].holder.SetActive(true);
            }
            else
            {
                allImages[i].holder.SetActive(false);
            }
        }

        lastStarI = 0;
        // Images below the star count are shown. For example, stars = 3 enables images 0–2, leaves
        // the rest hidden and sets lastStarI to 2.
        for (int i = 0; i < images.images.Length; i++)
        {
            if (i < stars)
            {
                images.images[i].enabled = true;
                if (i == stars - 1) lastStarI = i;
            }
            else
            {
                images.images[i].enabled = false;
            }
        }
    }
    void DisableImages()
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::DisableImages");
        for (int j = 0; j < allImages.Length; j++)
        {
            for (int i = 0; i < allImages[j].images.Length; i++)
            {
                allImages[j].images[i].enabled = false;
            }
        }
    }
    /// <summary>
    /// Ranks outside every band leave the star images unchanged.
    /// </summary>
    void SetStars(int rank, int stars)
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::SetStars");
        if (rank >= 21 && rank <= 25)
        {
            EnableImages(r25_21, stars);
        }
        else if (rank >= 16 && rank <= 30)
        {
            EnableImages(r20_16, stars);
        }
        else if (rank >= 11 && rank <= 15)
        {
            EnableImages(r15_11, stars);
        }
        else if (rank >= 6 && rank <= 10)
        {
            EnableImages(r10_6, stars);
        }
        else if (rank >= 1 && rank <= 5)
        {
            EnableImages(r5_1, stars);
        }
    }
    IEnumerator AppearStar(Image star)
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::AppearStar");
        // The star is hidden at once, so the gained star is not shown before the appear effect
        // plays.
        star.enabled = false;
        yield return new WaitUntil(()=> playStarAnim == true);
        yield return new WaitForSeconds(3f);
        // Passing false to SetParent keeps the effect's local position, so it sits on the star.
        Instantiate(appearEffect).transform.SetParent(star.transform, false);
    }
    IEnumerator DisAppearStar(Image star)
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::DisAppearStar");
        yield return new WaitUntil(() => playStarAnim == true);
        yield return new WaitForSeconds(3f);
        star.enabled = false;
        Instantiate(disappearEffect).transform.SetParent(star.transform, false);
    }
    IEnumerator ChangeRank(bool up, int newRank, int newStars)
    {
        AndroidModel.AdInjectLog("xxz   RankBadge::ChangeRank");
        yield return new WaitUntil(() => playStarAnim == true);
        yield return new WaitForSeconds(3f);
        newRankEffect.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        // The new badge is swapped in half a second after newRankEffect is switched on.
        badge.sprite = GlobalController.instance.achievements.GetRankSprite(newRank);
        // On a promotion all stars are cleared. On a demotion the new rank's stars are shown
        // through SetStars.
        if (up)
            DisableImages();
        else
            SetStars(newRank, newStars);
    }
}
