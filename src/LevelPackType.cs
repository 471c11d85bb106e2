/// <summary>
/// Level packs by theme, plus a Demo pack.
/// </summary>
public enum LevelPackType
{
    Asia,
    City,
    Fantasy,
    Space,
    Demo
}
