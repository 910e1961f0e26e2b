/// <summary>
/// The three power-ups, with the other names the files give them.
/// </summary>
public enum PowerUpType
{
    TimeExtension = 0, Time = TimeExtension,
    TurboBlasterAmmo = 1, RestoreAmmo = TurboBlasterAmmo, Ammo = TurboBlasterAmmo,
    TractorBeamEnergy = 2, Battery = TractorBeamEnergy,
}
