/// <summary>
/// The setting kinds: vibration, music, sound, and all (a button over all sound that keeps no value of
/// its own: GameSettings turns the sound back on for it when sound is on).
/// </summary>
public enum SettingType
{
    vibro,
    music,
    sound,
    all
}
