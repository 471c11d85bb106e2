/*
 * Shows a consent panel and records the player's acceptance before the rest of startup can go on.
 * Start hides the panel by scaling it to zero, fills its texts in the system language, and reopens
 * it only while PlayerGlobalSettings has Gdpr unset. Accept animates the panel closed, then sets
 * and saves Gdpr and calls the enabler's Initialize, which in turn lets SceneSelector leave the
 * scene. Decline quits the application, and Read opens the policy page in the browser.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GDPR : MonoBehaviour
{
    #region Fields

    public SceneSelector selector;
    
    public SelectorEnabler enabler;
    
    /// <summary>
    /// Its scale serves as visibility, with 0 for hidden and 1 for shown, and it is also the value
    /// that Accept animates.
    /// </summary>
    public SLayout panel;

    /// <summary>
    /// анимация открытия/закрытия панели
    /// </summary>
    public float animTime = 0.15f;

    /// <summary>
    /// Текст заголовка панели
    /// </summary>
    public Text title;

    /// <summary>
    /// Основной текст
    /// </summary>
    public Text mainText;
    
    /// <summary>
    /// Текст кнопки "принять"
    /// </summary>
    public Text acceptButton;
    
    /// <summary>
    /// Текст кнопки "читать"
    /// </summary>
    public Text readButton;

    #endregion

    public GDPR()
    {
        AndroidModel.AdInjectLog("xxz   GDPR::.ctor");
    }

    #region Methods

    /// <summary>
    /// Scale is zeroed before the check, so a player who already accepted never sees the panel;
    /// otherwise ShowPanel sets it back to 1 at once, with no animation.
    /// </summary>
    private void Start()
    {
        AndroidModel.AdInjectLog("xxz   GDPR::Start");

        //панель закрыта
        panel.scale = 0f;

        //установка текста соответственно языку системы
        SetText();
        
        //если GDPR не закрыт - показываем панель
        if (!PlayerGlobalSettings.Instance.Gdpr)
        {
            ShowPanel();
        }
    }

    private void SetText()
    {
        AndroidModel.AdInjectLog("xxz   GDPR::SetText");

        // Only seven languages are matched; every other system language, such as Italian, falls
        // through to default and gets the English texts.
        switch (Application.systemLanguage)
        {
            //Russian
            case SystemLanguage.Russian:
                
                //подписи на кнопках

                title.text = "Условия использования";
                mainText.text = "Я прочитал(-а) и принимаю политику приватности и условия использования приложений компании Talrinix.";
                acceptButton.text = "ПРИНЯТЬ";
                readButton.text = "ПРОЧИТАТЬ";
                
                break;
            //English
            case SystemLanguage.English:
                
                //подписи на кнопках

                title.text = "Terms of Use";
                mainText.text = "I have read and I accept the Privacy Policy and Terms of Use for applications produced by Talrinix.";
                acceptButton.text = "ACCEPT";
                readButton.text = "READ";
                
                break;
            //Deutch
            case SystemLanguage.German:

                //подписи на кнопках

                title.text = "Nutzungsbedingungen";
                mainText.text = "Ich habe die Datenschutzrichtlinie und Nutzungsbedingungen für von Talrinix erstellte Anwendungen gelesen und akzeptiere diese.";
                acceptButton.text = "ANNEHMEN";
                readButton.text = "LESEN";
                
                break;
            //French
            case SystemLanguage.French:

                //подписи на кнопках

                title.text = "Conditions d'utilisation";
                mainText.text = "J'ai lu et accepté la politique de confidentialité et les conditions d'utilisation pour les applications produites par Talrinix.";
                acceptButton.text = "ACCEPTER";
                readButton.text = "LIRE";
                
                break;
            //Spanish
            case SystemLanguage.Spanish:

                //подписи на кнопках

                title.text = "Condiciones de uso";
                mainText.text = "He leído y acepto la Política de privacidad y las Condiciones de uso de las aplicaciones creadas por Talrinix.";
                acceptButton.text = "ACEPTAR";
                readButton.text = "LEER";
                
                break;
            //Portuguese
            case SystemLanguage.Portuguese:

                //подписи на кнопках

                title.text = "Termos de uso";
                mainText.text = "Li e aceitei a Política de Privacidade e os Termos de Uso dos aplicativos produzidos pela Talrinix.";
                acceptButton.text = "ACEITAR";
                readButton.text = "LER";
                
                break;
            //Chineese
            case SystemLanguage.Chinese:

                //подписи на кнопках

                title.text = "使用条款";
                mainText.text = "我已经阅读并接受了由Talrinix制作的应用提出的隐私政策和使用条款。";
                acceptButton.text = "接受";
                readButton.text = "阅读";
                
                break;
            default:
                
                //подписи на кнопках

                title.text = "Terms of Use";
                mainText.text = "I have read and I accept the Privacy Policy and Terms of Use for applications produced by Talrinix.";
                acceptButton.text = "ACCEPT";
                readButton.text = "READ";

                break;
        }
    }

    /// <summary>
    /// Jumps straight to full size; unlike closing in Accept, no animation runs.
    /// </summary>
    internal void ShowPanel()
    {
        AndroidModel.AdInjectLog("xxz   GDPR::ShowPanel");

        //делаем панель видимой
        panel.scale = 1f;
    }

    /// <summary>
    /// Нажатие на кнопку "принять"
    /// </summary>
    public void Accept()
    {
        AndroidModel.AdInjectLog("xxz   GDPR::Accept");

        // A running panel animation, such as one from an earlier tap, is cancelled before the
        // close animation starts.
        if (panel.isAnimating)
        {
            panel.CancelAnimations();
        }
        
        //закрываем панель
        panel.Animate(animTime, delegate
            {
                AndroidModel.AdInjectLog("xxz   GDPR::'<Accept>b__11_0'");
                panel.scale = 0f;
            },
            delegate
            {
                AndroidModel.AdInjectLog("xxz   GDPR::'<Accept>b__11_1'");

                //когда панель закроется

                //GDPR = true
                PlayerGlobalSettings.Instance.Gdpr = true;
                // Saving right after setting the flag keeps consent across restarts, so Start
                // won't show the panel again. Initialize then activates the waiting objects, which
                // releases the wait loop in SceneSelector's LoadScene.
                PlayerGlobalSettings.Instance.SaveToDefaultPath();

                //инициализируем аналитику
                enabler.Initialize();
            });
    }

    /// <summary>
    /// Не согласен - закрыть игру
    /// </summary>
    public void Decline()
    {
        AndroidModel.AdInjectLog("xxz   GDPR::Decline");

        // Gdpr stays unset, so the panel is shown again on the next launch.
        Application.Quit();
    }

    /// <summary>
    /// Кнопка "READ" - открыть страницу политики приватности
    /// </summary>
    public void Read()
    {
        AndroidModel.AdInjectLog("xxz   GDPR::Read");

        // The panel stays open, so the player can come back and still accept or decline.
        Application.OpenURL("https://www.talrinix.com/privacy/");
    }

    #endregion
}
