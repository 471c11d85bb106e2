/// <summary>
/// Trap kinds; None is 0, the default value.
/// </summary>
public enum TrapsType
{
    None,
    Thorns,
    Saw,
    Bomb
}
