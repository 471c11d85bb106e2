/// <summary>
/// Four on-screen control schemes selectable in settings.
/// </summary>
public enum InputType
{
    fixedJoysticks,
    floatJoysticks,
    moveAndShoot,
    joyAndButs,
    /// <summary>
    /// InputManager's name for fixedJoysticks: two fixed joysticks and a jump button.
    /// </summary>
    reversedJoysticks = fixedJoysticks
}
