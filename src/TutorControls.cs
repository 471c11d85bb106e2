/*
 * Backs a controls-selection panel. Each public Select method stores the chosen input type in the
 * global settings, saves them, highlights the chosen image while resetting the other two, and
 * closes the panel. Closing logs tutorial step 22 in "Tutorial_3.2", applies the input through the
 * InputSelector found at start, hides the panel animation, and re-enables controls on the local
 * player's InputManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorControls : MonoBehaviour
{
    public Sprite notSelected;
    public Sprite selected;
    public Image floatj;
    public Image fixedj;
    public Image buttons;
    public SLayout bg;
    private InputSelector select;
    BoxAnim anim;
    // Start is called before the first frame update
    void Start()
    {
        // Start must run before any Select call, because ClosePanel uses both references found
        // here.
        select = FindObjectOfType<InputSelector>();
        anim = GetComponent<BoxAnim>();
    }
    void ClosePanel()
    {
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial_3.2")
        {
            AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(22);
        }
        select.SetInput();
        anim.Hide();
        Person.Player.LocalPlayerInstance.GetComponent<Managers.InputManager>().disableControls = false;
    }
    public void SelectFixed()
    {
        PlayerGlobalSettings.Instance.ControlsType = (int)InputType.fixedJoysticks;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        fixedj.sprite = selected;
        floatj.sprite = notSelected;
        buttons.sprite = notSelected;
        ClosePanel();
    }
    public void SelectFloat()
    {
        PlayerGlobalSettings.Instance.ControlsType = (int)InputType.floatJoysticks;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        fixedj.sprite = notSelected;
        floatj.sprite = selected;
        buttons.sprite = notSelected;
        ClosePanel();
    }
    public void SelectButtons()
    {
        PlayerGlobalSettings.Instance.ControlsType = (int)InputType.joyAndButs;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        fixedj.sprite = notSelected;
        floatj.sprite = notSelected;
        buttons.sprite = selected;
        ClosePanel();
    }
}
