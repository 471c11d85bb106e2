/*
 * Holds a set of objects inactive until consent, then activates them and tells SceneSelector it
 * may change scenes. Start calls Initialize at once only if Gdpr is already saved; otherwise
 * GDPR.Accept calls it.
 */
using UnityEngine;

public class SelectorEnabler : MonoBehaviour
{
    #region Fields

    public SceneSelector selector;

    [SerializeField] 
    GameObject[] objects;

    #endregion

    public SelectorEnabler()
    {
        AndroidModel.AdInjectLog("xxz   SelectorEnabler::.ctor");
    }

    #region Unity Methods

    void Start()
    {
        AndroidModel.AdInjectLog("xxz   SelectorEnabler::Start");

        if (PlayerGlobalSettings.Instance.Gdpr)
        {
            Initialize();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Активировать все объекты
    /// </summary>
    public void Initialize()
    {
        AndroidModel.AdInjectLog("xxz   SelectorEnabler::Initialize");

        // Invoke finds Activate by its name and runs it one second later, so the name string must
        // change along with the method.
        Invoke("Activate", 1f);
    }

    public void Activate()
    {
        AndroidModel.AdInjectLog("xxz   SelectorEnabler::Activate");

        //активируем все игровые объекты
        foreach (GameObject g in objects)
        {
            g.SetActive(true);
        }

        //сообщаем, что можно уходить
        selector.analyticsLoaded = true;

        //кешируем интерстициал
        ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
    }
    #endregion
}
