/// <summary>
/// Four on-screen control schemes selectable in settings.
/// </summary>
public enum InputType
{
    fixedJoysticks,
    floatJoysticks,
    moveAndShoot,
    joyAndButs
}
