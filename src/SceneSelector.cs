using System.IO;
using System.Collections;
using DarkTonic.MasterAudio;
using Ragdoll;
using Ragdoll.Upgrades;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSelector : MonoBehaviour
{
    #region Fields

    public GDPR gdpr;
    
    internal bool analyticsLoaded;
    
    #endregion

    public SceneSelector()
    {
        AndroidModel.AdInjectLog("xxz   SceneSelector::.ctor");
    }
    
    #region Unity methods

    private IEnumerator Start()
    {
        AndroidModel.AdInjectLog("xxz   SceneSelector::Start");

        //мигающий холст скрывается
        yield return new WaitForEndOfFrame();

        //здесь вычисляем, в какую сцену переходим
        SelectScene();
    }
    
    #endregion
    
    #region select scene

    /// <summary>
    /// Определить, в какую сцену переходим и перейти в неё (может остаться в текущей)
    /// </summary>
    internal void SelectScene()
    {
        AndroidModel.AdInjectLog("xxz   SceneSelector::SelectScene");

        //если выполнены оба туториала
        if (PlayerGlobalSettings.Instance.TutorialsFinished >= 2 && PlayerGlobalSettings.Instance.CustomMenu >= 5)
        {
            //переходим в меню
            StartCoroutine(LoadScene("Menu"));
        }
        else//иначе обнуляем данные и переходим в первый туториал
        {
            //нужно ли предварительно закрыть GDPR
            bool tutIsOne = PlayerGlobalSettings.Instance.TutorialsFinished >= 1;
            
            //очищаем данные
            Directory.Delete(Application.persistentDataPath, true);
            PlayerGlobalSettings.Instance.CustomMenu = 0;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();

            GlobalController.instance.ClearPersistentData();
            UpgradesData.Instance.ClearData();
            GlobalController.instance.LoadAllData();
            PlayerGlobalSettings.Instance.Load();
            UpgradesData.Instance.Load();
            DailyQuestData.Instance.Load();

            //если выполнен обычный туториал - закрываем данные GDPR (о тех что мы только что очистили)
            if (tutIsOne)
            {
                PlayerGlobalSettings.Instance.Gdpr = true;
            }
            else
            {
                PlayerGlobalSettings.Instance.Gdpr = false;
            }
            
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
            
            //переходим в первый туториал
            StartCoroutine(LoadScene("Tutorial 1"));
        }
    }
    

    /// <summary>
    /// Перейти на сцену GameController, ждать, пока не подгрузится аналитика и не согласится пользователь с GDPR
    /// </summary>
    private IEnumerator LoadScene(string sceneName)
    {
        AndroidModel.AdInjectLog("xxz   SceneSelector::LoadScene");

        //пока не подгрузится аналитика и не согласится пользователь с GDPR
        while (!analyticsLoaded || !PlayerGlobalSettings.Instance.Gdpr)
        {
            yield return new WaitForFixedUpdate();
        }
        
        SceneManager.LoadScene(sceneName);
    }
    #endregion
}
