/*
 * The aiming joystick: the same on-screen joystick as LeftJoystick (a direction no longer than 1
 * from presses and drags), placed on the right; InputSelector swaps its knob between fist and aim.
 */
public class RightJoystick : LeftJoystick
{
}
