using System;

/// <summary>
/// A power-up of a level: its type, the level time it appears at and whether it shows untargeted.
/// </summary>
[Serializable]
public class PowerupSpawnDefinition
{
    public PowerUpType Type;
    public float Time;
    public bool Visible;
}
