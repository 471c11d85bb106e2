/// <summary>
/// Two turret firing modes: freeShot and atKeys.
/// </summary>
public enum TurretType
{
    freeShot,
    atKeys
}
