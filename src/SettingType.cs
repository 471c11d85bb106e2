/// <summary>
/// The three setting kinds: vibration, music and sound.
/// </summary>
public enum SettingType
{
    vibro,
    music,
    sound    
}
