/// <summary>
/// Two turret firing modes: freeShot and atKeys.
/// </summary>
public enum TurretType
{
    freeShot,
    allTime = freeShot,
    atKeys
}
