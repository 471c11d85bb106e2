/*
 * Shows the right joystick on touches that begin in the right half of the screen below maxHeight:
 * LeftJoystickTouchContoller on the other side of the screen. Its background image carries the
 * RightJoystick.
 */
using UnityEngine;

public class RightJoystickTouchContoller : LeftJoystickTouchContoller
{
    protected override bool IsOnThisSide(Vector2 touchPosition)
    {
        return !base.IsOnThisSide(touchPosition);
    }
}
