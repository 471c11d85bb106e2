/*
 * Keeps a single AnalyticsModuleManager across scene loads, holding the DevToDev, AppsFlyer and
 * Facebook controllers that other code reaches through the static instance property.
 */
using UnityEngine;
using AnalyticsModule;

public class AnalyticsModuleManager : MonoBehaviour
{
    static AnalyticsModuleManager _instance;
    /// <summary>
    /// When nothing is stored yet, the getter searches the loaded scenes. It can therefore return
    /// null when no manager exists, which is why callers use ?. on it.
    /// </summary>
    internal static AnalyticsModuleManager instance
    {
        get
        {
            AndroidModel.AdInjectLog("xxz   AnalyticsModuleManager::get_instance");
            if (_instance == null)
            {
                _instance = FindObjectOfType<AnalyticsModuleManager>();
            }
            return _instance;
        }
        set
        {
            AndroidModel.AdInjectLog("xxz   AnalyticsModuleManager::set_instance");
            _instance = value;
        }
    }
    public DevToDevController devToDev;
    public AppsFlyerController appsFlyer;
    public FacebookController facebook;

    /// <summary>
    /// The first manager to wake becomes the instance and survives scene loads. Any later copy,
    /// such as one placed in a newly loaded scene, destroys its whole GameObject at once, along
    /// with any controllers on it.
    /// </summary>
    void SingletonInitialization()
    {
        AndroidModel.AdInjectLog("xxz   AnalyticsModuleManager::SingletonInitialization");
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            DestroyImmediate(gameObject);
        }
    }
    private void Awake()
    {
        AndroidModel.AdInjectLog("xxz   AnalyticsModuleManager::Awake");
        SingletonInitialization();
    }
    public AnalyticsModuleManager()
    {
        AndroidModel.AdInjectLog("xxz   AnalyticsModuleManager::.ctor");
    }
}
