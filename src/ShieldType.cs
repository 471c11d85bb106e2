/// <summary>
/// Виды щитов (порядок как в switch Health.SetupShield).
/// </summary>
public enum ShieldType
{
    simple,
    mirror,
    shock,
    thorns
}
