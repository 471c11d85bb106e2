/*
 * Shows a joystick on touches that begin in the left half of the screen below a set height, and
 * hides it again when that finger lifts or no touch remains. Start caches the main camera, the
 * input blocker from MultiplayerManager, the LeftJoystick component and its child image.
 * Update depends on these, so it fails if it runs before Start has filled them in.
 * Update polls touches directly, once a frame as their phases last, and stops while the blocker
 * is active. Visibility always falls back to leftJoyStickAlwaysVisible.
 */
using UnityEngine;
using UnityEngine.UI;

/*
    [Class]
    Allows users to control the left joystick uing touch
    Works outside of the joystick area to allow movement when the finger is off the joystick
*/

public class LeftJoystickTouchContoller : MonoBehaviour
{
    //-----------------------------------------------------
    [Tooltip("An image that will appear as the outer boundaries of the joystick.")]
    public Image leftJoystickBackgroundImage;
    //---------------------
    [Tooltip("This can be any image you want.")]
    private Image leftJoystickHandleImage;
    //---------------------
    [Tooltip("A script that defines the properties of this joystick. This must be attached to leftJoystickBackgroundImage.")]
    internal LeftJoystick leftJoystick;
    //---------------------
    [Tooltip("True keeps the joystick at the same screen position. False places the joystick at the initial touch point on the left side of the screen.")]
    public bool leftJoyStickAlwaysVisible;
    //-----------------------------------------------------

    int leftSideFingerID;

    Image knobImage;

    Camera cam;

    /// <summary>
    /// A viewport fraction compared against the touch's viewport y, which runs from 0 at the bottom
    /// to 1 at the top. For example, 0.5 accepts only touches that start in the lower half.
    /// </summary>
    internal float maxHeight;

    GameObject blocker;

    public LeftJoystickTouchContoller()
    {
        AndroidModel.AdInjectLog("xxz   LeftJoystickTouchContoller::.ctor");
    }

    void Start()
	{
		AndroidModel.AdInjectLog("xxz   LeftJoystickTouchContoller::Start");
		cam = Camera.main;
		blocker = FindObjectOfType<MultiplayerManager>().inputBlocker;
		// leftJoystick is taken from this same object, so this child is the same Image that is
		// later stored as the handle image.
		knobImage = leftJoystickBackgroundImage.rectTransform.GetChild(0).GetComponent<Image>();

		if (leftJoystickBackgroundImage.GetComponent<LeftJoystick>() == null)
        {
            Debug.LogError("There is no LeftJoystick script attached to the Left Joystick game object.");
        }
        else
        {
            leftJoystick = leftJoystickBackgroundImage.GetComponent<LeftJoystick>();

            leftJoystickBackgroundImage.enabled = leftJoyStickAlwaysVisible;
        }

        if (leftJoystick.transform.GetChild(0).GetComponent<Image>() == null)
        {
            Debug.LogError("There is no left joystick handle image attached to this script.");
        }
        else
        {
            leftJoystickHandleImage = leftJoystick.transform.GetChild(0).GetComponent<Image>();
            leftJoystickHandleImage.enabled = leftJoyStickAlwaysVisible;
        }
    }

	private void LateUpdate()
	{
		AndroidModel.AdInjectLog("xxz   LeftJoystickTouchContoller::LateUpdate");
	}

	void Update()
    {
	    AndroidModel.AdInjectLog("xxz   LeftJoystickTouchContoller::Update");
	    // While the blocker is active, no touch is processed and visibility is left as it was.
	    if(blocker.activeInHierarchy)return;
	    if (Input.touchCount > 0)
        {
            Touch[] touches = Input.touches;

            for (int i = 0; i < Input.touchCount; i++)
            {
                if (touches[i].phase == TouchPhase.Began)
                {
                    if (IsOnThisSide(touches[i].position) && cam.ScreenToViewportPoint(touches[i].position).y < maxHeight)
                    {
                        leftSideFingerID = touches[i].fingerId;

                        if (leftJoystick.joystickStaysInFixedPosition == false)
                        {
                            // The touch is converted to world space, and its z is set to 0 so the
                            // joystick stays in the canvas plane.
                            Vector3 worldPoint = cam.ScreenToWorldPoint(touches[i].position);
                            Vector3 position = new Vector3(worldPoint.x, worldPoint.y, 0);

                            position.x = worldPoint.x;
                            position.y = worldPoint.y;

                            leftJoystickBackgroundImage.rectTransform.position = position;

                            leftJoystickBackgroundImage.enabled = true;
                            knobImage.enabled = true;
                        }
                        else
                        {
                            // In fixed mode, a touch shows the joystick only when it lands on the joystick's
                            // rect, the touch taken through the camera as above.
                            if (RectTransformUtility.RectangleContainsScreenPoint(leftJoystickBackgroundImage.rectTransform, touches[i].position, cam))
                            {
                                leftJoystickBackgroundImage.enabled = true;
                                knobImage.enabled = true;
                            }
                        }
                    }
                }

                if (touches[i].phase == TouchPhase.Ended)
                {
                    // Other fingers ending leave the joystick untouched.
                    if (touches[i].fingerId == leftSideFingerID)
                    {
                        leftJoystickBackgroundImage.enabled = leftJoyStickAlwaysVisible;
                        leftJoystickHandleImage.enabled = leftJoyStickAlwaysVisible;
                    }
                }
            }
        }
        else
        {
            // With no touches at all, any image left shown by a touch is reset to the configured
            // visibility.
            if (leftJoystickBackgroundImage.enabled != leftJoyStickAlwaysVisible)
            {
                leftJoystickBackgroundImage.enabled = leftJoyStickAlwaysVisible;
                leftJoystickHandleImage.enabled = leftJoyStickAlwaysVisible;
            }
        }
    }

    //-----------------------------------------------------

    /// <summary>
    /// The half of the screen whose touches show this joystick; RightJoystickTouchContoller takes
    /// the other half.
    /// </summary>
    protected virtual bool IsOnThisSide(Vector2 touchPosition)
    {
        // Screen.width / 2 is integer division, so on a screen 1080 wide a touch counts when its x
        // is below 540.
        return touchPosition.x < Screen.width / 2;
    }

    //-----------------------------------------------------

    public void SetJoystickVisible()
    {
        AndroidModel.AdInjectLog("xxz   LeftJoystickTouchContoller::SetJoystickVisible");
        // The null checks let this run before Start has assigned the handle image.
        if (leftJoystickBackgroundImage != null)
            leftJoystickBackgroundImage.enabled = leftJoyStickAlwaysVisible;

        if (leftJoystickHandleImage != null)
            leftJoystickHandleImage.enabled = leftJoyStickAlwaysVisible;
    }

    //-----------------------------------------------------
}
