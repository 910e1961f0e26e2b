using UnityEngine;

/// <summary>
/// One level's settings, loaded by Game from "Levels/Level-NN".
/// </summary>
public class GameLevel : ScriptableObject
{
    public int ID;
    public float Duration;
    public bool RespawnUltralinks;
    public int MaxUltralinkCount;
    public int MaxTargetCount;
    public float UltralinkAttackInterval;
    public UltralinkSpawnDefinition[] Ultralinks;
    public PowerupSpawnDefinition[] PowerUps;
}
