/*
 * The two-joystick schemes (fixed and floating): shows the move joystick on touches that begin in
 * the left half of the screen below maxHeight and the aim joystick on those in the right half, and
 * hides each when its finger lifts or no touch remains, unless it is set always visible. Like
 * LeftJoystickTouchContoller, but for both sides at once; a floating joystick moves under the touch.
 * The jump button belongs to these schemes. InputManager reads the joysticks and the button
 * through Instance, which Awake sets, so it exists even while this controller is disabled.
 */
using ButtonCon;
using UnityEngine;
using UnityEngine.UI;

public class DualJoystickTouchContoller : MonoBehaviour
{
    internal static DualJoystickTouchContoller Instance;

    /// <summary>
    /// Each joystick sits on its background image, with its knob image as the first child.
    /// </summary>
    public LeftJoystick leftJoystick;
    public RightJoystick rightJoystick;
    public ButtonController jumpButton;
    public bool leftJoystickAlwaysVisible;
    public bool rightJoystickAlwaysVisible;

    /// <summary>
    /// A viewport fraction: only touches that begin below it show a joystick.
    /// </summary>
    internal float maxHeight;

    int leftSideFingerID = -1;
    int rightSideFingerID = -1;
    Camera cam;
    GameObject blocker;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        cam = Camera.main;
        blocker = FindObjectOfType<MultiplayerManager>().inputBlocker;
    }

    void Update()
    {
        // While the blocker is active, no touch is processed and visibility is left as it was.
        if (blocker.activeInHierarchy) return;
        if (Input.touchCount == 0)
        {
            SetJoystickVisible();
            return;
        }

        foreach (Touch touch in Input.touches)
        {
            bool leftSide = touch.position.x < Screen.width / 2;
            if (touch.phase == TouchPhase.Began && cam.ScreenToViewportPoint(touch.position).y < maxHeight)
            {
                if (leftSide)
                {
                    leftSideFingerID = touch.fingerId;
                    Show(leftJoystick, touch.position);
                }
                else
                {
                    rightSideFingerID = touch.fingerId;
                    Show(rightJoystick, touch.position);
                }
            }

            if (touch.phase == TouchPhase.Ended)
            {
                if (touch.fingerId == leftSideFingerID) SetVisible(leftJoystick, leftJoystickAlwaysVisible);
                if (touch.fingerId == rightSideFingerID) SetVisible(rightJoystick, rightJoystickAlwaysVisible);
            }
        }
    }

    /// <summary>
    /// Brings a floating joystick under the touch (z 0, in the canvas plane) and shows it.
    /// </summary>
    void Show(LeftJoystick joystick, Vector2 touchPosition)
    {
        if (!joystick.joystickStaysInFixedPosition)
        {
            Vector3 world = cam.ScreenToWorldPoint(touchPosition);
            joystick.transform.position = new Vector3(world.x, world.y, 0);
        }
        SetVisible(joystick, true);
    }

    public void SetJoystickVisible()
    {
        SetVisible(leftJoystick, leftJoystickAlwaysVisible);
        SetVisible(rightJoystick, rightJoystickAlwaysVisible);
    }

    static void SetVisible(LeftJoystick joystick, bool visible)
    {
        if (joystick == null) return;
        joystick.GetComponent<Image>().enabled = visible;
        joystick.transform.GetChild(0).GetComponent<Image>().enabled = visible;
    }
}
