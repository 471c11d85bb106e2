/*
 * Sets up the on-screen touch controls for the control scheme stored in PlayerGlobalSettings, and
 * keeps the fire icon in step with the player's weapon. Awake records where both joysticks start,
 * and Start caches their images, pushes touchHeightMax into the three touch controllers, then
 * waits two frames before calling SetInput. SetInput dispatches to one setup method per scheme.
 * Each setup method enables one controller (the dual one or the left one), shows or hides the
 * joystick, jump and side-button objects, and sets opacity. Once pl is assigned, Update swaps the
 * joystick knob or fire-button sprite each frame, depending on whether a gun is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class InputSelector : MonoBehaviour
{
    public InputImages images;
    /// <summary>
    /// The Range attribute limits all three fields to 0–1 in the Inspector. touchHeightMax becomes
    /// the controllers' maxHeight, and the two alphas are the opacities applied to the control
    /// images.
    /// </summary>
    [Range(0,1f)]
    public float touchHeightMax, semiTransparentAlpha, filledAlpha;
    internal InputType inputType;
    public DualJoystickTouchContoller dualController;
    public RightJoystickTouchContoller rightCon;
    public LeftJoystickTouchContoller leftJoyCon;
    public RightJoystick rightJoystick;
    public RectTransform rightRect;
    public LeftJoystick leftJoystick;
    public RectTransform leftRect;
    public GameObject rightJoyObj, leftJoyObj, rightSideButObj, jumpButton;
    public ButtonCon.ButtonController rightSideButton;
    public ButtonCon.ButtonController sideJump;
    public ButtonCon.ButtonController sideFire;
    public GameObject sideButtons;
    /// <summary>
    /// Anchored positions captured in Awake, so fixed layouts can put the joysticks back where the
    /// scene placed them after floating modes have moved them.
    /// </summary>
    Vector2 leftStartPos, rightStartPos;
    /// <summary>
    /// Filled in Start from all child Images of each joystick object. SetJoystFilled and
    /// SetJoystTransparent loop over them, so those methods need Start to have run first.
    /// </summary>
    Image[] leftJoyImages, rightJoyImages;
    public Image[] sideButImages;
    /// <summary>
    /// The player whose gun state drives the sprite swaps in Update; Update does nothing while it
    /// is null.
    /// </summary>
    internal Person.Player pl;

    public InputSelector()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::.ctor");
    }

    private void Awake()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::Awake");
        leftStartPos = leftRect.anchoredPosition;
        rightStartPos = rightRect.anchoredPosition;
    }
    
    IEnumerator Start()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::Start");
        leftJoyImages = leftJoyObj.GetComponentsInChildren<Image>();
        rightJoyImages = rightJoyObj.GetComponentsInChildren<Image>();

        rightCon.maxHeight = leftJoyCon.maxHeight = dualController.maxHeight = touchHeightMax;
        // Two yielded frames let other components finish their own setup before the controls are
        // configured.
        yield return null;
        yield return null;
        SetInput();
    }
    public void SetInput()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetInput");
        // The stored setting is an int cast to the enum. A value matching none of the four
        // branches leaves the controls as they are.
        inputType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
        if (inputType == InputType.floatJoysticks) SetFloatJoystick();
        else if (inputType == InputType.fixedJoysticks) SetFixedJoysticks();
        else if (inputType == InputType.moveAndShoot) SetMoveShoot();
        else if (inputType == InputType.joyAndButs) SetJoyWithButtons();
    }
    /// <summary>
    /// Both joysticks are always visible under the dual controller. The left one is pinned to its
    /// start position, while the right one follows the pointer, and the dual controller's jump
    /// button is shown.
    /// </summary>
    void SetFixedJoysticks()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetFixedJoysticks");
        sideButtons.SetActive(false);
        dualController.enabled = true;
        leftJoyCon.enabled = false;
        rightCon.enabled = false;
        rightSideButObj.SetActive(false);
        jumpButton.SetActive(true);
        // The pivots are read before the positions are restored and written back afterwards, so
        // each pivot ends as it was.
        Vector2 rightPivot = rightRect.pivot;
        Vector2 leftPivot = leftRect.pivot;
        rightRect.anchoredPosition = rightStartPos;
        leftRect.anchoredPosition = leftStartPos;
        rightRect.pivot = rightPivot;
        leftRect.pivot = leftPivot;
        rightJoyObj.SetActive(true);
        leftJoyObj.SetActive(true);
        dualController.jumpButton.gameObject.SetActive(true);
        dualController.rightJoystickAlwaysVisible = true;
        dualController.leftJoystickAlwaysVisible = true;
        leftJoystick.joystickStaysInFixedPosition = false;
        leftJoystick.joystickStaysUnderPointer = false;
        rightJoystick.joystickStaysInFixedPosition = false;
        rightJoystick.joystickStaysUnderPointer = true;
        SetJoystFilled();


        dualController.SetJoystickVisible();
    }
    /// <summary>
    /// Same dual-controller setup as the fixed mode, but neither joystick is always visible, both
    /// follow the pointer, and the dual controller's jump button is hidden.
    /// </summary>
    void SetFloatJoystick()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetFloatJoystick");
        sideButtons.SetActive(false);
        dualController.enabled = true;
        leftJoyCon.enabled = false;
        rightCon.enabled = false;
        rightSideButObj.SetActive(false);
        jumpButton.SetActive(true);
        rightJoyObj.SetActive(true);
        leftJoyObj.SetActive(true);
        dualController.jumpButton.gameObject.SetActive(false);
        dualController.rightJoystickAlwaysVisible = false;
        dualController.leftJoystickAlwaysVisible = false;
        leftJoystick.joystickStaysInFixedPosition = false;
        leftJoystick.joystickStaysUnderPointer = true;
        rightJoystick.joystickStaysInFixedPosition = false;
        rightJoystick.joystickStaysUnderPointer = true;
        SetJoystFilled();

        dualController.SetJoystickVisible();
    }
    
    /// <summary>
    /// Only the left joystick is used, driven by its own controller and appearing under the
    /// pointer. The right side button takes the place of the right stick.
    /// </summary>
    void SetMoveShoot()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetMoveShoot");
        sideButtons.SetActive(false);
        dualController.jumpButton.gameObject.SetActive(false);
        rightJoyObj.SetActive(false);
        leftJoyObj.SetActive(true);
        dualController.enabled = false;
        rightCon.enabled = false;
        leftJoyCon.enabled = true;
        rightSideButObj.SetActive(true);
        leftJoyCon.leftJoyStickAlwaysVisible = false;
        leftJoystick.joystickStaysInFixedPosition = false;
        leftJoystick.joystickStaysUnderPointer = true;
        SetJoystFilled();

        leftJoyCon.SetJoystickVisible();
    }
    /// <summary>
    /// Left joystick stays at its recorded start position and is always visible. The side buttons
    /// replace the right stick and jump button, and this is the only mode drawn semi-transparent.
    /// </summary>
    void SetJoyWithButtons()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetJoyWithButtons");
        sideButtons.SetActive(true);
        rightJoyObj.SetActive(false);
        leftJoyObj.SetActive(true);
        jumpButton.SetActive(false);
        dualController.enabled = false;
        rightCon.enabled = false;
        leftJoyCon.enabled = true;
        rightSideButObj.SetActive(false);
        leftJoystick.enabled = true;
        leftJoystick.joystickStaysInFixedPosition = false;
        leftJoystick.joystickStaysUnderPointer = false;
        leftJoyCon.leftJoyStickAlwaysVisible = true;
        Vector2 leftPivot = leftRect.pivot;
        leftRect.anchoredPosition = leftStartPos;
        leftRect.pivot = leftPivot;
        SetJoystTransparent();

        leftJoyCon.SetJoystickVisible();
    }
    void SetJoystTransparent()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetJoystTransparent");
        var activeScene = SceneManager.GetActiveScene();
        // Scenes whose name starts with "Tutorial " (with the trailing space) keep their image
        // colours unchanged. The same check appears in SetJoystFilled.
        if (activeScene.name.StartsWith("Tutorial ")) return;
        foreach (Image img in leftJoyImages)
            img.color = new Color(img.color.r, img.color.g, img.color.b, semiTransparentAlpha);
        foreach (Image img in rightJoyImages)
            img.color = new Color(img.color.r, img.color.g, img.color.b, semiTransparentAlpha);
        foreach (Image img in sideButImages)
            img.color = new Color(img.color.r, img.color.g, img.color.b, semiTransparentAlpha);
    }
    void SetJoystFilled()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetJoystFilled");
        var activeScene = SceneManager.GetActiveScene();
        if (activeScene.name.StartsWith("Tutorial ")) return;
        foreach (Image img in leftJoyImages)
            img.color = new Color(img.color.r, img.color.g, img.color.b, filledAlpha);
        foreach (Image img in rightJoyImages)
            img.color = new Color(img.color.r, img.color.g, img.color.b, filledAlpha);
        foreach (Image img in sideButImages)
            img.color = new Color(img.color.r, img.color.g, img.color.b, filledAlpha);
    }

    private void Update()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::Update");
        if (pl == null) return;
        // Every scheme except joyAndButs shows the weapon state on the right joystick knob.
        // joyAndButs shows it on the fire button image instead.
        if (PlayerGlobalSettings.Instance.ControlsType != (int)InputType.joyAndButs)
        {
            // A null gunRB is treated as unarmed, so the fist sprite is shown.
            if (pl.gunPos.gunRB == null) SetFist();
            else SetAim();
        }
        else
        {
            if (pl.gunPos.gunRB == null) SetFistButton();
            else SetAimButton();
        }
        
    }
    void SetFist()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetFist");
        if(rightJoystick.joystickKnobImage != images.fist)
            rightJoystick.joystickKnobImage.sprite = images.fist;
    }
    void SetAim()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetAim");
        if (rightJoystick.joystickKnobImage != images.aim)
            rightJoystick.joystickKnobImage.sprite = images.aim;
    }
    void SetFistButton()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetFistButton");
        if (images.fireImage != images.fistButton)
            images.fireImage.sprite = images.fistButton;
    }
    void SetAimButton()
    {
        AndroidModel.AdInjectLog("xxz   InputSelector::SetAimButton");
        if (images.fireImage != images.fire)
            images.fireImage.sprite = images.fire;
    }
}
