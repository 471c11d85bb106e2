/// <summary>
/// Weapon kinds; None is declared last, so its value is 10, not 0.
/// </summary>
public enum WeaponType
{
    AcidGun,
    FlareGun,
    LaserGun,
    Pistol,
    SawGun,
    GrenadeLauncher,
    CrabGun,
    MachineGun,
    ShotGun,
    DragonGun,
    None,
}
