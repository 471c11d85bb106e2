/// <summary>
/// Level themes; order differs from LevelPackType, so city is 2 here but 1 there.
/// </summary>
public enum LevelSetting
{
    asia,
    space,
    city,
    fantasy
}
