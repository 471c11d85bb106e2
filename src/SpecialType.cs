/// <summary>
/// Heroes with special abilities; none is 0, the default value.
/// </summary>
public enum SpecialType
{
    none,
    PoisonIvy,
    Aquaman,
    Witcher,
    WonderWoman,
    HarleyQueen,
    Rick,
    Deadpool,
    JackSparrow
}
