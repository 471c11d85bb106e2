/*
 * Backs menu buttons, opening store, rating and policy pages in the browser, and offers helpers
 * for one-shot sounds and a persistent "Anchor" marker object. Every method first logs its own
 * name through AndroidModel.AdInjectLog. The button, ad and banner methods are virtual or public
 * so scene presenters can call or override them.
 */
using UnityEngine;

public class BaseViewPresenter : Photon.Pun.MonoBehaviourPunCallbacks
{
    public BaseViewPresenter()
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::.ctor");
    }

    public virtual void PressMoreGames()
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::PressMoreGames");
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public virtual void RateThisGame()
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::RateThisGame");
        // Builds the store page of the running app by appending its own package identifier to the
        // details URL.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public virtual void PressInfo()
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::PressInfo");
        Application.OpenURL("https://studio.example/policies/");
    }

    /// <summary>
    /// The base version only logs the call.
    /// </summary>
    public virtual void PressForInterstitial()
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::PressForInterstitial");
    }
    public void ShowBanner(bool show)
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::ShowBanner");
    }

    public void SetBannerPosition(bool top)
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::SetBannerPosition");
    }

    /// <summary>
    /// Plays a clip once on a throwaway object, so nothing needs an AudioSource set up in advance.
    /// </summary>
    public static void PlayTempSound(AudioClip clip)
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::PlayTempSound");
        GameObject tempGO = new GameObject("TempSound"); // create the temp object
        AudioSource asnd = tempGO.AddComponent<AudioSource>(); // add an audio source
        asnd.loop = false;
        asnd.playOnAwake = false;
        asnd.clip = clip;
        asnd.Play(); // start the sound
        // The object is destroyed after clip.length seconds, which is when a non-looping play
        // finishes.
        Destroy(tempGO, clip.length); // destroy object after clip duration
    }

    /// <summary>
    /// Creates the "Anchor" object only if none is found by name, and marks it to survive scene
    /// loads so later scenes can detect it through IsAnchorExists.
    /// </summary>
    protected virtual void DropAnchor()
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::DropAnchor");
        if (GameObject.Find("Anchor") == null)
        {
            DontDestroyOnLoad(new GameObject("Anchor"));
        }
    }

    protected virtual bool IsAnchorExists()
    {
        AndroidModel.AdInjectLog("xxz   BaseViewPresenter::IsAnchorExists");
        return GameObject.Find("Anchor") != null;
    }
}
